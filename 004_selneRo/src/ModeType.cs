/*
 * A mode-selection button that reads its map mode, team mode, background and lock object from a
 * sibling XDataModeType in Awake, then grays and locks itself while the character still needs
 * battles to unlock the mode. ShowState gets that count from UILuaManager for the mode pair and
 * the character's battle count, and caches it in mNeedBattleTime. A click passes the enclosing
 * ModePanel's IsCanClickMode gate, then OnSelectMode dispatches on the mode pair. Locked modes
 * show a message with the remaining count, unlocked ones write combat modes into
 * CombatDataRemoteManager and raise the start event, and room mode changes game state. Static
 * flags shared by all instances limit each unlock notice to its first showing.
 */
using UnityEngine;
using selneRo.GameLogic.UILogic;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.GameStates;
using cybeZo;

public class ModeType : MonoBehaviour
{
    /// <summary>
    /// Copied from XDataModeType in Awake; mMapMode and mTeamMode together choose the unlock query,
    /// the unlock notice and the click handler.
    /// </summary>
    private CombatMapMode mMapMode;
    private CombatTeamMode mTeamMode;
    private CombatPlayerNumberMode mPlayerNumMode;
    /// <summary>
    /// Grayed while the mode is locked; for the single-team 3V3 button its texture is also replaced
    /// at startup.
    /// </summary>
    private UITexture mBackground;
    /// <summary>
    /// Active only while mNeedBattleTime is above zero.
    /// </summary>
    private GameObject mLockObject;
    /// <summary>
    /// Static, so shared by every ModeType instance: once any instance has shown a mode's unlock
    /// notice, no instance shows it again.
    /// </summary>
    private static bool mIsOpen_1v1 = false;
    private static bool mIsOpen_2v2 = false;
    private static bool mIsOpen_3v3 = false;
    private static bool mIsOpen_Room = false;
    private static bool mIsOpen_God = false;
    /// <summary>
    /// Found by walking up the parents; if none is found, clicks skip the gate and select directly.
    /// </summary>
    private ModePanel mModePanel;

    /// <summary>
    /// Read once in InitComponent; ShowState reuses it, so a later ShowState call uses the battle
    /// count from startup, not a fresh one.
    /// </summary>
    private int mBattleTime;
    /// <summary>
    /// Battles still needed to unlock; zero or less means unlocked, and each gated OnSelect handler
    /// compares it against zero.
    /// </summary>
    private int mNeedBattleTime;
    Transform mTrans;

    /// <summary>
    /// Configuration is copied before Init so the background load, extra listener and state display
    /// all see the configured modes; without an XDataModeType the enum fields keep their default
    /// values.
    /// </summary>
    void Awake()
    {
        XDataModeType xData = this.GetComponent<XDataModeType>();
        if (xData != null)
        {
            this.enabled = xData.enabled;
            mMapMode = xData.mapMode;
            mTeamMode = xData.teamMode;
            mPlayerNumMode = xData.playerNumMode;
            mBackground = xData.background;
            mLockObject = xData.lockObject;
        }

        Init();
    }

    private void Init()
    {
        InitComponent();
    }

    /// <summary>
    /// Order matters: mTrans must be set before ExtraButtonEvent looks up the child, and
    /// mBattleTime before ShowState runs its unlock query.
    /// </summary>
    private void InitComponent()
    {
        mTrans = this.transform;

        mModePanel = NGUITools.FindInParents<ModePanel>(gameObject);

        DynamicLoad3V3Background();
        ExtraButtonEvent();
        mBattleTime = TSingleton<UserData>.GetInstance().charBattleTimes;
        ShowState();
    }

    void OnClick()
    {
        if (mModePanel != null)
        {
            if (!mModePanel.IsCanClickMode())
                return;
        }
        OnSelectMode();
    }

