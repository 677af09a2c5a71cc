/*
 * Battle-mode tile for the GodMode entry, built on BaseBattleMode. Awake runs the base copy first,
 * then reads map mode, player count, an extra button and an audio id from XDataGodMode before
 * Init. Init finds the parent ModePanel and an optional child named "long", which it hides at
 * start, hooks the extra button to a message box, and lets ShowState gray the background and show
 * the lock. SetMode pushes map, team and player-number modes into CombatDataRemoteManager, clears
 * the 2v2 group flag and raises the event that enters hero selection.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using selneRo.GameLogic.UILogic;
using PlayerUIManager;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.RemoteScript;
using selneRo.GameLogic.Others;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.UIScript;
using cybeZo;

/// <summary>
/// 男神模式
/// </summary>
public class GodMode : BaseBattleMode
{
    private CombatMapMode mMapMode;
    private CombatPlayerNumberMode mPlayerNum;

    private GameObject mExtraBtn         = null;

    private int mLongAudio               = 0;                //<! 持续播放声音

    private GameObject mParticleObj;

    /// <summary>
    /// Separate from BaseBattleMode's private cache of the same name; InitComponent fills it
    /// through GetModePanel.
    /// </summary>
    private ModePanel mModePanel;

    private int mNeedBattleTime          = 0;

    /// <summary>
    /// Static, so it is shared by every GodMode instance for the life of the process; once set,
    /// ShowState never shows its unlock message again.
    /// </summary>
    private static bool mIsOpen_God      = false;

    #region builtin functions

    protected override void Awake()
    {
        // Base Awake must run first so that backgroundTex, lockObject and teamMode are set before
        // Init's ShowState reads them.
        base.Awake();

        XDataGodMode data = GetComponent<XDataGodMode>();
        if(data != null)
        {
            this.enabled = data.enabled;
            this.mMapMode = data.mapMode;
            this.mPlayerNum = data.playerNum;
            this.mExtraBtn = data.extraBtn;
            this.mLongAudio = data.longAudio;
        }

        // Init runs even when XDataGodMode is absent, with these fields at their defaults.
        Init();
    }

    void OnEnable()
    {

    }

    private IEnumerator PlayAudio(float ftime)
    {
        while (true)
        {
            yield return new WaitForSeconds(ftime);
            TSingleton<galvaTra.Audio.AudioController>.GetInstance().PlayAudio(mLongAudio);
        }
    }

    #endregion

    void Init()
    {
        InitComponent();
        AddExtraButton();
        ShowState();

        // The child named "long" starts hidden.
        if (mParticleObj)
        {
            mParticleObj.SetActive(false);
        }
    }

    void InitComponent()
    {
        /// ModePanel
        if (mModePanel == null)
        {
            mModePanel = GetModePanel();
        }

        Transform tran = transform;
        Transform child = tran.Find("long");
        if (child)
        {
            mParticleObj = child.gameObject;
        }
    }

    #region interface

    /// <summary>
    /// 为下方箭头添加 点击事件
    /// </summary>
    void AddExtraButton()
    {
        if (mExtraBtn != null)
        {
            UIEventListener.Get(mExtraBtn).onClick = (go) =>
            {
                OnClick();
            };
        }
    }

    void OnClick()
    {
        if (mModePanel != null)
        {
            // A ModePanel that refuses clicks suppresses the message; with no panel found, the
            // message always appears.
            if (!mModePanel.IsCanClickMode())
            {
                return;
            }
        }

        // UI string 4155 is shown in a long-lasting OK box.
        string info = UIStringHelper.GetUIStringInfo(4155);
        UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(info, MessageTipType.Long);
    }

    void SetMode()
    {
        TSingleton<CombatDataRemoteManager>.GetInstance().MapMode = mMapMode;

        // teamMode comes from the base class, which read it from XDataBaseBattleMode.
        TSingleton<CombatDataRemoteManager>.GetInstance().TeamMode = teamMode;

        TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode = mPlayerNum;

        // Cleared before the event is raised, so handlers of the hero-selection event see it as
        // false.
        TSingleton<GroupInviteDataMgr>.GetInstance().IsStartGroup2v2 = false;

        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EVENT_CHOOSE_SELECTHERO_SCENE_IN_LIFEENTERSTATE, null);
    }

    void ShowState()
    {
        // Fixed at 1, so the background is grayed and the lock object is shown.
        mNeedBattleTime = 1;

        if (backgroundTex != null)
        {
            backgroundTex.Gray = mNeedBattleTime > 0;
        }

        if (lockObject != null)
        {
            NGUITools.SetActive(lockObject, mNeedBattleTime > 0);
        }

        string info = string.Empty;

        // 选中本模式时 播放 弹出框
        if(ModePanel.isLockWarn && mNeedBattleTime == 0 && mIsOpen_God == false)
        {
            info = UIStringHelper.GetUIStringInfo(3014);
            mIsOpen_God = true;
        }

        if (info != string.Empty)
        {
            UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(info, MessageTipType.Long);
        }
    }


    #endregion interface

}
