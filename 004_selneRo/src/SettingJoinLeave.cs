/*
 * Drives an on/off switch that joins or leaves voice through Voice.VoiceMgr. Awake copies the
 * button root from XDataSettingJoinLeave, and Init wires the click and caches the switch parts; a
 * click flips mIsOpen and calls SetState. SetState redraws the switch and updates isJoin before
 * any voice call, so the flag changes even when no call can be made.
 */
using selneRo.Project.Assets.Scripts.DataManager;

using UnityEngine;

public class SettingJoinLeave : BaseSystemSetting
{
    GameObject mBtnRoot;
    Transform mSwitchTrans;
    Vector3 mSwitchInitPos;
    GameObject mGreenObj;
    bool mIsOpen;

    public bool isJoin { get; private set; }

    protected override void Awake()
    {
        base.Awake();

        XDataSettingJoinLeave data = this.GetComponent<XDataSettingJoinLeave>();
        if (data != null)
        {
            this.enabled = data.enabled;
            mBtnRoot = data.btnRoot;
        }

        Init();
    }

    void Init()
    {
        InitComponent();
    }

    void InitComponent()
    {
        if (mBtnRoot != null)
        {
            UIEventListener.Get(mBtnRoot).onClick = OnClickSwitch;
            Transform trans = mBtnRoot.transform;
            Transform subTrans = trans.Find("SwitchButton");
            if (subTrans)
            {
                mSwitchTrans = subTrans;
                mSwitchInitPos = subTrans.localPosition;
            }

            subTrans = trans.Find("Green");
            if (subTrans != null)
            {
                mGreenObj = subTrans.gameObject;
            }
        }
    }

    void OnClickSwitch(GameObject go)
    {
        mIsOpen = !mIsOpen;
        SetState(mIsOpen, true);
    }

    public void SetState(bool bOpen, bool bTween, string userid = "")
    {
        SetSwitchState(mSwitchTrans, mSwitchInitPos, mGreenObj, bOpen, bTween);
        mIsOpen = bOpen;
        isJoin = mIsOpen;

        // Join or Leave is sent only when Voice.VoiceMgr has initialised, the user's YuYinOpen
        // flag is set and the app runs on iPhone or Android. It is sent on each such call, even if
        // the value did not change, and userid goes only to Join, as an empty string by default.
        if (Voice.VoiceMgr.HasInited && UserData.GetInstance().YuYinOpen)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            {
                if (isJoin)
                {
                    Voice.VoiceMgr.GetInstance().Join(string.Empty, userid, (errcode2, parameters2) =>
                    {
                        Debug.Log("SettingJoinLeave Voice.join() callback" + errcode2 + " params = " + parameters2);
                    });
                }
                else
                {
                    Voice.VoiceMgr.GetInstance().Leave(string.Empty, (errcode2, parameters2) =>
                    {
                        Debug.Log("SettingJoinLeave Voice.leave() callback" + errcode2 + " params = " + parameters2);
                    });
                }
            }
        }

        Debug.Log("SettingJoinLeave.SetState() JoinLeave = " + mIsOpen);
    }
}
