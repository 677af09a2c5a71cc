/*
 * Drives the 1v1 entry of the battle-mode menu. Awake copies map mode and player number from an
 * XDataPVPOneMode component, then ShowState computes the battles still needed to unlock the mode
 * and greys the background and shows the lock when that count is positive. A click is ignored
 * while a match is being sought or the mode panel refuses clicks, and shows a message while the
 * mode is locked. Otherwise it writes this entry's settings into the combat data singleton and
 * raises the start-PVP UI event.
 */
using UnityEngine;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.GameLogic.UILogic;
using static selneRo.GameLogic.UILogic.UILogicEventDefine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.UIScript;

public class PVPOneMode : BaseBattleMode
{
    private CombatMapMode mMapMode;
    private CombatPlayerNumberMode mPlayerNum;
    private ModePanel mModePanel;
    private int mNeedBattleTime;
    private static bool mIsOpen_1v1;

    protected override void Awake()
    {
        base.Awake();

        XDataPVPOneMode dataMode = GetComponent<XDataPVPOneMode>();
        if ( dataMode != null )
        {
            // Copies the data component's enabled flag; without the component, map mode and player
            // number stay at their defaults.
            this.enabled = dataMode.enabled;
            this.mMapMode = dataMode.mapMode;
            this.mPlayerNum = dataMode.playerNum;
        }
        Init();
    }

    #region 初始化
    // 初始化
    private void Init()
    {
        InitComponent();
        ShowState();
    }
    private void InitComponent()
    {
        if (mModePanel == null)
        {
            mModePanel = GetModePanel();
        }
    }
    #endregion

    #region 按钮事件
    // 开始按钮
    private void OnClick()
    {
        // Returns silently while a match is already in progress, before any panel is touched.
        if (TSingleton<UserData>.GetInstance().IsMatchingGame)
        {
            return;
        }

        // The button teaching panel is hidden here, before the click-permission and lock checks,
        // so it closes even when the click goes no further.
        PlayerUIManager.UIManager.Instance.GetPanel<ButtonTeachPanel>(UIPrefabManager.UIDefine["ButtonTeachPanelPrefab"], true).Hide();

        if (mModePanel != null && false == mModePanel.IsCanClickMode())
        {
            return;
        }

        if (mNeedBattleTime > 0)
        {
            string info = UIStringHelper.GetUIStringInfo(1170);
            info = string.Format(info, mNeedBattleTime);
            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"]).ShowMessage(info, MessageTipType.Long);
            return;
        }
        SetMode();
    }
    #endregion
    #region 方法
    // 设置模式
    private void SetMode()
    {
        PlayerUIManager.UIManager.Instance.GetPanel<ButtonTeachPanel>(UIPrefabManager.UIDefine["ButtonTeachPanelPrefab"], true).Hide();

        // All three modes are written, and the 2v2 group flag is cleared, before the event is
        // raised, so anything that reads the combat singleton in response sees this entry's
        // values.
        TSingleton<CombatDataRemoteManager>.GetInstance().MapMode = mMapMode;
        TSingleton<CombatDataRemoteManager>.GetInstance().TeamMode = teamMode;
        TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode = mPlayerNum;
        TSingleton<GroupInviteDataMgr>.GetInstance().IsStartGroup2v2 = false;

        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(EUILogicEvent.OnSchedulePreview_StartPVP, null);
    }
    // 显示状态
    private void ShowState()
    {
        // A positive result, for example 2, greys the background, shows lockObject and makes
        // OnClick show the count instead of starting; zero leaves the entry usable.
        mNeedBattleTime = GetRelieveNeedBattleTime(mMapMode, teamMode, TSingleton<UserData>.GetInstance().charBattleTimes);
        if (backgroundTex != null)
        {
            backgroundTex.Gray = mNeedBattleTime > 0;
        }
        if (lockObject != null)
        {
            NGUITools.SetActive(lockObject, mNeedBattleTime > 0);
        }
    }
    #endregion
}
