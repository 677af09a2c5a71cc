/*
 * Drives an on/off speaker switch. A click on the button root flips mIsOpen and passes the new
 * value to SetState. SetState has the base class's SetSwitchState move the knob and green marker,
 * records the state in isSpeakerOpen, and mutes or unmutes the voice speaker.
 */
using UnityEngine;
using selneRo.GameLogic.UILogic;

public class SettingSpeaker : BaseSystemSetting
{

	#region Fields

	private GameObject	mBtnRoot;
	
	private Transform	mSwitchTrans;
	private Vector3		mSwitchInitPos;
	private GameObject	mGreenObj;
	
	/// <summary>开关状态.</summary>
	private bool		mIsOpen = true;
    /// <summary>
    /// Public copy of the state. It reads false until SetState first runs, even though mIsOpen
    /// starts true.
    /// </summary>
    public bool isSpeakerOpen
    {
        get;
        private set;
    }
	#endregion Fields

	#region Methods

	protected override void Awake()
	{
		base.Awake();
        XDataSettingSpeaker data = GetComponent<XDataSettingSpeaker>();
        if (data != null)
        {
            enabled = data.enabled;
            mBtnRoot = data.btnRoot;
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
		if (mBtnRoot != null)
		{
			UIEventListener.Get(mBtnRoot).onClick = OnClickSwitch;
			Transform mRoot = mBtnRoot.transform;
			Transform mTransTemp = mRoot.Find("SwitchButton");
			if (mTransTemp)
			{
				mSwitchTrans = mTransTemp;
				mSwitchInitPos = mTransTemp.localPosition;
			}
			mTransTemp = mRoot.Find("Green");
			if (mTransTemp != null)
			{
				mGreenObj = mTransTemp.gameObject;
			}
		}
	}

	/// <summary>开关按钮点击事件.</summary>
	/// <param name="go">开关按钮.</param>
	private void OnClickSwitch(GameObject go)
	{
		// Clicks always animate because bTween is true here; callers of SetState can pass false to
		// set the state without tweening.
		mIsOpen = !mIsOpen;
		SetState(mIsOpen, true);
	}

	/// <summary>设置开关状态.</summary>
	public void SetState(bool bOpen, bool bTween)
	{
		SetSwitchState(mSwitchTrans, mSwitchInitPos, mGreenObj, bOpen, bTween);
		
		mIsOpen = bOpen;
        isSpeakerOpen = mIsOpen;
		// Mute is the inverse of open, so turning the switch off mutes the speaker.
		Voice.VoiceMgr.GetInstance().SetSpeakerMute(!mIsOpen);
		Debug.Log("SettingSpeaker.SetState() speaker open = " + mIsOpen);
		
	}
	#endregion Methods
}
