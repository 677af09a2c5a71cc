/*
 * Adds an on/off switch that mutes or unmutes the voice microphone. A click flips mIsOpen, and
 * SetState moves the knob, copies the value into isMicrophoneOpen and calls
 * VoiceMgr.SetMicrophoneMute with the opposite value.
 */
using UnityEngine;
using UnityEngine.Events;
using Voice;



public class SettingMicrophone : BaseSystemSetting
{
    GameObject mBtnRoot = null;
    public bool isMicrophoneOpen { get; private set; }

    Transform mSwitchTrans = null;
    Vector3 mSwitchInitPos = Vector3.zero;
    GameObject mGreenObj = null;

    /// <summary>
    /// This starts true, but isMicrophoneOpen stays false and the mic is not touched until the
    /// first click calls SetState.
    /// </summary>
    bool mIsOpen = true;

    protected override void Awake()
    {
        base.Awake();

        XDataSettingMicrophone data = GetComponent<XDataSettingMicrophone>();
        if (data != null)
        {
            this.enabled = data.enabled;
            mBtnRoot = data.btnRoot;
        }
        Init();
    }

    private void Init()
    {
        InitComponent();
    }

    private void InitComponent()
    {
        if (mBtnRoot != null)
        {
            UIEventListener.Get(mBtnRoot).onClick = OnClickSwitch;

            Transform tran = mBtnRoot.transform;
            Transform temp = tran.Find("SwitchButton");
            if (temp)
            {
                mSwitchTrans = temp;
                mSwitchInitPos = temp.localPosition;
            }

            temp = tran.Find("Green");
            if (temp != null)
            {
                mGreenObj = temp.gameObject;
            }
        }
    }

    void OnClickSwitch(GameObject go)
    {
        mIsOpen = !mIsOpen;
        SetState(mIsOpen, true);
    }

    /// <summary>
    /// SetState is private, so in this code only a click changes the microphone state.
    /// </summary>
    void SetState(bool bOpen, bool bTween)
    {
        SetSwitchState(mSwitchTrans, mSwitchInitPos, mGreenObj, bOpen, bTween);
        mIsOpen = bOpen;
        isMicrophoneOpen = mIsOpen;
        // 设置麦克风静音.
        bool microphone_open = VoiceMgr.GetInstance().SetMicrophoneMute(!mIsOpen);
        // This logs the negation of the value SetMicrophoneMute returned.
        Debug.Log("SettingMicrophone.SetState() microphone_open = " + !microphone_open);
    }
}
