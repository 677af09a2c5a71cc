
/*
 * Drives an on/off switch for the exact joystick option. Awake runs the base setup and takes the
 * button root from XDataSettingExactJoystick. Init then wires the click and caches the
 * SwitchButton position and Green object before loading the stored value through the inherited
 * GetBoolean and drawing it with SetState. Each click flips mIsOpen and calls SetState, which
 * keeps mIsOpen and isExactJoyStick equal.
 */
using UnityEngine;

public class SettingExactJoystick : BaseSystemSetting
{
    GameObject mBtnRoot;
    Transform mSwitchTrans;
    Vector3 mSwitchInitPos;
    GameObject mGreenObj;
    bool mIsOpen;

    public bool isExactJoyStick { get; private set; }

    protected override void Awake()
    {
        base.Awake();

        XDataSettingExactJoystick data = this.GetComponent<XDataSettingExactJoystick>();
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

        // Loaded after InitComponent so SetState already has the switch transform and green object
        // to draw with.
        isExactJoyStick = GetBoolean(key);
        SetState(isExactJoyStick, true);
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

    public void SetState(bool bOpen, bool bTween)
    {
        SetSwitchState(mSwitchTrans, mSwitchInitPos, mGreenObj, bOpen, bTween);
        mIsOpen = bOpen;
        isExactJoyStick = mIsOpen;
    }
}
