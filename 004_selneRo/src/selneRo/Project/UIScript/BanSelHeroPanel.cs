/*
 * Drives the hero ban-and-pick screen. Awake copies scene references from an XDataBanSelHeroPanel,
 * Initialize subscribes to the ban model's state and operator listeners and to UI logic events,
 * and OnDestroy removes the same subscriptions. Personal state changes decide which of the hero
 * list, popup menu and chat panels are visible. Operator changes choose which team's ban list to
 * show and replay the 5v5 side effect. Swap-result events exchange heroes between BanPlayerInfo
 * entries, using the static BanPlayerSelectInfo.mPlayerSelectHeroId as a carrier. Combat-server
 * timeouts or disconnects go through a bReconnecting flag to a prompt whose OK starts a reconnect
 * with a 3-second retry.
 */
using System.Collections;
using System.Collections.Generic;
using cybeZo;
using UnityEngine;
using AbMgr;
using PlayerUIManager;
using selneRo.Project.Assets.Scripts.RemoteScript;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.OB;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.GameLogic.FriendSystem;
using selneRo.GameLogic;
using selneRo.GameLogic.Helper;
using selneRo.GameLogic.GameHallLogic.SelectHero;
using selneRo.GameLogic.UILogic;
using selneRo;
using selneRo.Project.UIScript;
using evvaRa;

namespace selneRo.Project.UIScript
{
    public class BanSelHeroPanel : NGUIBasePanel
    {
        /// <summary>
        /// When an XDataBanSelHeroPanel component is present, Awake overwrites these public
        /// references with its values; otherwise the values assigned on this component are kept.
        /// </summary>
        public GameObject objQuitPlayVideoBtn = null;
        public GameObject objSpeedPlayVideoBtn = null;
        public GameObject objHeroListHideNode = null;
        public Transform heroItemRoot = null;
        public GameObject objPopupMenuPanel = null;
        public GameObject objChatMenuPanel = null;
        public UISprite lBanTeamBg = null;
        public UISprite rBanTeamBg = null;
        public GameObject objBuleBgEffect = null;
        public GameObject objRedBgEffect = null;

        /// <summary>
        /// Cached only in FiveVFive mode by InitComponent. Ban5v5Effect edits the first curve of
        /// each so that one side is emphasised.
        /// </summary>
        private NcCurveAnimation buleEffectNcCurveAnimation = null;
        private NcCurveAnimation redEffectNcCurveAnimation = null;
        private DragPanelManager mDragPanelMgr;
        /// <summary>
        /// Set when the reconnect prompt is raised. While it is true, further timeout and
        /// disconnect events are ignored. It is cleared by a successful combat connect or, if still
        /// set, after the 3-second loading delay.
        /// </summary>
        private bool bReconnecting = false;

        public ChooseChatMessage mChatMessage;

        private stSwapHeroInfoParam swapHeroParam = default(stSwapHeroInfoParam);

        /// <summary>
        /// Static, so it is shared by every instance and outlives this panel. It is cleared in
        /// InitComponent and OnDestroy and receives a deal character ID for each apply result of
        /// type EA_APPLYIDLE.
        /// </summary>
        public static List<int> applySwapHeroID = new List<int>();

        /// <summary>
        /// Written only by _OnBanOperatorChanged, and only when the current operator's team can be
        /// looked up.
        /// </summary>
        public TeamType currentTeamType { get; private set; }

        protected override void Awake()
        {
            XDataBanSelHeroPanel xData = GetComponent<XDataBanSelHeroPanel>();
            if (xData != null)
            {
                // The panel's own enabled flag mirrors the data component's, so a disabled data
                // component also disables this panel's Update.
                enabled = xData.enabled;

                objHeroListHideNode = xData.objHeroListHideNode;
                heroItemRoot = xData.heroItemRoot;
                objPopupMenuPanel = xData.objPopupMenuPanel;
                lBanTeamBg = xData.lBanTeamBg;
                rBanTeamBg = xData.rBanTeamBg;
                objBuleBgEffect = xData.objBuleBgEffect;
                objRedBgEffect = xData.objRedBgEffect;

                objQuitPlayVideoBtn = xData.objQuitPlayVideoBtn;
                objSpeedPlayVideoBtn = xData.objSpeedPlayVideoBtn;

                objChatMenuPanel = xData.objChatMenuPanel;
            }
            base.Awake();
            // Both requests run on every Awake, before any listener from InitEvent exists, so
            // replies that arrive early are not seen by this panel's handlers.
            FriendSystem.Instance.RequestNewFriendDataList();
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent((int)UILogicEventDefine.EUILogicEvent.CS_DIDSELHERO_CONNECTSERVER, null);
        }