    public void ShowState()
    {
        // Example: if the query returns 3, the background is grayed, the lock is shown, and a
        // click on the 1V1 button formats 3 into its message instead of starting a game.
        mNeedBattleTime = TSingleton<UILuaManager>.GetInstance().BattleTimesForUnLockMode((int)mMapMode, (int)mTeamMode, mBattleTime);

        if (mBackground != null)
        {
            mBackground.Gray = mNeedBattleTime > 0;
        }
        if (mLockObject != null)
        {
            NGUITools.SetActive(mLockObject, mNeedBattleTime > 0);
        }

        // A notice is considered only when ModePanel's static isLockWarn is set and this mode is
        // already unlocked; each branch sets its static flag, so the message appears once across
        // all instances.
        string strInfo = string.Empty;
        if (ModePanel.isLockWarn && mNeedBattleTime == 0)
        {
            // The Room branch tests only the team mode and the God branch only the map mode, so
            // their place after the single-team branches decides which flag a given pair uses.
            if (mMapMode == CombatMapMode.PVP_1V1 && mTeamMode == CombatTeamMode.Team_Single)
            {
                if (!mIsOpen_1v1)
                {
                    strInfo = UIStringHelper.GetUIStringInfo(3005);
                    mIsOpen_1v1 = true;
                }
            }
            else if (mMapMode == CombatMapMode.PVP_2V2 && mTeamMode == CombatTeamMode.Team_Single)
            {
                if (!mIsOpen_2v2)
                {
                    strInfo = UIStringHelper.GetUIStringInfo(3006);
                    mIsOpen_2v2 = true;
                }
            }
            else if (mMapMode == CombatMapMode.PVP_3V3 && mTeamMode == CombatTeamMode.Team_Single)
            {
                if (!mIsOpen_3v3)
                {
                    strInfo = UIStringHelper.GetUIStringInfo(3109);
                    mIsOpen_3v3 = true;
                }
            }
            else if (mTeamMode == CombatTeamMode.Team_Room)
            {
                if (!mIsOpen_Room)
                {
                    strInfo = UIStringHelper.GetUIStringInfo(3008);
                    mIsOpen_Room = true;
                }
            }
            else if (mMapMode == CombatMapMode.PVP_God)
            {
                if (!mIsOpen_God)
                {
                    strInfo = UIStringHelper.GetUIStringInfo(3014);
                    mIsOpen_God = true;
                }
            }


            // strInfo stays empty when no branch matched or the flag was already set, and then no
            // panel opens.
            if (strInfo != string.Empty)
            {
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(strInfo, MessageTipType.Long);
            }
        }
    }

    /// <summary>
    /// Only the single-team 3V3 button that has a background gets the replacement texture. In
    /// asset-bundle or update mode the bundle loads through a callback and the texture is set
    /// inside it, so it can arrive after Awake returns; a null bundle leaves the current texture.
    /// </summary>
    private void DynamicLoad3V3Background()
    {
        if (mMapMode == CombatMapMode.PVP_3V3 && mTeamMode == CombatTeamMode.Team_Single && mBackground !=null)
        {
            string path = string.Format(@"UpdateUITexture/ModePanel/img_3v3");
            if (FS.IS_AB || FS.IS_LitUpdate)
            {
                string ab_path = "UpdateUITexture/ModePanel";
                AbMgr.AbResMgr.Instance().LoadCacheAb(ab_path, (ab) =>
                {
                    if (ab != null)
                    {
                        Texture2D image = (Texture2D)FS.LoadFromAssetBundle(ab, path);
                        mBackground.mainTexture = image;
                    }
                });
            }
            else
            {
                Texture2D image = (Texture2D)FS.LoadFromAssetBundle(null, path);
                mBackground.mainTexture = image;
            }

        }
    }

    private void ExtraButtonEvent()
    {
        // The God mode button also listens on a child named "Collider". That handler goes through
        // OnClick, so the panel's IsCanClickMode check applies there too.
        if (mMapMode == CombatMapMode.PVP_God && mTeamMode == CombatTeamMode.Team_Single)
        {
            if (mTrans != null)
            {
                // Transform.Find with a plain name searches direct children only; without a child
                // named Collider no extra listener is added.
                Transform trans = mTrans.Find("Collider");
                if (trans != null)
                {
                    // Assigning onClick replaces any handler already set on that child's listener.
                    UIEventListener.Get(trans.gameObject).onClick = delegate(GameObject obj)
                    {
                        OnClick();
                    };
                }
            }
        }
    }

    /// <summary>
    /// Branches are tested in order and the first match wins; PVE_1V1 matches on map mode alone,
    /// while ranked match and room match on team mode alone. A pair that matches none does nothing.
    /// </summary>
    private void OnSelectMode()
    {
        if (mMapMode == CombatMapMode.PVE_1V1)
        {
            OnSelectPVE();
        }
        else if (mMapMode == CombatMapMode.PVP_1V1 && mTeamMode == CombatTeamMode.Team_Single)
        {
            OnSelect1V1();
        }
        else if (mMapMode == CombatMapMode.PVP_2V2 && mTeamMode == CombatTeamMode.Team_Single)
        {
            OnSelect2V2();
        }
        else if (mMapMode == CombatMapMode.PVP_3V3 && mTeamMode == CombatTeamMode.Team_Single)
        {
            OnSelect3V3();
        }
        else if (mMapMode == CombatMapMode.PVP_God && mTeamMode == CombatTeamMode.Team_Single)
        {
            OnSelectGod();
        }
        else if (mTeamMode == CombatTeamMode.Team_RankMatch)
        {
            OnSelectTianTi();
        }
        else if (mTeamMode == CombatTeamMode.Team_Room)
        {
            OnSelectRoom();
        }
    }

