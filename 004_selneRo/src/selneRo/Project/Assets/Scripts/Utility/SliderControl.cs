/*
 * Shows Power as a fraction of MaxPower, clamped to 0..1, on up to two fill sprites and optionally
 * as label text. Setting Power or MaxPower redraws, while SetMaxPower only stores the value, so it
 * should be followed by setting Power. A max of 0 is replaced by 1 to avoid dividing by zero. The
 * label shows one decimal, at a smaller scale, below 1, and otherwise the rounded-up power,
 * skipping rewrites while that integer is unchanged.
 */
using UnityEngine;

namespace selneRo.Project.Assets.Scripts.Utility
{
	public class SliderControl : MonoBehaviour
	{
		private float power = 0;

		public float MaxPower
		{
			get { return maxPower; }
			set
			{
				maxPower = value;
				if (maxPower == 0)
					maxPower = 1;
				UpdateDisplay();
			}
		}

        public void SetMaxPower(float value)
        {
            maxPower = value;
            if (maxPower == 0)
                maxPower = 1;
        }

		public float Power
		{
			get { return power; }
			set
			{
				power = value;
				UpdateDisplay();
			}
		}

        public UILabel lbl_text;

        private bool bNeedOptimize = false;

        public UISprite _powSlider;
        public UISprite _cdBar;

        private float maxPower = 1;
		private bool _display = true;
		private bool _showFloatInTheEnd = true;
		private string format = "{0}/{1}";
		private float _originFontSize = 32;

		public bool DisplayText
		{
			get { return _display; }
			set { _display = value; }
		}

		public bool ShowFloatInTheEnd
		{
			get { return _showFloatInTheEnd; }
			set { _showFloatInTheEnd = value; }
		}

		public string Format
		{
			get { return format; }
			set { 
                format = value;
                // The bare "{0}" format switches the label to SimpleString helpers in place of
                // string.Format.
                if (format == "{0}")
                    bNeedOptimize = true;
            }
		}


        void Awake()
        {
            XDataSliderControl xData = GetComponent<XDataSliderControl>();

            if (xData != null)
            {
                enabled = xData.enabled;
                lbl_text = xData.lbl_text;
                _powSlider = xData._powSlider;
                _cdBar = xData._cdBar;
            }

            if (_powSlider == null)
            {
                Debug.LogError("SilderControl: powSlider is null!");
            }
            if (lbl_text != null)
            {
                // Records the label's starting x scale before UpdateDisplay changes it.
                _originFontSize = lbl_text.transform.localScale.x;
            }
        }

		void UpdateDisplay()
		{
			// For example Power 7 and MaxPower 10 give a fill of 0.7; Power 12 would clamp to 1.
			float progress = Power / MaxPower;
			if (progress < 0)
			{
				progress = 0;
			}
			else if (progress > 1)
			{
				progress = 1;
			}
			if (_powSlider != null)
            {
                _powSlider.fillAmount = progress;
			}
            if (_cdBar != null)
            {
                _cdBar.fillAmount = progress;
            }
			if (lbl_text != null)
			{
				if (DisplayText)
				{
					if (ShowFloatInTheEnd)
					{
                        string strP = null;
						// For example Power 0.5 with MaxPower 10 and the default format shows
						// "0.5/10" at scale 0.82.
						if (power < 1 && power >= 0)
						{
                            if (bNeedOptimize)
                            {
                                lbl_text.text = Singleton<SimpleString>.GetInstance().GetFloat(power);
                            }
                            else
                            {
                                strP = power.ToString("0.0");
                                lbl_text.text = string.Format(Format, strP, Mathf.Ceil(maxPower));
                            }

							lbl_text.transform.localScale = new Vector3(0.82f, 0.82f, 0);

							// Resetting the cache ensures the integer branch rewrites the label
							// next time power reaches 1 or more.
							lastPower = -1;
						}
						else
						{
							float powerP = Mathf.Ceil(power);
							// For example 3.2 and then 3.7 both round up to 4, so the second call
							// leaves the text as it is.
							if (powerP == lastPower)
								return;

                            if (bNeedOptimize)
                            {
                                lbl_text.text = Singleton<SimpleString>.GetInstance().GetNumeric(Mathf.CeilToInt(powerP));
                            }
                            else
                            {
                                strP = powerP.ToString();
                                lbl_text.text = string.Format(Format, strP, Mathf.Ceil(maxPower));
                            }
							lastPower = powerP;
							lbl_text.transform.localScale = new Vector3(1, 1, 0);
						}

					}
					else
					{
						lbl_text.text = string.Format(Format, Mathf.Ceil(power), Mathf.Ceil(maxPower));
					}
				}
				else
				{
					lbl_text.text = string.Empty;
				}
			}
		}

		/// <summary>
		/// Last rounded-up power written to the label; -1 means no integer value is cached.
		/// </summary>
		private float lastPower = -1;
	}
}