        // Class methods
        protected override void Initialize()
        {
            // InitEvent wires button clicks on objQuitPlayVideoBtn and objSpeedPlayVideoBtn, so
            // those references must already be set by Awake or the scene.
            base.Initialize();
            InitEvent();
            InitComponent();
        }

        private void InitEvent()
        {
            // Each listener added here has a matching removal in RemoveEvent. Keep both lists in
            // step so the singletons never call back into a destroyed panel.
            TSingleton<BanSelHeroModel>.GetInstance().GetStateMgr().AddGlobalStateListener(OnBanGlobalStateChanged);
            TSingleton<BanSelHeroModel>.GetInstance().GetStateMgr().AddSelfStateListener(OnBanSelfStateChanged);
            TSingleton<UILogicManager>.GetInstance().AddEventListener((int)UILogicEventDefine.EUILogicEvent.EE_COMBAT_TIMEOUT, OnCombatTimeOut);
            TSingleton<UILogicManager>.GetInstance().AddEventListener((int)UILogicEventDefine.EUILogicEvent.EE_CONNECTCOMBATSUCCESS, _OnConnectCombatSuccess);
            TSingleton<UILogicManager>.GetInstance().AddEventListener((int)UILogicEventDefine.EUILogicEvent.EE_CONNECT_TIMEOUT, OnConnectTimeOut);
            TSingleton<UILogicManager>.GetInstance().AddEventListener((int)UILogicEventDefine.EUILogicEvent.EE_DISCONNECT, OnDisconnect);
            TSingleton<BanSelHeroModel>.GetInstance().GetBanOpMgr().AddCurOperatorListener(_OnBanOperatorChanged);

            TSingleton<UILogicManager>.GetInstance().AddEventListener((int)UILogicEventDefine.EUILogicEvent.EE_NOTIFYSWAPHERORESULT, NotifySwapHeroResult);
            TSingleton<UILogicManager>.GetInstance().AddEventListener((int)UILogicEventDefine.EUILogicEvent.EE_DEALSWAPHEROAPPLYRESULT, NotifyDealSwapHeroResult);
            TSingleton<UILogicManager>.GetInstance().AddEventListener((int)UILogicEventDefine.EUILogicEvent.EE_APPLYSWAPHEROAPPLYRESULT, NotifyApplySwapHeroResult);

            // Assigning onClick replaces any handler already attached to these buttons.
            UIEventListener.Get(objQuitPlayVideoBtn).onClick = OnClickQuitPlayvideo;
            UIEventListener.Get(objSpeedPlayVideoBtn).onClick = OnClickSpeedPlayVideo;
        }

        void OnClickSpeedPlayVideo(GameObject go)
        {
            TSingleton<OBRecordSystem>.GetInstance().SeekToBattle();
        }

        void OnClickQuitPlayvideo(GameObject go)
        {
            // Ends playback, switches to the NerveCenter state, then destroys this panel under the
            // key of its type name.
            TSingleton<OBRecordSystem>.GetInstance().End();
            TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.NerveCenter);
            UIManager.Instance.DestroyPanel<BanSelHeroPanel>(typeof(BanSelHeroPanel).ToString());
        }

        void ShowQuitPlayVideo(bool show)
        {
            // true shows the playback quit and speed buttons and hides popup and chat; false does
            // the reverse.
            objPopupMenuPanel.SetActive(!show);
            objChatMenuPanel.SetActive(!show);
            objQuitPlayVideoBtn.SetActive(show);
            objSpeedPlayVideoBtn.SetActive(show);            
        }
        private void InitComponent()
        {
            // Every hero-list refresh below goes through this manager over heroItemRoot.
            mDragPanelMgr = new DragPanelManager(heroItemRoot);

            // The curve animations are cached only for 5v5. In other modes they stay null, and
            // Ban5v5Effect does nothing there anyway.
            if (CombatDataRemoteManager.Instance.PlayerNumberMode == CombatPlayerNumberMode.FiveVFive)
            {
                if (objBuleBgEffect)
                {
                    buleEffectNcCurveAnimation = objBuleBgEffect.transform.GetComponentInChildren<NcCurveAnimation>();
                }
                if (objRedBgEffect)
                {
                    redEffectNcCurveAnimation = objRedBgEffect.transform.GetComponentInChildren<NcCurveAnimation>();
                }

            }

            // The static swap-applicant list is emptied here, so each new screen starts with no
            // recorded applicants.
            applySwapHeroID.Clear();
            ShowQuitPlayVideo(TSingleton<OBRecordSystem>.GetInstance().CheckMode(OBRecordSystem.eRecordMode.Combat));
            // Started by name. Looking up the chat component is deferred by one frame.
            StartCoroutine("DelayInitComponent");
        }

