/*
 * Drives an on/off switch that hides the on-screen direction joystick. Awake copies the button
 * from XDataSettingHideDirectionTouch, and Init wires the click and caches the switch parts.
 * Nothing is read from storage here, so the state stays off until SetState is called. SetState
 * redraws the switch, updates isHideDirectionTouch and, once the battle has opened, applies the
 * value to the joystick widget.
 */
using selneRo.Project.Assets.Scripts.DataManager;
using cybeZo;

using UnityEngine;

using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;

public class SettingHideDirectionTouch : BaseSystemSetting
{
    GameObject directionTouchButton;
    Transform mSwitchTrans;
    Vector3 mSwitchInitPos;
    GameObject mGreenObj;
    bool mIsOpen;

    public bool isHideDirectionTouch { get; private set; }

    protected override void Awake()
    {
        base.Awake();

        XDataSettingHideDirectionTouch data = this.GetComponent<XDataSettingHideDirectionTouch>();
        if (data != null)
        {
            this.enabled = data.enabled;
            directionTouchButton = data.directionTouchButton;
        }

        Init();
    }

    void Init()
    {
        InitComponent();
    }

    void InitComponent()
    {
        if (directionTouchButton != null)
        {
            UIEventListener.Get(directionTouchButton).onClick = OnClickSwitch;
            Transform trans = directionTouchButton.transform;
            Transform subTrans = trans.FindChild("SwitchButton");
            if (subTrans != null)
            {
                mSwitchTrans = subTrans;
                mSwitchInitPos = subTrans.localPosition;
            }

            subTrans = trans.FindChild("Green");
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
        isHideDirectionTouch = mIsOpen;

        if (!LevelInfoManager.GetInstance().BattleOpened)
        { 
            //还没进入战斗，不需要设置
            return;
        }

        // The joystick looked up by id "0" only has its UIWidget alpha changed: 0 when hiding is
        // on and 1 when off. If the joystick or its widget is missing, the value is kept on the
        // switch alone.
        if (EasyJoystickNGUI.Instance("0") != null)
        {
            UIWidget widget = EasyJoystickNGUI.Instance("0").GetComponent<UIWidget>();
            if (widget != null)
            {
                if (mIsOpen == false)
                {
                    widget.alpha = 1f;
                }
                else if (mIsOpen == true)
                {
                    widget.alpha = 0f;
                }
            }
        }
    }
}
