/*
 * Adds an on/off switch for the less-HP select mode. A click flips mIsOpen, and SetState moves the
 * knob through the base SetSwitchState and copies the value into the public isLessHpSelectMode.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 减员关卡直接出战
/// </summary>
public class SettingLessHpSelectMode : BaseSystemSetting
{
    GameObject mLessHpSelectModeBtn = null;
    public bool isLessHpSelectMode { get; private set; }

    Transform mSwitchTrans = null;
    Vector3 mSwitchInitPos = Vector3.zero;
    GameObject mGreenObj = null;

    bool mIsOpen = false;

    protected override void Awake()
    {
        base.Awake();
        // The button is read from an XDataSettingAutoLearnSkill component, through its
        // autoLearnSkillBtn field.
        XDataSettingAutoLearnSkill data = GetComponent<XDataSettingAutoLearnSkill>();
        if (data != null)
        {
            this.enabled = data.enabled;
            mLessHpSelectModeBtn = data.autoLearnSkillBtn;
        }
        Init();
    }

    private void Init()
    {
        InitComponent();
    }

    private void InitComponent()
    {
        if (mLessHpSelectModeBtn != null)
        {
            UIEventListener.Get(mLessHpSelectModeBtn).onClick = OnClickSwitch;

            Transform tran = mLessHpSelectModeBtn.transform;
            Transform temp = tran.Find("SwitchButton");
            if (temp != null)
            {
                mSwitchTrans = temp;
                // The knob's starting local position is kept and passed to SetSwitchState as its
                // reference point on every state change.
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
    /// SetState is public, so other code can set the state with bTween false and no click.
    /// isLessHpSelectMode stays false until SetState first runs.
    /// </summary>
    public void SetState(bool bOpen, bool bTween)
    {
        SetSwitchState(mSwitchTrans, mSwitchInitPos, mGreenObj, bOpen, bTween);
        mIsOpen = bOpen;
        isLessHpSelectMode = mIsOpen;
    }
}
