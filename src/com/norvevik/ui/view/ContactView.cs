/*
 * Score request view. A slider picks an amount between zero and a maximum read from mTextMax, and
 * the chosen value fills both a score label and the input field's message.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.norvevik.ui.view
{
    public class ContactView : com.norvevik.luacore.LuaBehaviour
    {
        private int maxScore = -1;
        private int stepScore = -1;
        public Slider mSlider;
        public Text mTextScore;
        public Text mTextMax;
        public InputField mInput;
        /// <summary>
        /// Message prefix shared by all instances, read once from the Lua Config table with a
        /// built-in fallback.
        /// </summary>
        private static string DEFAULT_ADD_SCORE_MSG = null;

        protected override void OnAwaked()
        {
            mSlider.onValueChanged.AddListener(OnSliderValueChanged);
            mInput.text = "房主，给我加：0分";
            // Load DEFAULT_ADD_SCORE_MSG
            if (DEFAULT_ADD_SCORE_MSG == null)
            {
                // Reads the global Config table only while the prefix is unset; the table
                // reference is disposed after the string is copied.
                LuaInterface.LuaTable luaTable = mLuaState["Config"] as LuaInterface.LuaTable;
                if (luaTable != null)
                {
                    DEFAULT_ADD_SCORE_MSG = luaTable["DEFAULT_ADD_SCORE_MSG"] as string;
                    luaTable.Dispose();
                }
            }
            if (DEFAULT_ADD_SCORE_MSG == null)
            {
                DEFAULT_ADD_SCORE_MSG = "房主，给我加：";
            }
            mInput.text = DEFAULT_ADD_SCORE_MSG + "0分";
            base.OnAwaked();
        }

        void OnSliderValueChanged(float v)
        {
            // The maximum is parsed lazily from mTextMax on the first slider change and then
            // cached, so later text changes are not picked up. A parse failure leaves it at -1,
            // and parsing is retried on the next change.
            if (maxScore < 0 && mTextMax != null)
            {
                string s = mTextMax.text;
                try
                {
                    maxScore = System.Convert.ToInt32(s);
                    // Integer division: a maximum of 5000 gives 5000/2000*10 = 20, while any
                    // maximum below 2000 gives 0 and disables rounding.
                    stepScore = maxScore / 2000 * 10;
                }
                catch (System.Exception)
                {

                }
            }
            if(maxScore < 0)
            {
                return;
            }
            int n = (int)(maxScore * v);
            if (stepScore > 0)
            {
                // Rounds down to a multiple of the step: a maximum of 5000 at 0.37 gives 1850,
                // which becomes 1850 - 10 = 1840.
                n = n - (n % stepScore);
            }
            string s2 = n + string.Empty;
            mTextScore.text = s2;
            mInput.text = DEFAULT_ADD_SCORE_MSG + s2 + "分";
        }
    }
}
