/*
 * Adds an on/off switch for move-attack. A click flips mIsOpen, and SetState moves the knob
 * through the base SetSwitchState and copies the value into the public isMoveAttackSkill.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 移动攻击
/// </summary>
public class SettingMoveAttack : BaseSystemSetting
{
    GameObject moveAttack = null;

    /// <summary>
    /// This stays false until SetState first runs, even though mIsOpen also starts false.
    /// </summary>
    public bool isMoveAttackSkill { get; private set; }

    Transform mSwitchTrans = null;
    Vector3 mSwitchInitPos = Vector3.zero;
    GameObject mGreenObj = null;

    bool mIsOpen = false;

    protected override void Awake()
    {
        base.Awake();

        XDataSettingMoveAttack data = GetComponent<XDataSettingMoveAttack>();
        if (data != null)
        {
            this.enabled = data.enabled;
            moveAttack = data.moveAttack;
        }
        Init();
    }

    private void Init()
    {
        InitComponent();
    }

    private void InitComponent()
    {
        if (moveAttack != null)
        {
            UIEventListener.Get(moveAttack).onClick = OnClickSwitch;

            Transform tran = moveAttack.transform;
            // FindChild looks up the named child under the button's transform. If it is missing,
            // mSwitchTrans stays null and so does the position used for the knob.
            Transform temp = tran.FindChild("SwitchButton");
            if (temp != null)
            {
                mSwitchTrans = temp;
                mSwitchInitPos = temp.localPosition;
            }

            temp = tran.FindChild("Green");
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
    /// SetState is public, so stored settings can be applied from outside with bTween false.
    /// </summary>
    public void SetState(bool bOpen, bool bTween)
    {
        SetSwitchState(mSwitchTrans, mSwitchInitPos, mGreenObj, bOpen, bTween);
        mIsOpen = bOpen;
        isMoveAttackSkill = mIsOpen;
    }
}
