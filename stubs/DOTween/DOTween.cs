// Stand-in for DOTween (DG.Tweening, DG.Tweening.Core); the library is not available here. Written
// from the callers: DOScaleY and DOFade make a float tween that moves linearly from the value at
// creation to the end value over its duration in simulated Time, one step per engine frame, then
// calls its OnComplete callback once. The frames reach it through an ordinary MonoBehaviour on a
// GameObject "[DOTween]" that is created on first use (again if it was destroyed, e.g. by a host
// reset, which also drops the tweens it held). A tween whose target was destroyed is dropped
// without completing, as DOTween's safe mode does.
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>Runs every live tween once per frame (Update, by Time.deltaTime).</summary>
    internal class TweenRunner : MonoBehaviour
    {
        private static TweenRunner sInstance;
        private readonly List<Tween> mTweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            // Object's == reports a destroyed runner as null.
            if (sInstance == null)
            {
                GameObject go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                sInstance = go.AddComponent<TweenRunner>();
            }
            sInstance.mTweens.Add(tween);
        }

        private void Update()
        {
            // A copy: completion callbacks start new tweens, which begin on the next frame.
            foreach (Tween tween in mTweens.ToArray())
            {
                if (!tween.Step(Time.deltaTime))
                    mTweens.Remove(tween);
            }
        }
    }

    /// <summary>A float value tween through a getter/setter pair, tied to the object it animates.</summary>
    internal sealed class FloatTweener : Tweener
    {
        private readonly DOSetter<float> mSetter;
        private readonly float mStart, mEnd;

        internal FloatTweener(Object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            : base(target, duration)
        {
            mSetter = setter;
            mStart = getter();
            mEnd = endValue;
        }

        internal override void Apply(float t) { mSetter(mStart + (mEnd - mStart) * t); }
    }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>A running animation. Completion calls onComplete once; nothing restarts it.</summary>
    public abstract class Tween
    {
        internal TweenCallback onComplete;
        private readonly Object mTarget;
        private readonly float mDuration;
        private float mElapsed;

        internal Tween(Object target, float duration)
        {
            mTarget = target;
            mDuration = duration;
            TweenRunner.Add(this);
        }

        /// <summary>Sets the value for progress t in 0..1.</summary>
        internal abstract void Apply(float t);

        /// <summary>Advances by dt seconds; false once the tween is finished or its target is gone.</summary>
        internal bool Step(float dt)
        {
            if (mTarget == null)
                return false;
            mElapsed += dt;
            float t = mDuration <= 0f || mElapsed >= mDuration ? 1f : mElapsed / mDuration;
            Apply(t);
            if (t < 1f)
                return true;
            if (onComplete != null)
                onComplete();
            return false;
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener(Object target, float duration) : base(target, duration) { }
    }

    public static class ShortcutExtensions
    {
        /// <summary>Tweens localScale.y to endValue over duration seconds.</summary>
        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return new FloatTweener(target,
                () => target.localScale.y,
                y => { Vector3 s = target.localScale; target.localScale = new Vector3(s.x, y, s.z); },
                endValue, duration);
        }
    }

    public static class ShortcutExtensions46
    {
        /// <summary>Tweens the alpha of the graphic's colour to endValue over duration seconds.</summary>
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return new FloatTweener(target,
                () => target.color.a,
                a => { Color c = target.color; target.color = new Color(c.r, c.g, c.b, a); },
                endValue, duration);
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>Sets (replaces) the callback run once when the tween reaches its end.</summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }
}
