/*
 * Drives the 2v2 entry of the battle-mode menu. Awake copies map mode and player number from an
 * XDataPVPTwoMode component, and ShowState sets the lock state from the number of battles still
 * needed. OnClick returns while a match is in progress or the mode panel refuses clicks, and shows
 * the remaining count while the mode is locked. Otherwise it stores this entry's map, team and
 * player-number modes in the combat data singleton, clears the 2v2 group flag and raises the
 * start-PVP event.
 */
using UnityEngine;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.GameLogic.UILogic;
using static selneRo.GameLogic.UILogic.UILogicEventDefine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.UIScript;

public class PVPTwoMode : BaseBattleMode
{
    private CombatMapMode mMapMode;
    private CombatPlayerNumberMode mPlayerNum;
    private ModePanel mModePanel;
    private int mNeedBattleTime;
    private static bool mIsOpen_2v2;

    protected override void Awake()
    {
        base.Awake();

        XDataPVPTwoMode dataMode = GetComponent<XDataPVPTwoMode>();
        if ( dataMode != null )
        {
            // Without the data component, the modes stay at their defaults.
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
        if (TSingleton<UserData>.GetInstance().IsMatchingGame)
        {
            return;
        }

        // mModePanel stays null if GetModePanel found none, and the permission check is then
        // skipped.
        if (mModePanel != null && false == mModePanel.IsCanClickMode())
        {
            return;
        }

        // Shows UI string 1170 with the count substituted, for example 4 remaining battles, and
        // stops.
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

        TSingleton<CombatDataRemoteManager>.GetInstance().MapMode = mMapMode;
        TSingleton<CombatDataRemoteManager>.GetInstance().TeamMode = teamMode;
        TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode = mPlayerNum;
        // The mode fields and the cleared group flag are all set before the start event is raised.
        TSingleton<GroupInviteDataMgr>.GetInstance().IsStartGroup2v2 = false;

        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(EUILogicEvent.OnSchedulePreview_StartPVP, null);
    }
    // 显示状态
    private void ShowState()
    {
        // The grey tint and the lock icon both follow the same test, count > 0.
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
