/*
 * Pairs a slider with a percentage label for view sensitivity kept in viewsensValueNum, a value
 * from 0 to 1. Slider changes reach _OnChangeViewSensAValue through onChange, and stored values
 * come in through SetViewSensAUIInfo. Each path writes the field and refreshes the label.
 */
using UnityEngine;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic;

public class SettingViewSens : MonoBehaviour 
{

	private UISlider	mSensASlider;
	private UILabel		mSensAValue;

    public float viewsensValueNum { get; private set; }

#region 初始化以及销毁

		void Awake()
		{
            XDataSettingViewSens data = GetComponent<XDataSettingViewSens>();
            if(data != null)
            {
                enabled = data.enabled;
            }
			Init();
		}

		private void Init()
		{
			InitComponent();
			InitListener();
		}


		/// <summary>初始化UI控件.</summary>
		private void InitComponent()
		{
			Transform mRoot = transform;
			// Both children are found by fixed paths, so a missing one makes GetComponent throw
			// during Awake.
			mSensAValue = mRoot.Find("Anchor/Volume").GetComponent<UILabel>();
			mSensASlider = mRoot.Find("VolumeSlider").GetComponent<UISlider>();
		}

		private void InitListener()
		{
			if (mSensASlider != null)
			{
				EventDelegate.Add(mSensASlider.onChange, _OnChangeViewSensAValue);
			}
		}

#endregion 初始化以及销毁

#region 改变滑动条值相关回调

	private void _OnChangeViewSensAValue()
	{
		if (mSensASlider != null)
		{
			viewsensValueNum = mSensASlider.value;
		}
        if (mSensAValue != null)
        {
            // The cast truncates, so 0.999 shows as "99%" rather than "100%".
            mSensAValue.text = string.Format("{0}%", (int)(viewsensValueNum * 100));
        }
	}

    /// <summary>
    /// 设置滑动条数值
    /// </summary>
    /// <param name="cancelAValue">0-1之间</param>
    public void SetViewSensAUIInfo(float cancelAValue)
	{
		if (mSensASlider != null)
		{
            mSensASlider.value = cancelAValue; 
		}
        // The field follows the argument even when no slider was found.
        viewsensValueNum = cancelAValue;
        if (mSensAValue != null)
        {
            mSensAValue.text = string.Format("{0}%", (int)(cancelAValue * 100));
        }
	}

#endregion 改变滑动条值相关回调


}
