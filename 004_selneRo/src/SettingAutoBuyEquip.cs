/*
 * Turns a clickable button into an on/off switch for buying equipment automatically. Awake takes
 * the button from the XDataSettingAutoBuyEquip component, attaches the click handler, and caches
 * the "SwitchButton" slider and the "Green" child. Each click flips mIsOpen and passes the new
 * state to SetState, which redraws the switch and then publishes the value in isAutoBuyEquip.
 */
using UnityEngine;
using cybeZo;
using selneRo.GameLogic.Others;
using PlayerUIManager;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;

public class SettingAutoBuyEquip : BaseSystemSetting
{
    private GameObject mBtnRoot = null;

    private Transform mSwitchTrans = null; //滑块
    private Vector3 mSwitchInitPos = Vector3.zero;
    private GameObject mGreenObj = null;

    private bool mIsOpen = false;

    #region Module Interface
    /// <summary>
    /// Only SetState writes this, so it stays false until the first click or the first direct call
    /// to SetState.
    /// </summary>
    public bool isAutoBuyEquip { get; private set; }
    #endregion

    #region MonoBehaviour Event
    protected override void Awake()
    {
        base.Awake();

        XDataSettingAutoBuyEquip config = GetComponent<XDataSettingAutoBuyEquip>();
        if (config != null)
        {
            enabled = config.enabled;
            mBtnRoot = config.btnRoot;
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
        if (mBtnRoot != null)
        {
            UIEventListener.Get(mBtnRoot).onClick = OnClickSwitch;

            Transform tr = mBtnRoot.transform;

            Transform child = tr.Find("SwitchButton");
            if (child)
            {
                mSwitchTrans = child;
                // The slider's starting local position is kept as the reference point that
                // SetSwitchState receives on every state change.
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
        isAutoBuyEquip = mIsOpen;
    }
    #endregion
}
