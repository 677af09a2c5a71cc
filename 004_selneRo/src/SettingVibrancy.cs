/*
 * Drives an on/off vibration switch whose state starts off. Clicks on vibrancyButton flip mIsOpen
 * and go through SetState. SetState asks the base class's SetSwitchState to place the knob and
 * green marker, then stores the result in isVibrancy for other code to read; no other system is
 * told here.
 */
using UnityEngine;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic;

public class SettingVibrancy : BaseSystemSetting
{
	
	private GameObject	vibrancyButton;
	
	private Transform	mSwitchTrans;
	private Vector3		mSwitchInitPos;
	private GameObject	mGreenObj;
	
	/// <summary>开关状态.</summary>
	private bool		mIsOpen = false;
    public bool isVibrancy
    {
        get;
        private set;
    }

#region 初始化以及销毁

    protected override void Awake()
	{
		base.Awake();
        XDataSettingVibrancy data = GetComponent<XDataSettingVibrancy>();
        if (data != null)
        {
            enabled = data.enabled;
            vibrancyButton = data.vibrancyButton;
        }
		Init();
	}

	private void Init()
	{
		
		InitComponent();
	}

	/// <summary>初始化UI控件.</summary>
	private void InitComponent()
	{
		if (vibrancyButton != null)
		{
			UIEventListener.Get(vibrancyButton).onClick = OnClickSwitch;
			Transform mRoot = vibrancyButton.transform;
			// If "SwitchButton" or "Green" is missing, the matching field stays null and is passed
			// to SetSwitchState that way.
			Transform mTransTemp = mRoot.FindChild("SwitchButton");
			if (mTransTemp != null)
			{
				mSwitchTrans = mTransTemp;
				mSwitchInitPos = mTransTemp.localPosition;
			}
			mTransTemp = mRoot.FindChild("Green");
			if (mTransTemp != null)
			{
				mGreenObj = mTransTemp.gameObject;
			}
		}
	}

#endregion 初始化以及销毁

	/// <summary>开关按钮点击事件.</summary>
	/// <param name="go">开关按钮.</param>
	private void OnClickSwitch(GameObject go)
	{
		mIsOpen = !mIsOpen;
		SetState(mIsOpen, true);
	}

	/// <summary>设置开关状态.</summary>
	public void SetState(bool bOpen, bool bTween)
	{
		// bOpen overwrites mIsOpen, so the next click toggles from the value set here.
		SetSwitchState(mSwitchTrans, mSwitchInitPos, mGreenObj, bOpen, bTween);
		mIsOpen = bOpen;
        isVibrancy = mIsOpen;
	}
}
