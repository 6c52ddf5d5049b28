/*
 * Holds an inspector-set list of entries, each pairing an Animator and a state name with a target
 * GameObject. Each public method takes an index into that list and either plays or stops the
 * entry's Animator or activates or deactivates its target.
 */
using UnityEngine;
using UnityEngine.Events;

namespace com.norvevik.ui.entity
{
    public class AminEvent : MonoBehaviour
    {

        [System.Serializable]
        public class EnentType
        {
            public string name;
            public Animator aminator;
            public string clipName;
            public GameObject target;
        }


        public EnentType[] EnentTypes;


        // 开始动画
        public void StartAnimator(int index)
        {
            // Out-of-range indexes, a null list, a null entry or a missing Animator make the call
            // do nothing; with three entries, index 3 or -1 is ignored.
            if (EnentTypes != null && (index >= 0 && index < EnentTypes.Length))
            {
                EnentType type = EnentTypes[index];
                if (type!=null && type.aminator!=null)
                {
                    // clipName is passed to Animator.Play as the state name.
                    type.aminator.Play(type.clipName);
                }
            }
        }


        // 暂停动画
        public void StopAnimator(int index)
        {
            if (EnentTypes != null && (index >= 0 && index < EnentTypes.Length))
            {
                EnentType type = EnentTypes[index];
                if (type != null && type.aminator != null)
                {
                    type.aminator.Stop();
                }
            }
        }


        // 显示对象
        public void ShowGameObject(int index)
        {
            if (EnentTypes != null && (index >= 0 && index < EnentTypes.Length))
            {
                EnentType type = EnentTypes[index];
                if (type!=null && type.target!=null)
                {
                    // Only the target is touched; the Animator is left alone.
                    type.target.SetActive(true);
                }
            }
        }


        // 隐藏对象
        public void HideGameObject(int index)
        {
            if (EnentTypes != null && (index >= 0 && index < EnentTypes.Length))
            {
                EnentType type = EnentTypes[index];
                if (type != null && type.target != null)
                {
                    type.target.SetActive(false);
                }
            }
        }

    }

}