        IEnumerator DelayInitComponent()
        {
            // The ChooseChatMessage lookup and Show run only after the frame ends.
            yield return new WaitForEndOfFrame();
            if (objChatMenuPanel)
            {
                mChatMessage = objChatMenuPanel.GetComponent<ChooseChatMessage>();
            }

            if (mChatMessage)
            {
                mChatMessage.Show();
            }
        }

        public override void Show()
        {
            base.Show();

            // The heartbeat runs only in LOCAL_MODEL. Its loop never exits by itself; Unity stops
            // it only when this component is disabled or destroyed or the coroutine is stopped.
            if (CombatDataRemoteManager.Instance.comBatModel == CombatModel.LOCAL_MODEL)
            {
                StartCoroutine(SendCombatHeart(RemoteManager.Instance.HEARTNEEDTIME));
            }
        }

        public override bool Hide()
        {
            // Pending resource-load tasks are cleared before the base hide runs.
            AbResMgr.Instance().ClearResLoadTask(true);
            return base.Hide();
        }
        private void RemoveEvent()
        {
            TSingleton<BanSelHeroModel>.GetInstance().GetStateMgr().RemoveGlobalStateListener(OnBanGlobalStateChanged);
            TSingleton<BanSelHeroModel>.GetInstance().GetStateMgr().RemoveSelfStateListener(OnBanSelfStateChanged);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener((int)UILogicEventDefine.EUILogicEvent.EE_COMBAT_TIMEOUT, OnCombatTimeOut);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener((int)UILogicEventDefine.EUILogicEvent.EE_CONNECTCOMBATSUCCESS, _OnConnectCombatSuccess);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener((int)UILogicEventDefine.EUILogicEvent.EE_CONNECT_TIMEOUT, OnConnectTimeOut);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener((int)UILogicEventDefine.EUILogicEvent.EE_DISCONNECT, OnDisconnect);

            TSingleton<BanSelHeroModel>.GetInstance().GetBanOpMgr().RemoveCurOperatorListener(_OnBanOperatorChanged);

            TSingleton<UILogicManager>.GetInstance().RemoveEventListener((int)UILogicEventDefine.EUILogicEvent.EE_NOTIFYSWAPHERORESULT, NotifySwapHeroResult);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener((int)UILogicEventDefine.EUILogicEvent.EE_DEALSWAPHEROAPPLYRESULT, NotifyDealSwapHeroResult);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener((int)UILogicEventDefine.EUILogicEvent.EE_APPLYSWAPHEROAPPLYRESULT, NotifyApplySwapHeroResult);
        }

        void Update()
        {
            // While the login notice is up, chat is forced off and nothing else in Update runs.
            if (ThirdPtfMgr.bShowLoginNotice)
            {
                if (objChatMenuPanel && objChatMenuPanel.activeSelf)
                {
                    objChatMenuPanel.SetActive(false);
                }
                return;
            }
       

            // Outside combat playback, chat is turned back on whenever chat and popup are both
            // inactive. A chat hidden by the WAIT state therefore reappears on the next frame,
            // while an active popup keeps it off.
            if (!TSingleton<OBRecordSystem>.GetInstance().CheckMode(OBRecordSystem.eRecordMode.Combat))
            {
                if (objChatMenuPanel && (!objPopupMenuPanel.activeSelf && !objChatMenuPanel.activeSelf))
                {
                    objChatMenuPanel.SetActive(true);
                }
            }
        }

