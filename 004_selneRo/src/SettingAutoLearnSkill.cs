/*
 * Turns a button into an on/off switch for learning skills automatically. Awake reads the button
 * from XDataSettingAutoLearnSkill, hooks its click, and caches the "SwitchButton" slider, its
 * starting position, and the "Green" child. A click toggles mIsOpen and calls SetState with
 * tweening on. Other code can call SetState directly, for example with tweening off, to show a
 * stored value.
 */
using UnityEngine;
using cybeZo;
using selneRo.GameLogic.Others;
using PlayerUIManager;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;

public class SettingAutoLearnSkill : BaseSystemSetting
{
    private GameObject mAutoLearnSkillBtn = null;

    private Transform mSwitchTrans = null; //滑块
    private Vector3 mSwitchInitPos = Vector3.zero;
    private GameObject mGreenObj = null;

    private bool mIsOpen = false;

    #region Module Interface
    public bool isAutoLearnSkill { get; private set; }
    #endregion

    #region MonoBehaviour Event
    protected override void Awake()
    {
        base.Awake();

        XDataSettingAutoLearnSkill config = GetComponent<XDataSettingAutoLearnSkill>();
        if (config != null)
        {
            enabled = config.enabled;
            // If the config component is absent, this stays null, no click handler is attached,
            // and the slider fields keep their defaults of null and Vector3.zero.
            mAutoLearnSkillBtn = config.autoLearnSkillBtn;
        }

        Init();
    }
    #endregion
    
    #region Private Method
    private void Init()
    {
        InitComponent();
    }

    private void InitComponent()
    {
        if (mAutoLearnSkillBtn != null)
        {
            UIEventListener.Get(mAutoLearnSkillBtn).onClick = OnClickSwitch;

            Transform tr = mAutoLearnSkillBtn.transform;

            Transform child = tr.Find("SwitchButton");
            if (child != null)
            {
                mSwitchTrans = child;
                mSwitchInitPos = child.localPosition;
            }
            child = tr.Find("Green");
            if (child != null)
            {
                mGreenObj = child.gameObject;
            }
        }
    }

    private void OnClickSwitch(GameObject go)
    {
        mIsOpen = !mIsOpen;

        SetState(mIsOpen, true);
    }
    
    public void SetState(bool bOpen, bool bTween)
    {
        SetSwitchState(mSwitchTrans, mSwitchInitPos, mGreenObj, bOpen, bTween);
        mIsOpen = bOpen;
        isAutoLearnSkill = mIsOpen;
    }
    #endregion
}
