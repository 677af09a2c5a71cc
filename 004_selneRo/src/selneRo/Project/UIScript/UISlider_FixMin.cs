/*
 * Wraps an NGUI UISlider so its fill never drops below fixValue, measured in the foreground's x
 * scale. SliderValue 0..1 is mapped onto the span from fixValue to the full foreground length.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// 固定左边界的进度条
    /// </summary>
    public class UISlider_FixMin : MonoBehaviour
    {
        public float fixValue = 0f;
        public float SliderValue
        {
            get
            {
                return sliderValue;
            }
            set 
            {
                // Settings are rejected silently: with no positive length, or a fixValue outside
                // [0, length), the value is neither applied nor stored.
                if (forgroundLength <= 0)
                {
                    return;
                }
                if (fixValue < 0f || fixValue >= forgroundLength)
                {
                    return;
                }
                if (value < 0f)
                {
                    value = 0f;
                }
                else if (value > 1f)
                {
                    value = 1f;
                }
                if (mSlider != null)
                {
                    // Example: length 200, fixValue 20, value 0.5 gives (180*0.5+20)/200 = 0.55.
                    mSlider.value = ((forgroundLength - fixValue) * value + fixValue) / forgroundLength;
                    sliderValue = value;
                }
            }
        }
        UISlider mSlider = null;
        float sliderValue = 0;
        float forgroundLength = 1;
        void Awake()
        {
            mSlider = GetComponent<UISlider>();
            if (mSlider != null && mSlider.foreground != null)
            {
                // If no foreground is found, the length stays 1, so fixValue is then read as a
                // fraction.
                forgroundLength = mSlider.foreground.localScale.x;
            }
        }
    }
}