        protected override void OnDestroy()
        {
            Singleton<CAssetManager>.instance.UnloadAssetBundles(false);
            // Unsubscribes every listener added in InitEvent.
            RemoveEvent();

            // Clears the static list so the next screen does not see stale applicants.
            applySwapHeroID.Clear();

            base.OnDestroy();
        }
        //阶段变化
        private void OnBanGlobalStateChanged(BanGlobalState curState, BanGlobalState lastState)
        {

        }

        // 个人状态变化
        private void OnBanSelfStateChanged(BanSelfState curState, BanSelfState lastState)
        {
            Debug.Log("OnBanSelfStateChanged......" + curState);

            // 待机状态
            if (curState == BanSelfState.WAIT)
            {
                if (objHeroListHideNode)
                {
                    objHeroListHideNode.SetActive(false);
                }

                if (objPopupMenuPanel)
                {
                    objPopupMenuPanel.SetActive(false);
                }
                if (objChatMenuPanel)
                {
                    objChatMenuPanel.SetActive(false);
                }
            }
            else if (curState == BanSelfState.PREPARE)
            {
                if (objHeroListHideNode)
                {
                    objHeroListHideNode.SetActive(true);
                }

                if (objPopupMenuPanel)
                {
                    objPopupMenuPanel.SetActive(false);
                }
            }
            else if (curState == BanSelfState.OP)
            {
                if (objHeroListHideNode)
                {
                    objHeroListHideNode.SetActive(true);
                }

                if (objPopupMenuPanel)
                {
                    objPopupMenuPanel.SetActive(false);
                }
                // The operators listener is added on entering OP and removed on BANPICK_FINISH.
                TSingleton<BanSelHeroModel>.GetInstance().GetSelOpMgr().AddOperatorsListener(_OnOperatorChanged);
                // In special matches this refill uses mSortedHeroList, which holds the last ban
                // list shown.
                UpdateSelectHeroList();
            }
            else if (curState == BanSelfState.BANPICK_FINISH)
            {
                TSingleton<BanSelHeroModel>.GetInstance().GetSelOpMgr().RemoveOperatorsListener(_OnOperatorChanged);
          
                //观察者模式不处理
                if (!TSingleton<LevelInfoManager>.GetInstance().m_bObserverMode)
                {
                    if (objHeroListHideNode)
                    {
                        objHeroListHideNode.SetActive(false);
                    }

                    if (!TSingleton<OBRecordSystem>.GetInstance().CheckMode(OBRecordSystem.eRecordMode.Combat)) //如果是战报模式，就不显示了 
                    {
                        if (objPopupMenuPanel)
                        {
                            objPopupMenuPanel.SetActive(true);
                        }
                    }
                    if (objChatMenuPanel)
                    {
                        objChatMenuPanel.SetActive(false);
                    }
                
                    ChooseInscriptionPage banSelHeroPageSystem = objPopupMenuPanel.GetComponent<ChooseInscriptionPage>();
                    banSelHeroPageSystem.Show();

                    // Stores the local player's first selected hero. NotifySwapHeroResult uses
                    // this value as the hero given to the dealer when the local player is the
                    // applicant.
                    BanPlayerSelectInfo.mPlayerSelectHeroId = UserData.GetInstance().selectedheroList[0];
                    UIManager.Instance.GetPanel<BanHeroAvatarPanel>(UIPrefabManager.UIDefine["BanSelHeroAvatarPrb"], true).Show(UserData.GetInstance().selectedheroList[0]);
                }
            }
        }

        private void _OnBanOperatorChanged(int cur, int last)
        {
            Debug.Log("_OnBanOperatorChanged ..." + cur);
            int charId = cur;
            TeamType playerTeam;
            // ATTACK maps to the player's team ID and any other team to the enemy team ID. The
            // effect call runs even when the lookup fails, with whatever team value the out
            // parameter holds.
            if (TSingleton<BanSelHeroModel>.GetInstance().GetSelectInfo().GetPlayerTeam(charId, out playerTeam))
            {
                currentTeamType = playerTeam;
                int tid = playerTeam == TeamType.ATTACK ? LevelInfoManager.GetInstance().PlayerTeamID : LevelInfoManager.GetInstance().EnmyTeamID;
                UpdateBanList(tid);
            }
            Ban5v5Effect(playerTeam);
        }

