/*
 * Provides an on/off switch for locking heroes automatically, built the same way as the other
 * setting switches. The button comes from XDataSettingAutoLockHero in Awake, and InitComponent
 * wires its click and caches the slider and the "Green" child. Clicks and direct SetState calls
 * both end in SetState, which keeps mIsOpen and isAutoLockHero equal.
 */
using UnityEngine;
using cybeZo;
using selneRo.GameLogic.Others;
using PlayerUIManager;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;

public class SettingAutoLockHero : BaseSystemSetting
{
    private GameObject lockHeroButton = null;
    
    private Transform mSwitchTrans = null;  //Slider 
    private Vector3 mSwitchInitPos = Vector3.zero;
    private GameObject mGreenObj = null;

    private bool mIsOpen = false;

    #region Module Interface
    public bool isAutoLockHero { get; private set; }
    #endregion

    #region MonoBehaviour Event
    protected override void Awake()
    {
        base.Awake();

        XDataSettingAutoLockHero config = GetComponent<XDataSettingAutoLockHero>();
        if (config != null)
        {
            enabled = config.enabled;
            lockHeroButton = config.lockHeroButton;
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
        if (lockHeroButton != null)
        {
            UIEventListener.Get(lockHeroButton).onClick = OnClickSwitch;

            Transform tr = lockHeroButton.transform;

            // FindChild is Unity's older name for Find, so it does the same child lookup as the
            // sibling setting classes.
            Transform child = tr.FindChild("SwitchButton");
            if (child != null)
            {
                mSwitchTrans = child;
                mSwitchInitPos = child.localPosition;
            }
            child = tr.FindChild("Green");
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
        // The view is updated before mIsOpen and isAutoLockHero, and both end up holding bOpen,
        // even when bOpen equals the value already stored.
        SetSwitchState(mSwitchTrans, mSwitchInitPos, mGreenObj, bOpen, bTween);
        mIsOpen = bOpen;
        isAutoLockHero = mIsOpen;
    }
    #endregion
}
