/*
 * Binds a slider to a float setting kept by the base class. Init loads the saved value under key,
 * puts it on the slider, applies it through SetFloat for settingType, and only then subscribes to
 * onChange. Each change refreshes the percent label and applies the value again. OnDisable saves
 * the current value under key.
 */
using UnityEngine;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic;

public class SliderSetting : BaseSystemSetting
{

	#region Fields

	private UISlider		mSlider;
	private UILabel			mValueLb;
	/// <summary>进入取得记录的值，退出时保存.</summary>
	private float			mInitValue;

    public UISlider slider
    {
        get
        {
            return mSlider;
        }
    }


	#endregion Fields

	#region Methods

	protected override void Awake()
	{
		base.Awake();
        XDataSliderSetting data = GetComponent<XDataSliderSetting>();
        if (data != null)
        {
            enabled = data.enabled;
            mSlider = data.slider;
            mValueLb = data.value;
        }
		Init();
	}

	/// <summary>初始化.</summary>
	private void Init()
	{
		if (mSlider != null)
		{
			// The value is loaded and applied only when a slider exists.
			mInitValue = GetFloat(key);
			mSlider.value = mInitValue;
			SetFloat(settingType, mInitValue);
			EventDelegate.Add(mSlider.onChange, OnChanged);
		}
	}

	/// <summary>改变画面OnChanged.</summary>
	private void OnChanged()
	{
		if (mSlider != null)
		{
			if (mValueLb != null)
			{
				mValueLb.text = string.Format("{0}%", (int)(mSlider.value * 100));
			}
			SetFloat(settingType, mSlider.value);
		}
	}

	private void OnDisable()
	{
		// With no slider, the value loaded in Init is saved back unchanged.
		SaveFloat(key, mSlider != null ? mSlider.value : mInitValue);
	}

	#endregion Methods
}