        private void _OnOperatorChanged()
        {
            // Uses the mode's integer value as the number of slots per team. Each index checks
            // ATTACK before DEFEND, and the first player allowed to operate sets the effect. For
            // example, if ATTACK slot 2 and DEFEND slot 0 can both operate, DEFEND wins at index
            // 0.
            for (int index = 0; index < (int)CombatDataRemoteManager.Instance.PlayerNumberMode; ++index)
            {
                BanPlayerInfo para0 = TSingleton<BanSelHeroModel>.GetInstance().GetSelectInfo().GetPlayerInfo(TeamType.ATTACK, index);
                if (TSingleton<BanSelHeroModel>.GetInstance().GetSelOpMgr().CanPlayerOperate(para0.PlayerCharID))
                {
                    Ban5v5Effect(TeamType.ATTACK);
                    break;
                }

                para0 = TSingleton<BanSelHeroModel>.GetInstance().GetSelectInfo().GetPlayerInfo(TeamType.DEFEND, index);
                if (TSingleton<BanSelHeroModel>.GetInstance().GetSelOpMgr().CanPlayerOperate(para0.PlayerCharID))
                {
                    Ban5v5Effect(TeamType.DEFEND);
                    break;
                }
            }

        }

        private void Ban5v5Effect(TeamType playerTeam)
        {
            if (CombatDataRemoteManager.Instance.PlayerNumberMode == CombatPlayerNumberMode.FiveVFive)
            {
                if (playerTeam == TeamType.ATTACK)
                {
                    // Switching the object off and on restarts its effect from the beginning.
                    if (objBuleBgEffect != null)
                    {
                        objBuleBgEffect.SetActive(false);
                        objBuleBgEffect.SetActive(true);

                    }
                    // Only when both animations were cached: the active side's first-curve target
                    // colour gets z = 1 and the other side gets 0.5.
                    if (redEffectNcCurveAnimation != null && buleEffectNcCurveAnimation)
                    {
                        buleEffectNcCurveAnimation.GetCurveInfo(0).m_ToColor.z = 1;
                        redEffectNcCurveAnimation.GetCurveInfo(0).m_ToColor.z = 0.5f;
                    }
                }
                else if (playerTeam == TeamType.DEFEND)
                {
                    if (objRedBgEffect != null)
                    {
                        objRedBgEffect.SetActive(false);
                        objRedBgEffect.SetActive(true);
                    }
                    if (redEffectNcCurveAnimation != null && buleEffectNcCurveAnimation)
                    {
                        buleEffectNcCurveAnimation.GetCurveInfo(0).m_ToColor.z = 0.5f;
                        redEffectNcCurveAnimation.GetCurveInfo(0).m_ToColor.z = 1;
                    }
                }
            }
        }

        /// <summary>
        /// Copy of the last ban list sent to the drag manager. UpdateSelectHeroList reuses it in
        /// special matches.
        /// </summary>
        private List<int> mSortedHeroList = new List<int>();
        /// <summary>
        /// 更新BanList
        /// </summary>
        void UpdateBanList()
        {
            // Shows the combined ban list of both teams, unlike the per-team overload below.
            List<int> bandlist = TSingleton<BanSelHeroModel>.GetInstance().AllBanList.Value;
            mSortedHeroList.Clear();
            mSortedHeroList.AddRange(bandlist);
            mDragPanelMgr.UpdateItems<int>("BanSelHeroItem", bandlist);
            mDragPanelMgr.ResetPanelPosition();

            // When the player's team ID is 2, the left background is tinted dark red and the right
            // one blue.
            if (LevelInfoManager.GetInstance().PlayerTeamID == 2)
            {
                lBanTeamBg.color = new Color(0.58f, 0f, 0f);
                rBanTeamBg.color = new Color(0f, 0.33f, 0.55f);
            }

        }
        /// <summary>
        /// 更新BanList
        /// </summary>
        /// <param name="teamId">队伍ID</param>
        void UpdateBanList(int teamId)
        {
            // Ban list of the given team only. The copy kept in mSortedHeroList is replaced each
            // time.
            List<int> bandlist = TSingleton<BanSelHeroModel>.GetInstance().GetTeamBanList(teamId);
            mSortedHeroList.Clear();
            mSortedHeroList.AddRange(bandlist);
            mDragPanelMgr.UpdateItems<int>("BanSelHeroItem", bandlist);
            mDragPanelMgr.ResetPanelPosition();
        }

