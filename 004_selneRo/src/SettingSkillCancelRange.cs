/*
 * Links a slider to a percentage label for a skill-cancel range held in cancelValueNum, a value
 * from 0 to 1. Drags by the user reach _OnChangeCancelAValue through the slider's onChange. The
 * owner pushes a stored value in with _SetCancelAUIInfo. Both paths update the field and the
 * label.
 */
using UnityEngine;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic;

public class SettingSkillCancelRange : MonoBehaviour 
{

	private UISlider	mCancelASlider;
	private UILabel		mCancelAValue;

	public float cancelValueNum { get; private set; }

#region 初始化以及销毁

		void Awake()
		{
            XDataSettingSkillCancelRange data = GetComponent<XDataSettingSkillCancelRange>();
            if (data != null)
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
			// Both children are fetched by fixed paths under this transform, so a missing child
			// makes GetComponent throw here.
			mCancelAValue = mRoot.Find("Anchor/Volume").GetComponent<UILabel>();
			mCancelASlider = mRoot.Find("VolumeSlider").GetComponent<UISlider>();
		}

		private void InitListener()
		{
			if (mCancelASlider != null)
			{
				EventDelegate.Add(mCancelASlider.onChange, _OnChangeCancelAValue);
			}
		}

#endregion 初始化以及销毁

#region 改变滑动条值相关回调

	private void _OnChangeCancelAValue()
	{
		if (mCancelASlider != null)
		{
            cancelValueNum = mCancelASlider.value;
		}
        if (mCancelAValue != null)
        {
            // The percent is truncated toward zero, so 0.457 shows as "45%".
            mCancelAValue.text = string.Format("{0}%", (int)(cancelValueNum * 100));
        }
	}

    /// <summary>
    /// 设置滑动条数值
    /// </summary>
    /// <param name="cancelAValue">0-1之间</param>
	public void _SetCancelAUIInfo(float cancelAValue)
	{
		if (mCancelASlider != null)
		{
            mCancelASlider.value = cancelAValue; 
		}
		// The field is written from the argument directly, so it holds the passed value even when
		// no slider was found.
		cancelValueNum = cancelAValue;
        if (mCancelAValue != null)
        {
            mCancelAValue.text = string.Format("{0}%", (int)(cancelAValue * 100));
        }
	}

#endregion 改变滑动条值相关回调


}