    //PVE人机对战
    private void OnSelectPVE()
    {
        // This path has no unlock check and does not write TeamMode, so the combat manager keeps
        // whatever team mode it already had.
        TSingleton<CombatDataRemoteManager>.GetInstance().MapMode = CombatMapMode.PVE_1V1;
        TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode = CombatPlayerNumberMode.PlayerNumber_1V1;

        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.UIEvent_StartPvEGame, null);
    }

    //1V1普通对战
    private void OnSelect1V1()
    {
        // Locked: the remaining battle count is inserted into the message format, and the method
        // returns before any combat data is written.
        if (mNeedBattleTime > 0)
        {
            string strInfo = UIStringHelper.GetUIStringInfo(1020);
            strInfo = string.Format(strInfo, mNeedBattleTime);
            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(strInfo, MessageTipType.Long);
            return;
        }

        TSingleton<CombatDataRemoteManager>.GetInstance().MapMode = CombatMapMode.PVP_1V1;
        TSingleton<CombatDataRemoteManager>.GetInstance().TeamMode = CombatTeamMode.Team_Single;
        TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode = CombatPlayerNumberMode.PlayerNumber_1V1;

        // Reset on the 1V1, 2V2 and 3V3 paths; the God and ranked paths do not touch it.
        TSingleton<selneRo.Project.Assets.Scripts.DataManager.Friend.GroupInviteDataMgr>.GetInstance().IsStartGroup2v2 = false;

        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.UIEvent_StartPvEGame, null);
    }

    //2v2普通模式
    private void OnSelect2V2()
    {
        if (mNeedBattleTime > 0)
        {
            string strInfo = UIStringHelper.GetUIStringInfo(1021);
            strInfo = string.Format(strInfo, mNeedBattleTime);
            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(strInfo, MessageTipType.Long);
            return;
        }

        TSingleton<CombatDataRemoteManager>.GetInstance().MapMode = CombatMapMode.PVP_2V2;
        TSingleton<CombatDataRemoteManager>.GetInstance().TeamMode = CombatTeamMode.Team_Single;
        TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode = CombatPlayerNumberMode.PlayerNumber_2V2;

        TSingleton<selneRo.Project.Assets.Scripts.DataManager.Friend.GroupInviteDataMgr>.GetInstance().IsStartGroup2v2 = false;

        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.UIEvent_StartPvEGame, null);

    }

    //3V3
    private void OnSelect3V3()
    {
        if (mNeedBattleTime > 0)
        {
            string strInfo = UIStringHelper.GetUIStringInfo(1022);
            strInfo = string.Format(strInfo, mNeedBattleTime);
            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(strInfo, MessageTipType.Long);
            return;
        }

        TSingleton<CombatDataRemoteManager>.GetInstance().MapMode = CombatMapMode.PVP_3V3;
        TSingleton<CombatDataRemoteManager>.GetInstance().TeamMode = CombatTeamMode.Team_Single;
        TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode = CombatPlayerNumberMode.PlayerNumber_3V3;

        TSingleton<selneRo.Project.Assets.Scripts.DataManager.Friend.GroupInviteDataMgr>.GetInstance().IsStartGroup2v2 = false;

        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.UIEvent_StartPvEGame, null);
    }

    //神之索罗
    private void OnSelectGod()
    {
        // Same gate as the other PVP handlers: while locked, the count goes into the message and
        // nothing is started.
        if (mNeedBattleTime > 0)
        {
            string strInfo = UIStringHelper.GetUIStringInfo(1022);
            strInfo = string.Format(strInfo, mNeedBattleTime);
            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(strInfo, MessageTipType.Long);
            return;
        }

        TSingleton<CombatDataRemoteManager>.GetInstance().MapMode = CombatMapMode.PVP_God;
        TSingleton<CombatDataRemoteManager>.GetInstance().TeamMode = CombatTeamMode.Team_Single;
        TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode = CombatPlayerNumberMode.PlayerNumber_3V3; //神之索罗和3V3是一样的
        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.UIEvent_StartPvEGame, null);
    }

    //RM
    private void OnSelectTianTi()
    {
        // Ranked match writes its own fixed map mode regardless of mMapMode and has no unlock
        // check.
        TSingleton<CombatDataRemoteManager>.GetInstance().MapMode = CombatMapMode.PVP_RM1V1;
        TSingleton<CombatDataRemoteManager>.GetInstance().TeamMode = CombatTeamMode.Team_Single;
        TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode = CombatPlayerNumberMode.PlayerNumber_3V3;

        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.UIEvent_StartPvEGame, null);
    }

    //房间模式
    private void OnSelectRoom()
    {
        if (mNeedBattleTime > 0)
        {
            string strInfo = UIStringHelper.GetUIStringInfo(1023);
            strInfo = string.Format(strInfo, mNeedBattleTime);
            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(strInfo, MessageTipType.Long);
            return;
        }
        // Room mode switches game state instead of writing combat modes or raising the start
        // event.
        TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.State_RoomPanel);
    }
}