        // 选择英雄列表
        void UpdateSelectHeroList()
        {
            List<int> selectlist = TSingleton<SelectHeroSystem>.GetInstance().HeroListView.SelectHeroList;
            // In a special match, Clear and AddRange act on the list object returned by
            // SelectHeroList, replacing its contents with the last ban list.
            if (SpecialMatchHelper.SpcialMatch)
            {
                selectlist.Clear();
                selectlist.AddRange(mSortedHeroList);
            }
            mDragPanelMgr.UpdateItems<int>("BanSelHeroItem", selectlist);
            mDragPanelMgr.ResetPanelPosition();
        }
        IEnumerator SendCombatHeart(float fTime)
        {
            while (true)
            {
                // Asks the combat server for its time every fTime seconds, starting after the
                // first wait.
                yield return new WaitForSeconds(fTime);
                RemoteManager.Instance.GetCombatServerTime();
            }
        }
        private void OnApplicationPause(bool paused)
        {
            // On resume only, asks the ban system to refresh its state.
            if (!paused)
            {
                TSingleton<BanSelHeroSystem>.GetInstance().RequestRefresh();
            }
        }

        void OnConnectTimeOut(object param)
        {
            // Only combat-server timeouts count, and only when no reconnect prompt is already
            // pending.
            if (((SocketManagerType)param) == SocketManagerType.CombatServer)
            {
                if (bReconnecting)
                {
                    return;
                }
                OnCombatTimeOut(null);
            }
        }

        void OnDisconnect(object param)
        {
            if (((SocketManagerType)param) == SocketManagerType.CombatServer)
            {
                if (bReconnecting)
                {
                    return;
                }
                OnCombatTimeOut(null);
            }
        }

        void OnCombatTimeOut(object param)
        {
            // The bReconnecting check ensures only one prompt exists at a time.
            if (!bReconnecting)
            {
                //观察、回放不重连
                if (
                    (TSingleton<LevelInfoManager>.GetInstance().m_bObserverMode) ||
                    (TSingleton<OBRecordSystem>.GetInstance().CheckMode(OBRecordSystem.eRecordMode.Combat))
                )
                {
                    return;
                }

                Debug.Log("OnGameTimeOut.....");
                // Set before raising the message box so that events arriving while the prompt is
                // open are dropped.
                bReconnecting = true;
                MessageCallBackParam mcbp = new MessageCallBackParam();
                // String 254 is the prompt text. Its OK button runs OkCallBack.
                mcbp.message = UIHelper.getString(254);
                mcbp.callback = OkCallBack;
                TSingleton<UILogicManager>.GetInstance().RaiseUIEvent((int)UILogicEventDefine.EUILogicEvent.EE_MESSAGEBOXCALLBACK, mcbp);
            }
        }

