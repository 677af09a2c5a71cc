
/*
 * Drives two linked switches, one for intelligent skill use and one for its prior-hero variant,
 * each with its own SwitchButton and Green parts taken from XDataSettingIntelligentUseSkill. The
 * main switch controls the other. SetState forces the prior-hero switch to the same value and dims
 * its cover when off, while SetPriorHeroState without force is ignored whenever the main option is
 * off. Clicks flip the local flag and go through these two methods.
 */
using UnityEngine;

public class SettingIntelligentUseSkill : BaseSystemSetting
{
    GameObject IntelligentButton;
    Transform mSwitchTrans;
    Vector3 mSwitchInitPos;
    GameObject mGreenObj;
    bool mIsOpen;

    /// <summary>
    /// Optional cover over the prior-hero switch, faded by SetAlpha.
    /// </summary>
    UIWidget mPriorHeroCover;

    GameObject IntelligentPriorHeroButton;
    Transform mSwitchPriorHeroTrans;
    Vector3 mSwitchPriorHeroInitPos;
    GameObject mPriorHeroGreenObj;
    bool mIsPriorHeroOpen;

    public bool isIntelligentUseSkill { get; private set; }
    public bool isIntelligentPriorHeroUseSkill { get; private set; }

    protected override void Awake()
    {
        base.Awake();

        XDataSettingIntelligentUseSkill data = this.GetComponent<XDataSettingIntelligentUseSkill>();
        if (data != null)
        {
            this.enabled = data.enabled;
            IntelligentButton = data.IntelligentButton;
            IntelligentPriorHeroButton = data.IntelligentPriorButton;
            if (data.SkillPriorHeroCover != null)
            {
                mPriorHeroCover = data.SkillPriorHeroCover.GetComponent<UIWidget>();
            }
        }

        Init();
    }

    void Init()
    {
        InitComponent();
    }

    void InitComponent()
    {
        if (IntelligentButton != null)
        {
            UIEventListener.Get(IntelligentButton).onClick = OnClickSwitch;
            Transform trans = IntelligentButton.transform;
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
        if (IntelligentPriorHeroButton != null)
        {
            UIEventListener.Get(IntelligentPriorHeroButton).onClick = OnClickSwitchPrior;
            Transform trans = IntelligentPriorHeroButton.transform;
            Transform subTrans = trans.FindChild("SwitchButton");
            if (subTrans != null)
            {
                mSwitchPriorHeroTrans = subTrans;
                mSwitchPriorHeroInitPos = subTrans.localPosition;
            }

            subTrans = trans.FindChild("Green");
            if (subTrans != null)
            {
                mPriorHeroGreenObj = subTrans.gameObject;
            }
        }
    }

    void OnClickSwitch(GameObject go)
    {
        mIsOpen = !mIsOpen;
        SetState(mIsOpen, true);
    }

    public void OnClickSwitchPrior(GameObject go)
    {
        mIsPriorHeroOpen = !mIsPriorHeroOpen;
        SetPriorHeroState(mIsPriorHeroOpen, true);
    }

    public void SetState(bool bOpen, bool bTween)
    {
        SetSwitchState(mSwitchTrans, mSwitchInitPos, mGreenObj, bOpen, bTween);
        mIsOpen = bOpen;
        isIntelligentUseSkill = mIsOpen;

        // force bypasses the gate in SetPriorHeroState, so switching the main option on also turns
        // prior-hero on, and switching it off turns prior-hero off. Example: SetState(true, true)
        // leaves isIntelligentPriorHeroUseSkill true and the cover alpha at 1.0; SetState(false,
        // true) leaves both flags false and the cover at 0.4.
        SetPriorHeroState(isIntelligentUseSkill, bTween, true);

        SetAlpha();
    }

    void SetAlpha()
    {
        if (mPriorHeroCover == null)
        {
            return;
        }

        // 0.4 dims the cover while the main option is off; 1.0 shows it fully.
        if (!isIntelligentUseSkill)
        {
            mPriorHeroCover.alpha = 0.4f;
        }
        else
        {
            mPriorHeroCover.alpha = 1.0f;
        }
    }

    public void SetPriorHeroState(bool bOpen, bool bTween, bool force = false)
    {
        // While the main option is off, an unforced call leaves the switch and
        // isIntelligentPriorHeroUseSkill unchanged.
        if (!isIntelligentUseSkill && !force) 
        {
            return;
        }

        SetSwitchState(mSwitchPriorHeroTrans, mSwitchPriorHeroInitPos, mPriorHeroGreenObj, bOpen, bTween);
        mIsPriorHeroOpen = bOpen;
        isIntelligentPriorHeroUseSkill = mIsPriorHeroOpen;
    }
}