        //处理其余玩家, 接受玩家不一定能换英雄 
        void NotifySwapHeroResult(object param)
        {
            // Handles a swap result for any pair of players. The agreed branch swaps the two
            // players' heroes. Either way mPlayerSelectHeroId ends at 0.
            stSwapHeroInfoParam swapInfo = (stSwapHeroInfoParam)param;
            //同意
            if (swapInfo.swapType == (int)BanSelHeroDatastruct.stSwapHeroResultEvent.EA_AGREED)
            {
                BanPlayerInfo applyInfo = TSingleton<BanSelHeroModel>.GetInstance().GetSelectInfo().GetPlayerInfo(swapInfo.applyCharID);
                BanPlayerInfo dealInfo = TSingleton<BanSelHeroModel>.GetInstance().GetSelectInfo().GetPlayerInfo(swapInfo.dealCharID);
                //这个是交换着的英雄集合
                if (swapInfo.applyCharID != UserData.GetInstance().charId)
                {
                    //别人交换了 
                    BanPlayerSelectInfo.mPlayerSelectHeroId = applyInfo.SelectHeroID; //换上去的英雄ID
                }

                // Example: applicant holds hero 10 and dealer holds 20, with the local player
                // being neither. The carrier becomes 10, the applicant gets 20 and the dealer gets
                // 10.
                applyInfo.SetSwapHero(dealInfo.SelectHeroID);
                dealInfo.SetSwapHero(BanPlayerSelectInfo.mPlayerSelectHeroId); //换下去的英雄ID

                //自己换英雄的话，更新本地已选英雄和Icon
                if (swapInfo.dealCharID == UserData.GetInstance().charId)
                {
                    UserData.GetInstance().selectedheroList[0] = BanPlayerSelectInfo.mPlayerSelectHeroId;
                    UIManager.Instance.GetPanel<BanHeroAvatarPanel>(UIPrefabManager.UIDefine["BanSelHeroAvatarPrb"], true).Show(UserData.GetInstance().selectedheroList[0]);
                }
                BanPlayerSelectInfo.mPlayerSelectHeroId = 0;
            }
            else
            {
                BanPlayerSelectInfo.mPlayerSelectHeroId = 0;
            }
        }
        //自己同意换英雄
        void NotifyDealSwapHeroResult(object param)
        {
            // The dealer entry is always the local player. Only an agreed result changes anything.
            stSwapHeroInfoParam swapInfo = (stSwapHeroInfoParam)param;
            BanPlayerInfo applyInfo = TSingleton<BanSelHeroModel>.GetInstance().GetSelectInfo().GetPlayerInfo(swapInfo.applyCharID);
            BanPlayerInfo dealInfo = TSingleton<BanSelHeroModel>.GetInstance().GetSelectInfo().GetPlayerInfo(UserData.GetInstance().charId);

            //同意或拒绝
            if (swapInfo.swapType == (int)BanSelHeroDatastruct.stSwapHeroResultEvent.EA_AGREED)
            {
                // The applicant's hero is saved before being overwritten. Example: applicant 10,
                // self 20 gives applicant 20, self 10, and selectedheroList[0] becomes 10.
                int applyHeroId = applyInfo.SelectHeroID; //换下去的英雄ID
                applyInfo.SetSwapHero(dealInfo.SelectHeroID); //换上去的英雄ID
                dealInfo.SetSwapHero(applyHeroId);
                UserData.GetInstance().selectedheroList[0] = applyHeroId;
                UIManager.Instance.GetPanel<BanHeroAvatarPanel>(UIPrefabManager.UIDefine["BanSelHeroAvatarPrb"], true).Show(UserData.GetInstance().selectedheroList[0]);
            }
        }

        void NotifyApplySwapHeroResult(object param)
        {
            stSwapHeroInfoParam swapInfo = (stSwapHeroInfoParam)param;
            //同意或拒绝
            if (swapInfo.swapType == (int)BanSelHeroDatastruct.stSwapHeroResultEvent.EA_APPLYIDLE)
            {
                // Adds the dealer's character ID each time this result type arrives, with no
                // duplicate check.
                applySwapHeroID.Add(swapInfo.dealCharID);
            }
        }

        void OkCallBack()
        {
            // Disposes the remote connection before asking it to reconnect to the game server,
            // then shows a loading panel.
            RemoteManager.Instance.Dispose();
            RemoteManager.Instance.ReConnectGameServer();
            UIManager.Instance.GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"], true).Show();	
            // If no connect-success arrives within 3 seconds, DelayHideLoading raises the prompt
            // again.
            Coroutine delayHideCoroutine = StartCoroutine(DelayHideLoading(3));
        }

        IEnumerator DelayHideLoading(float t)
        {
            yield return new WaitForSeconds(t);
            // Hides the loading panel. If the reconnect has not succeeded yet, it clears the flag
            // so OnCombatTimeOut is not blocked and shows the prompt again.
            UIManager.Instance.GetPanel<LoadingPanel>("", true).Hide();
            if (bReconnecting)
            {
                bReconnecting = false;
                OnCombatTimeOut(null);
            }
        }

        void _OnConnectCombatSuccess(object param)
        {
            if (UIManager.Instance.GetPanelWithType<LoadingPanel>() != null)
            {
                // Hides the loading panel only if one exists.
                UIManager.Instance.GetPanel<LoadingPanel>("", true).Hide();
            }
            // Clearing the flag here stops the pending DelayHideLoading from raising the prompt
            // again.
            bReconnecting = false;
            RemoteManager.Instance.BWaitCHeart = false;
            Debug.Log("_OnConnectCombatSuccess............");
            TSingleton<BanSelHeroSystem>.GetInstance().RequestRefresh();
            // If no ban time remains (FinalLastTime zero or below) after reconnecting, the
            // finished event is raised right away.
            if (TSingleton<BanSelHeroModel>.GetInstance().FinalLastTime <= 0)
            {
                TSingleton<UILogicManager>.GetInstance().RaiseUIEvent((int)UILogicEventDefine.EUILogicEvent.EE_BANHERO_FINISHED, null);
            }
        }
    }
}
