/*
 * Runs the game-hall menu panel: it binds the left menu buttons and the right task and recruit
 * buttons to game-state changes, keeps red-dot warnings and the country flag in step with
 * singleton notifications, and prompts a reconnect when the network drops. Awake takes the button
 * list and task score, then Start runs _Init, which finds child objects before registering
 * listeners, requesting data and handling any pending menu jump. Each listener added in _InitEvent
 * is removed again in _RemoveEvent from OnDestroy. Newcomer-teaching handlers move a menu button
 * under a teaching target and later put it back through fields on NewComerTeachPanel. The
 * bReconnecting flag is shared by the network handlers so that only one reconnect prompt is
 * pending at a time.
 */
namespace selneRo.Project.UIScript
{
    using System;
    using UnityEngine;
    using System.Collections;
    using System.Collections.Generic;
    using selneRo.Project.Assets.Scripts.GameStates;

    /// <summary>
    /// MenuPanel Logic Code
    /// </summary>
    public class MenuPanel : NGUIBasePanel
    {
        /// <summary>
        /// Length of menuHighlights. _OnGameStateChanged indexes that array with (int)MenuType
        /// values, so those values must stay below 5.
        /// </summary>
        private const int MenuNum = 5;
        /// <summary>
        /// Clip that OnEnterState plays backward and OnExitState plays forward.
        /// </summary>
        private const string ButtonsAnimName = "MenuBackAnimation";
        /// <summary>
        /// Compared with NewComerSystem.CurStep. OnExitState, clickStartButton and moveStartButton
        /// each take a different branch when the current step equals this value.
        /// </summary>
        private const int ClickStartButtonStep = 800;
        /// <summary>
        /// Static, so it is shared by every instance. SetMyCountryFlag sets it from the flag
        /// sprite's atlas whenever that sprite exists; until then it stays null.
        /// </summary>
        public static UIAtlas CountryAtlas = null;
        /// <summary>
        /// Comes from the XDataMenuPanel component in Awake and stays null if that component is
        /// absent. It is read by position (0 to 6) in _InitButtonEvent and by (int)MenuType in
        /// JumpState and the teaching handlers.
        /// </summary>
        private List<GameObject> objLeftButtons = null;

        /// <summary>
        /// Set in _InitComponent, which runs from Start. While it is null, OnEnterState and
        /// OnExitState skip the animation and the button-6 toggle.
        /// </summary>
        private Animation mMainAnim = null;
        /// <summary>
        /// Static, so the 0.3-second debounce in CheckCanClick is shared across every MenuPanel
        /// instance, not kept per panel.
        /// </summary>
        private static float _LastClickTime = 0;

        /// <summary>
        /// True from the moment a reconnect prompt is raised until DelayHideLoading or
        /// _OnConnectGameSuccess clears it. While it is true, OnGameTimeOut, OnConnectTimeOut and
        /// OnDisconnect raise nothing.
        /// </summary>
        private bool bReconnecting = false;
        #region 界面中的游戏对象
        /// <summary>
        /// Filled in _InitComponent from five fixed child paths under Panel/Left.
        /// </summary>
        private CommonHighLight[] menuHighlights = new CommonHighLight[MenuNum];
        // 国家ICON
        private UISprite countryFlagIcon = null;
        /// <summary>
        /// SetMyCountryFlag shows or hides this line together with the flag sprite.
        /// </summary>
        private Transform countryIconLine = null;
        //任务内容
        private GameObject objTaskButton;
        /// <summary>
        /// Recruit button. Its RedPoint child is stored in objResuitRed.
        /// </summary>
        private GameObject objResuitButton;
        private GameObject objTaskRed;
        private GameObject objResuitRed;
        /// <summary>
        /// Score threshold taken from everydayTaskMgr in Awake and read again when an
        /// ACHIEVEMENT_NEW config arrives. UpdateUserInfo compares charTaskScore against it.
        /// </summary>
        private int taskNeedScore;
        /// <summary>
        /// UpdateEveryTaskWarn ORs this flag with bCanGetEverydayTaskAward to decide whether the
        /// task red dot is shown.
        /// </summary>
        private bool bCanExchangeChip = false;
        private bool bCanGetEverydayTaskAward = false;
        #endregion

        #region override method
        /// <summary>
        /// Shows the menu buttons again. It syncs button 6 with the VideoColse flag, restarts the
        /// button clip in reverse, and sets MatchWaitButton.ISMatchPanelState to true. OnExitState
        /// undoes each of these steps.
        /// </summary>
        public void OnEnterState()
        {
            
            if (mMainAnim != null)
            {
                // Index 6 is the ob button set up in _InitButtonEvent. It is visible only while
                // UserData.VideoColse is false.
                objLeftButtons[6].SetActive(!cybeZo.TSingleton<Project.Assets.Scripts.DataManager.UserData>.GetInstance().VideoColse);
                // A running clip is stopped first so the reverse playback does not overlap it.
                if (mMainAnim.isPlaying)
                {
                    mMainAnim.Stop();
                }
                UIHelper.PlayAnimationBackward(mMainAnim, ButtonsAnimName);
            }
            // Set true here and false in OnExitState, so the value follows whether the menu state
            // is active.
            MatchWaitButton.ISMatchPanelState.Value = true;
        }

        /// <summary>
        /// Hides the menu buttons. It hides button 6, plays the button clip forward, and clears
        /// MatchWaitButton.ISMatchPanelState. During an unfinished teaching session at step
        /// ClickStartButtonStep, it also hides the teaching panel. OnClickInscription, OnClickStore
        /// and OnClickUserInfo call it before they change state.
        /// </summary>
        public void OnExitState()
        {
            if (mMainAnim != null)
            {
                objLeftButtons[6].SetActive(false);
                if (mMainAnim.isPlaying)
                {
                    mMainAnim.Stop();
                }
                UIHelper.PlayAnimationForward(mMainAnim, ButtonsAnimName);
            }
            // The teaching-panel check applies only while newcomer teaching is unfinished.
            if ( ! cybeZo.TSingleton<GameLogic.UILogic.GameHallLogic.NewComerSystem>.GetInstance().TeachIsEnd )
            {
//            正在进行新手教学
                if(cybeZo.TSingleton<GameLogic.UILogic.GameHallLogic.NewComerSystem>.GetInstance().CurStep == ClickStartButtonStep)
                {
                    NewComerTeachPanel panel = PlayerUIManager.UIManager.Instance.GetPanelWithType<NewComerTeachPanel>();
                    // GetPanelWithType can yield no panel, so hidePanel is called only when one is
                    // found.
                    if (panel != null)
                    {
                        panel.hidePanel();
                    }
                }
            }
            MatchWaitButton.ISMatchPanelState.Value = false;
        }

        /// <summary>
        /// Copies the enabled flag and the left-button list from a sibling XDataMenuPanel, reads
        /// the task score threshold, and then calls base.Awake.
        /// </summary>
        protected override void Awake()
        {
            XDataMenuPanel xData = GetComponent<XDataMenuPanel>();
            if (null != xData)
            {
                // The panel's enabled state follows the data component's enabled state.
                base.enabled = xData.enabled;
                objLeftButtons = xData.objLeftButtons;
            }
            taskNeedScore = cybeZo.TSingleton<GameLogic.Others.PackageSystem.PackageSystem>.GetInstance().everydayTaskMgr.NeedScoreGainAward;

            // base.Awake runs after the fields are set, so base logic sees the final enabled
            // state.
            base.Awake();
        }

        void Start()
        {
            // Setup waits until Start so that every component has finished Awake before _Init
            // looks things up and calls other singletons.
            _Init();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void _Init()
        {
            // Order matters. _InitComponent fills the fields that later steps use. Teaching
            // listeners are added before _InitEvent. Both red dots are hidden in _InitData only
            // after their listeners are registered. JumpState runs last because it may call
            // OnClickPlay, which needs the click handlers already bound.
            _InitComponent();
            addNewTeachEvent();
            _InitEvent();
            _InitButtonEvent();
            ShowVersion();
            // Panels are created here so they exist before _InitData starts requests.
            AcquireHeroPanel.OnCreate();
            AcquirePropPanel.OnCreate();
            _InitData();
            // Handles a menu jump queued earlier through UIJumpStateManager.
            JumpState();
        }

        /// <summary>
        /// Finds child objects by fixed path. A missing child leaves its field null, and the
        /// following null checks then skip binding a handler for it.
        /// </summary>
        private void _InitComponent()
        {
            // The Animation on this same GameObject drives the menu-button clip.
            this.mMainAnim = this.GetComponent<Animation>();
            // menu highlight
            menuHighlights[0] = _cachedTransform.Find("Panel/Left/Button_Play").GetComponent<CommonHighLight>();
            menuHighlights[1] = _cachedTransform.Find("Panel/Left/Button_Hero").GetComponent<CommonHighLight>();
            menuHighlights[2] = _cachedTransform.Find("Panel/Left/Button_Talent").GetComponent<CommonHighLight>();
            menuHighlights[3] = _cachedTransform.Find("Panel/Left/Button_News").GetComponent<CommonHighLight>();
            menuHighlights[4] = _cachedTransform.Find("Panel/Left/Button_Store").GetComponent<CommonHighLight>();
            // country continent
            Transform temptr = _cachedTransform.FindChild("Panel/Left/Bg/CountryIcon");
            // The Transform's Unity bool conversion fails when FindChild found nothing, so
            // countryFlagIcon stays null.
            if (temptr)
            {
                countryFlagIcon = temptr.GetComponent<UISprite>();
            }
            countryIconLine = _cachedTransform.FindChild("Panel/Left/Bg/Line");
            if (countryFlagIcon)
            {
                // A click on the flag opens the nationality picker through CountryFlagClick.
                UIEventListener.Get(countryFlagIcon.gameObject).onClick = CountryFlagClick;
            }
            // temptr is reused. The RedPoint lookup after this searches under the task button's
            // transform.
            temptr = _cachedTransform.FindChild("Panel/Right/Button_Task");
            if (temptr)
            {
                objTaskButton = temptr.gameObject;
            }
            if (objTaskButton)
            {
                UIEventListener.Get(objTaskButton).onClick = EverydayTaskClick;
            }
            // The task red dot is the RedPoint child of Button_Task. UpdateEveryTaskWarn toggles
            // it.
            temptr = temptr.FindChild("RedPoint");
            if (temptr)
            {
                objTaskRed = temptr.gameObject;
            }
            // The same pattern as the task button: bind the recruit button, then look up its
            // RedPoint child.
            temptr = _cachedTransform.FindChild("Panel/Right/Button_Recruit");
            if (temptr)
            {
                objResuitButton = temptr.gameObject;
            }
            if (objResuitButton)
            {
                UIEventListener.Get(objResuitButton).onClick = ResuitClick;
            }
            // The recruit red dot lives under Button_Recruit. UpdateRecruitState toggles it.
            temptr = temptr.FindChild("RedPoint");
            if (temptr)
            {
                objResuitRed = temptr.gameObject;
            }


        }
        /// <summary>
        /// 事件监听
        /// </summary>
        private void _InitEvent()
        {
            // Every subscription in this method has a matching removal in _RemoveEvent. A new one
            // needs its pair there too, or the singleton would keep calling into a destroyed
            // panel.
            cybeZo.TSingleton<GameLogic.UILogic.UILogicManager>.GetInstance().AddEventListener(GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.EVENT_GAMESTATE_CHANGED, _OnGameStateChanged);
            cybeZo.TSingleton<GameLogic.UILogic.UILogicManager>.GetInstance().AddEventListener(GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.EVENT_GAMESTATE_RECONNECT_TIMEOUT, OnGameTimeOut);
            cybeZo.TSingleton<GameLogic.UILogic.UILogicManager>.GetInstance().AddEventListener(GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.EVENT_CONNECT_SUCCESSED, _OnConnectGameSuccess);
            cybeZo.TSingleton<GameLogic.UILogic.UILogicManager>.GetInstance().AddEventListener(GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.EVENT_CONNECT_TIMEOUT, OnConnectTimeOut);
            cybeZo.TSingleton<GameLogic.UILogic.UILogicManager>.GetInstance().AddEventListener(GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.EVENT_DISCONNECT, OnDisconnect); 
            cybeZo.TSingleton<GameLogic.UILogic.UILogicManager>.GetInstance().AddEventListener(GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.EVENT_NOTIFY_SET_COUNTRY, _NotifyChangeCountryIDResult);
            // UserData raises this string-keyed event when character info changes. UpdateUserInfo
            // then recomputes bCanExchangeChip.
            cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.UserData>.GetInstance().AddEventListener("USER_DATA_UPDATECHARINFO", UpdateUserInfo);
            // ConfigManager.onReceive is a C# event, added with += here and removed with -= in
            // _RemoveEvent.
            cybeZo.TSingleton<GameLogic.Others.Config.ConfigManager>.GetInstance().onReceive += OnNotifyReceiveConfig;
            cybeZo.TSingleton<GameLogic.Others.RecruitTaskSystem.RecruitTaskSystem>.GetInstance().recruitTaskMgr.CanGetAwardTask.AddListener(UpdateRecruitState);
            cybeZo.TSingleton<GameLogic.Others.PackageSystem.PackageSystem>.GetInstance().everydayTaskMgr.onCanGetEverydayTaskAwardNotifier.AddListener(OnCanGetEverydayTaskAward);
            GameLogic.Others.Config.ServerConfigManager serverMgr = cybeZo.TSingleton<GameLogic.Others.Config.ServerConfigManager>.GetInstance();
            // onReceiveCallback is a plain delegate field, so OnReceiveConfig is added with
            // Delegate.Combine. Delegate.Remove in _RemoveEvent matches by target and method, so
            // the new wrapper built there still removes this entry.
            serverMgr.onReceiveCallback = (UnityEngine.Events.UnityAction<int>)Delegate.Combine(serverMgr.onReceiveCallback, new UnityEngine.Events.UnityAction<int>(OnReceiveConfig));
         }
        /// <summary>
        /// 本该写在 Init 中的部分代码，但是 Init 中很多事情都和UIPanelManager的调用有关，所以被延时了         
        /// </summary>
        private void _InitData()
        {
            // Both red dots start hidden. The requests below answer through listeners registered
            // in _InitEvent, and those listeners turn the dots back on.
            if ( objTaskRed )
            {
                objTaskRed.SetActive(false);
            }
            // Its reply reaches the task red dot through the everyday-task notifier that
            // OnCanGetEverydayTaskAward listens to.
            cybeZo.TSingleton<GameLogic.ConfigFile.ServerConfigFileManager>.GetInstance().everydayTaskConfigMgr.RequestTaskConfig();
            if ( objResuitRed )
            {
                objResuitRed.SetActive(false);
            }
            // Its reply reaches the recruit red dot through CanGetAwardTask, which
            // UpdateRecruitState listens to.
            cybeZo.TSingleton<GameLogic.Others.RecruitTaskSystem.RecruitTaskSystem>.GetInstance().recruitTaskMgr.RequestUpdateTaskState();
            // Shows the stored country at once, before any country-change notification arrives.
            SetMyCountryFlag(cybeZo.TSingleton<Project.Assets.Scripts.DataManager.UserData>.GetInstance().charCountry);
            // The reply is routed to OnReceiveConfig, which reacts only to REWARDS_POOL.
            cybeZo.TSingleton<selneRo.GameLogic.Others.Config.ServerConfigManager>.GetInstance().RequestConfig((int)global::PacketDefine.ConfigProperName.REWARDS_POOL, false);
            // The welcome popup appears only at the ClickStart teaching step, and only when
            // cybeZo.FS.IS_TEACHLOAD is false.
            if (!cybeZo.FS.IS_TEACHLOAD && cybeZo.TSingleton<GameLogic.UILogic.GameHallLogic.NewComerSystem>.GetInstance().CurStep == (int)GameLogic.UILogic.GameHallLogic.NewComerSystem.NewComerTeachStep.ClickStart)
            {
                cybeZo.TSingleton<GameLogic.BattleTeachSystem.BattleTeachSys>.GetInstance().ShowHero();
                string str1 = GameLogic.UILogic.UIStringHelper.GetUIStringInfo((int)text_id.WELCOME);
                string str2 = GameLogic.UILogic.UIStringHelper.GetUIStringInfo((int)text_id.OK);

                float time = 0.01f;
                // Shows the popup with the welcome and OK texts, a time of 0.01, and
                // WelcomeOkCallBack passed in as its callback.
                PlayerUIManager.UIManager.Instance.GetPanel<BattleTeachWelcomePanel>(Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["TeachPopupPanel"],true).Show(str1,str2,time,true,WelcomeOkCallBack);				
            }
            // Once teaching has ended, ShowHero runs here as well.
            if (cybeZo.TSingleton<GameLogic.UILogic.GameHallLogic.NewComerSystem>.GetInstance().TeachIsEnd)
            {
                cybeZo.TSingleton<GameLogic.BattleTeachSystem.BattleTeachSys>.GetInstance().ShowHero();
            }
        }

        /// <summary>
        /// Marks battle teaching as ended, picks a normal map with AI players, sets FIRST_VIEW as
        /// the loading target, and enters combat. Every field is set before ChangeState, so all are
        /// in place when the state switch happens.
        /// </summary>
        private void WelcomeOkCallBack()
        {
            cybeZo.TSingleton<GameLogic.BattleTeachSystem.BattleTeachSys>.GetInstance().CurBattleTeachState.Value = GameLogic.BattleTeachSystem.BattleTeachSys.BattleTeachType.BattleTeachEnd;

            cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager>.GetInstance().MapMode = Project.Assets.Scripts.DataManager.Combat.CombatMapMode.Normal;
            cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager>.GetInstance().PlayerNumberMode = Project.Assets.Scripts.DataManager.Combat.CombatPlayerNumberMode.AIBattle;
            Project.Assets.Scripts.GameStates.LoadingLevelConfig.to_view = selneRo.Project.Assets.Scripts.GameStates.GameState.FIRST_VIEW;
            cybeZo.TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.ENTER_COMBAT);
            
        }
        /// <summary>
        /// Drops the flag reference and unsubscribes from everything before the base teardown runs.
        /// </summary>
        protected override void OnDestroy()
        {
            countryFlagIcon = null;
            _RemoveEvent();
            base.OnDestroy();
        }
        /// <summary>
        /// Mirrors _InitEvent, one removal per subscription, and also removes the teaching
        /// listeners through removeNewTeachEvent.
        /// </summary>
        private void _RemoveEvent()
        {
            cybeZo.TSingleton<GameLogic.UILogic.UILogicManager>.GetInstance().RemoveEventListener(GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.EVENT_GAMESTATE_CHANGED, _OnGameStateChanged);
            cybeZo.TSingleton<GameLogic.UILogic.UILogicManager>.GetInstance().RemoveEventListener(GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.EVENT_GAMESTATE_RECONNECT_TIMEOUT, OnGameTimeOut);
            cybeZo.TSingleton<GameLogic.UILogic.UILogicManager>.GetInstance().RemoveEventListener(GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.EVENT_CONNECT_SUCCESSED, _OnConnectGameSuccess);
            cybeZo.TSingleton<GameLogic.UILogic.UILogicManager>.GetInstance().RemoveEventListener(GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.EVENT_CONNECT_TIMEOUT, OnConnectTimeOut);
            cybeZo.TSingleton<GameLogic.UILogic.UILogicManager>.GetInstance().RemoveEventListener(GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.EVENT_DISCONNECT, OnDisconnect); 
            cybeZo.TSingleton<GameLogic.UILogic.UILogicManager>.GetInstance().RemoveEventListener(GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.EVENT_NOTIFY_SET_COUNTRY, _NotifyChangeCountryIDResult);
            cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.UserData>.GetInstance().RemoveEventListener("USER_DATA_UPDATECHARINFO", UpdateUserInfo);
            cybeZo.TSingleton<GameLogic.Others.RecruitTaskSystem.RecruitTaskSystem>.GetInstance().recruitTaskMgr.CanGetAwardTask.RemoveListener(UpdateRecruitState);
            cybeZo.TSingleton<GameLogic.Others.Config.ConfigManager>.GetInstance().onReceive -= OnNotifyReceiveConfig;
            removeNewTeachEvent();
            cybeZo.TSingleton<GameLogic.Others.PackageSystem.PackageSystem>.GetInstance().everydayTaskMgr.onCanGetEverydayTaskAwardNotifier.RemoveListener(OnCanGetEverydayTaskAward);
            GameLogic.Others.Config.ServerConfigManager serverMgr = cybeZo.TSingleton<GameLogic.Others.Config.ServerConfigManager>.GetInstance();
            // Removes the entry added with Delegate.Combine in _InitEvent.
            serverMgr.onReceiveCallback = (UnityEngine.Events.UnityAction<int>)Delegate.Remove(serverMgr.onReceiveCallback, new UnityEngine.Events.UnityAction<int>(OnReceiveConfig));
        }

        /// <summary>
        /// Binds each left button by its position in objLeftButtons: 0 play, 1 inscription, 2
        /// talent, 3 honor, 4 store, 5 user info, 6 ob. Positions past 6 get no handler. A shorter
        /// list simply binds fewer buttons.
        /// </summary>
        private void _InitButtonEvent()
        {
            for (int nIndex = 0; nIndex < objLeftButtons.Count; nIndex++)
            {
                switch (nIndex)
                {
                    case 0:
                        UIEventListener.Get(objLeftButtons[nIndex]).onClick = OnClickPlay;
                        break;
                    case 1:
                        UIEventListener.Get(objLeftButtons[nIndex]).onClick = OnClickInscription;
                        break;
                    case 2:
                        UIEventListener.Get(objLeftButtons[nIndex]).onClick = OnClickTalent;
                        break;

                    case 3:
                        UIEventListener.Get(objLeftButtons[nIndex]).onClick = OnClickHonor;
                        break;
                    case 4:
                        UIEventListener.Get(objLeftButtons[nIndex]).onClick = OnClickStore;
                        break;
                    case 5:
                        // 玩家信息
                        UIEventListener.Get(objLeftButtons[nIndex]).onClick = OnClickUserInfo;
                        break;
                    case 6:
                        // ob
                        if (!cybeZo.TSingleton<Project.Assets.Scripts.DataManager.UserData>.GetInstance().VideoColse)
                        {
                            objLeftButtons[nIndex].SetActive(true);
                            UIEventListener.Get(objLeftButtons[nIndex]).onClick = OnClickOb;
                        }
                        else
                        {
                            objLeftButtons[nIndex].SetActive(false);
                        }
                        break;
                }

            }
        }

        /// <summary>
        /// Switches to UI_SUBSCRIBE unless a match is being sought. Unlike the other menu buttons,
        /// it does not go through CheckCanClick.
        /// </summary>
        private void OnClickOb(GameObject go)
        {
            if (cybeZo.TSingleton<Project.Assets.Scripts.DataManager.UserData>.GetInstance().IsMatchingGame)
            {
                return;
            }
            cybeZo.TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.UI_SUBSCRIBE);
        }

        // 跳转状态
        private void JumpState()
        {
            // Handles a one-shot jump request. When the target is MenuType.Mode, the Play click is
            // simulated. isJumpMenu is cleared either way, so the request is consumed even for
            // targets this method does not handle.
            if (cybeZo.TSingleton<UIJumpStateManager>.GetInstance().isJumpMenu)
            {
                if (cybeZo.TSingleton<UIJumpStateManager>.GetInstance().jumpMenuPanelState == MenuType.Mode)
                {
                    OnClickPlay(objLeftButtons[(int)MenuType.Mode]);
                }
                cybeZo.TSingleton<UIJumpStateManager>.GetInstance().isJumpMenu = false;
            }
        }
        #endregion

        #region 点击事件处理

        /// <summary>
        /// Blocks clicks during ENTER_COMBAT or WAIT_GAME and otherwise accepts one click per 0.3
        /// seconds. For example, a click at 10.00 is accepted and stored, a click at 10.20 fails
        /// the check and leaves the stamp unchanged, and a click at 10.31 is accepted.
        /// </summary>
        bool CheckCanClick()
        {
            if (cybeZo.TSingleton<GameStateManager>.GetInstance().CurrentState == GameState.ENTER_COMBAT || cybeZo.TSingleton<GameStateManager>.GetInstance().CurrentState == GameState.WAIT_GAME)
            {
                return false;
            }
            // The timestamp moves only on an accepted click. A handler that returns early after
            // this check still uses up the 0.3-second window.
            if (Time.time - _LastClickTime > 0.3f)
            {
                _LastClickTime = Time.time;
                return true;
            }
            return false;
        }

        private void OnClickPlay(GameObject go)
        {
            if ( !CheckCanClick() )
            {
                return;
            }
            // Play is ignored while a match search is running, even though the debounce has
            // already been used up.
            if (cybeZo.TSingleton<Project.Assets.Scripts.DataManager.UserData>.GetInstance().IsMatchingGame)
            {
                return;
            }
            cybeZo.TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.PLAY_GAME);
            // The button-teaching panel is shown when charBattleTimes is 0 or less, or 3 and up.
            // For example, values 1 and 2 skip it, while 0 and 3 show it.
            if (cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.UserData>.GetInstance().charBattleTimes > 2 || cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.UserData>.GetInstance().charBattleTimes <= 0)
            {
                //提示按钮教学
                cybeZo.TSingleton<ButtonTeachManager>.GetInstance().SetButtonTeachData();
                PlayerUIManager.UIManager.Instance.GetPanel<ButtonTeachPanel>(Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["ButtonTeachPanelPrefab"], true).Show();
            }
        }

		// 进入铭文
        private void OnClickInscription(GameObject go)
        {
            if (!CheckCanClick())
            {
                return;
            }
            // Hides the menu first, then resets the gem jump state and switches state. The gem
            // warning is cleared last.
            OnExitState();
            cybeZo.TSingleton<UIJumpStateManager>.GetInstance().ResetGemState();
            cybeZo.TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.UI_INSCRIPTION);
            CancelWarn(WarnPlaceType.MenuGem);
        }
        // 天赋
        private void OnClickTalent(GameObject go)
        {
            if (!CheckCanClick())
            {
                return;
            }
            // Reads the honor threshold for corps access, passing 300 as the second argument. For
            // example, with a threshold of 300, honor 299 shows the CORPS_ONLY_SENIOR message with
            // 300 filled in, and the state does not change.
            int needHonor = cybeZo.TSingleton<GameLogic.Others.CorpsSystem.CorpsSystem>.GetInstance().GetParam(GameLogic.Others.CorpsSystem.CorpsSystem.MinHonorToActiveCorps, 300);
            if (cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.UserData>.GetInstance().charHonorValue < needHonor)
            {
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(String.Format(GameLogic.UILogic.UIStringHelper.GetUIStringInfo((int)text_id.CORPS_ONLY_SENIOR), needHonor), MessageTipType.Default);
                return;
            }
            cybeZo.TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.UI_TALENT);
        }
        /// <summary>
        /// 检查是否可以进入战队
        /// </summary>
        public static bool CheckEnterCorps()
        {
            int needHonor = cybeZo.TSingleton<GameLogic.Others.CorpsSystem.CorpsSystem>.GetInstance().GetParam(GameLogic.Others.CorpsSystem.CorpsSystem.MinHonorToActiveCorps, 300);
            if (cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.UserData>.GetInstance().charHonorValue < needHonor)
            {
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(String.Format(GameLogic.UILogic.UIStringHelper.GetUIStringInfo((int)text_id.CORPS_ONLY_SENIOR), needHonor), MessageTipType.Default);
            }
            return cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.UserData>.GetInstance().charHonorValue >= needHonor;
        }
        /// <summary>
        /// 点击成就系统
        /// </summary>
        private void OnClickHonor(GameObject go)
        {
            if (!CheckCanClick())
            {
                return;
            }
            cybeZo.TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.UI_HONOR);
        }

        private void OnClickStore(GameObject go)
        {
            if (!CheckCanClick())
            {
                return;
            }
            OnExitState();
            // Picks the menu entry with menuType 0 and position 1. Its itemType becomes the
            // store's opening tab. If no entry matches, the store opens on StoreItemType.Store.
            var menuData = cybeZo.TSingleton<DataManager.UI.UIMenuDataManager>.GetInstance().GetMenuDataByFunc(data => data.menuType == 0 && data.position == 1);
            cybeZo.TSingleton<UIJumpStateManager>.GetInstance().storeInitPanel = menuData == null ? DataManager.UI.UIMenuData.StoreItemType.Store : (DataManager.UI.UIMenuData.StoreItemType)menuData.itemType;
			// Leaving the store goes back to UI_MENU.
			cybeZo.TSingleton<StorePanelJumpMgr>.GetInstance().QuitJumpState = GameState.UI_MENU;
            cybeZo.TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.UI_STORE);
            CancelWarn(WarnPlaceType.MenuStore);
        }

        private void OnClickUserInfo(GameObject go)
        {
            if (!CheckCanClick())
            {
                return;
            }
            // Staying in UI_USERINFO is a no-op, but the debounce window has already been used.
            if (cybeZo.TSingleton<GameStateManager>.GetInstance().CurrentState == GameState.UI_USERINFO)
            {
				return;
            }

            OnExitState();
			cybeZo.TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.UI_USERINFO);
        }

        private void OnClickMsgInvite(GameObject go)
        {
            UnityEngine.Debug.Log("_OnClickMsgInvite");

            if (!CheckCanClick())
            {
                return;
            }
            MsgInvitePanel panel = PlayerUIManager.UIManager.Instance.GetPanelWithType<MsgInvitePanel>();
            // Changes to MSG_INVITE only when the invite panel is missing or inactive, so an open
            // panel is not entered again.
            if (panel == null || !panel.IsActive)
            {
                cybeZo.TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.MSG_INVITE);
            }
        }

        //选择国家ICON
        private void CountryFlagClick(GameObject go)
        {
            // Tells the nationality panel it was opened from the menu. The menu then hides itself
            // while the picker is shown.
            SelectNationalityPanel.countryState = LoginCountryState.MenuPanel;
            PlayerUIManager.UIManager.Instance.GetPanel<SelectNationalityPanel>(Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["SelectCountryPanel"], true).Show();
            this.Hide();
        }

        private void EverydayTaskClick(GameObject go)
        {
            // Task and recruit clicks skip CheckCanClick, so the combat-state check and the
            // debounce do not apply to them.
            cybeZo.TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.UI_EVERYDAY_TASK);
        }

        private void ResuitClick(GameObject go)
        {
            cybeZo.TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.UI_RESUIT);
        }



        /// <summary>
        /// 隐藏按钮遮罩
        /// </summary>
        public void HideMask()
        {
            // Hides the MaskBg child of this panel.
            this.transform.FindChild("MaskBg").gameObject.SetActive(false);
        }


        #endregion 点击事件处理


        /// <summary>
        /// Highlights the menu button that matches the state being entered. Any other state clears
        /// every MenuPanel highlight. The country flag is refreshed on each change, and a payload
        /// that is not a GameStateChangeParam is ignored.
        /// </summary>
        private void _OnGameStateChanged(object param)
        {
            Project.Assets.Scripts.GameStates.GameStateChangeParam psp = param as Project.Assets.Scripts.GameStates.GameStateChangeParam;
            if (psp == null)
            {
                return;
            }
            switch (psp.nextStateType)
            {
                case Project.Assets.Scripts.GameStates.GameState.PLAY_GAME:
                    menuHighlights[(int)MenuType.Mode].IsSelected = true;
                    break;
                case Project.Assets.Scripts.GameStates.GameState.UI_INSCRIPTION:
                    menuHighlights[(int)MenuType.Inscription].IsSelected = true;
                    break;
                case GameState.UI_TALENT:
                    menuHighlights[(int)MenuType.Talent].IsSelected = true;

                    break;
                case Project.Assets.Scripts.GameStates.GameState.UI_HONOR:
                    menuHighlights[(int)MenuType.Honor].IsSelected = true;
                    break;
                case Project.Assets.Scripts.GameStates.GameState.UI_STORE:
                    menuHighlights[(int)MenuType.Store].IsSelected = true;
                    break;
                default:
                    UIItemHighLight.ClearSelectedStateByType(UIHighLightType.MenuPanel);
                    break;
            }
            SetMyCountryFlag(cybeZo.TSingleton<Project.Assets.Scripts.DataManager.UserData>.GetInstance().charCountry);
        }

        private void UpdateUserInfo(object sender, System.EventArgs param)
        {
            // For example, with taskNeedScore 100, a charTaskScore of 100 sets the flag and 99
            // clears it.
            bCanExchangeChip = cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.UserData>.GetInstance().charTaskScore >= taskNeedScore;
            UpdateEveryTaskWarn();
        }

        void OnCanGetEverydayTaskAward(bool cur, bool last)
        {
            // Only the current value matters. The previous value in last is not used.
            bCanGetEverydayTaskAward = cur;
            UpdateEveryTaskWarn();
        }

        void UpdateEveryTaskWarn()
        {
            // The red dot shows if either reason holds. For example, no chip exchange plus an
            // available award still shows it.
            bool bWarn = bCanExchangeChip || bCanGetEverydayTaskAward;
            UITools.SetActive(objTaskRed, bWarn);
        }

        void OnNotifyReceiveConfig(GameLogic.Others.Config.ConfigDefine.ConfigType type)
        {
            // Only an ACHIEVEMENT_NEW config can change the threshold, so the threshold is read
            // again and the flag recomputed. UpdateUserInfo ignores its arguments, so passing
            // nulls is fine.
            if (type == GameLogic.Others.Config.ConfigDefine.ConfigType.ACHIEVEMENT_NEW)
            {
                taskNeedScore = cybeZo.TSingleton<GameLogic.Others.PackageSystem.PackageSystem>.GetInstance().everydayTaskMgr.NeedScoreGainAward;
                UpdateUserInfo(null, null);
            }
        }

        void UpdateRecruitState(bool cur, bool last)
        {
            // The recruit red dot follows the manager's current value directly.
            if (objResuitRed)
            {
                objResuitRed.SetActive(cur);
            }
        }

        void OnReceiveConfig(int type)
        {
            // Rebuilds the special inscription list only when the config that arrived is
            // REWARDS_POOL, which _InitData requested.
            if ((int)global::PacketDefine.ConfigProperName.REWARDS_POOL == type)
            {
                GameLogic.Helper.SpecialMatchHelper.InitSpcialInscriptionList();
            }
        }
        /// <summary>
        /// Redraws the flag from UserData and adds one to the local country-change count each time
        /// a change is notified.
        /// </summary>
        void _NotifyChangeCountryIDResult(object param)
        {
            SetMyCountryFlag(cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.UserData>.GetInstance().charCountry);  // 显示新的国家ICON
            cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.UserData>.GetInstance().countryChangeTimes += 1;
        }
		/// <summary>
		/// Forwards to OnGameTimeOut only when no prompt is pending and the remote manager wants a
		/// reconnect. OnGameTimeOut then also checks the login state.
		/// </summary>
		private void OnConnectTimeOut(object param)
		{
            if (!bReconnecting && cybeZo.TSingleton<Project.Assets.Scripts.RemoteScript.RemoteManager>.GetInstance().BNeedReconnect)
            {
                OnGameTimeOut(null);
            }
		}
        private void OnDisconnect(object param)
        {
            // Uses the same gate as OnConnectTimeOut, so a disconnect and a timeout arriving
            // together still produce a single prompt.
            if (!bReconnecting && cybeZo.TSingleton<Project.Assets.Scripts.RemoteScript.RemoteManager>.GetInstance().BNeedReconnect )
            {
                OnGameTimeOut(null);
            }
        }
        private void OnGameTimeOut(object param)
        {
            // bReconnecting is set before the confirm event is raised, so any further timeout or
            // disconnect is dropped until the flag is cleared.
            if (!bReconnecting && cybeZo.TSingleton<Project.Assets.Scripts.DataManager.UserData>.GetInstance().UserLoginState && cybeZo.TSingleton<Project.Assets.Scripts.RemoteScript.RemoteManager>.GetInstance().BNeedReconnect)
            {
                Debug.Log("OnGameTimeOut.....");
                bReconnecting = true;
                global::selneRo.GameLogic.UILogic.MessageCallBackParam pt = new global::selneRo.GameLogic.UILogic.MessageCallBackParam();
                pt.message = UIHelper.getString((int)(global::text_id.NET_ERROR_TIPS));
                pt.callback = OkCallBack;
                cybeZo.TSingleton<GameLogic.UILogic.UILogicManager>.GetInstance().RaiseUIEvent(GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.EVENT_MESSAGE_CONFIRM, pt);
            }
        }
        /// <summary>
        /// Called when the prompt is confirmed. If a socket exists it disposes the remote manager,
        /// otherwise it calls ReConnectGameServer. It then shows the loading panel and schedules
        /// DelayHideLoading after 3 seconds.
        /// </summary>
        private void OkCallBack()
        {
            // 尝试重连后等待服务器协议返回
            if (cybeZo.TSingleton<Project.Assets.Scripts.RemoteScript.RemoteManager>.GetInstance().gameSocket != null)
            {
                cybeZo.TSingleton<Project.Assets.Scripts.RemoteScript.RemoteManager>.GetInstance().Dispose();
            }
            else
            {
                cybeZo.TSingleton<Project.Assets.Scripts.RemoteScript.RemoteManager>.GetInstance().ReConnectGameServer();
            }
            PlayerUIManager.UIManager.Instance.GetPanel<LoadingPanel>(Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["LoadingPanel"], true).Show();
            StartCoroutine(DelayHideLoading(3f));
        }
        /// <summary>
        /// After t seconds, hides the loading panel, clears bReconnecting and runs OnGameTimeOut
        /// again. If a reconnect is still needed and the user is logged in, the prompt returns, so
        /// the loop repeats every confirm plus 3 seconds until _OnConnectGameSuccess.
        /// </summary>
        IEnumerator DelayHideLoading(float t)
        {
            yield return new WaitForSeconds(t);
            PlayerUIManager.UIManager.Instance.GetPanel<LoadingPanel>(string.Empty, true).Hide();
            bReconnecting = false;
            OnGameTimeOut(null);
        }
        /// <summary>
        /// Ends the reconnect loop. The loading panel is hidden when it exists and the user is
        /// logged in. StopAllCoroutines cancels a pending DelayHideLoading, and also any
        /// DelayShowCountry still waiting. The flags are then reset.
        /// </summary>
        private void _OnConnectGameSuccess(object param)
        {
            if (cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.UserData>.GetInstance().UserLoginState && PlayerUIManager.UIManager.Instance.GetPanelWithType<LoadingPanel>() != null)
            {
                PlayerUIManager.UIManager.Instance.GetPanel<LoadingPanel>(string.Empty, true).Hide();
            }
            StopAllCoroutines();
            bReconnecting = false;
            cybeZo.TSingleton<Project.Assets.Scripts.RemoteScript.RemoteManager>.GetInstance().BWaitHeart = false;
            cybeZo.TSingleton<Project.Assets.Scripts.RemoteScript.RemoteManager>.GetInstance().BNeedReconnect = false;
        }

        // 取消强提示
        public void CancelWarn(WarnPlaceType type)
        {
            // Maps a warning place to its GainWarnManager cancel call. Any other value does
            // nothing.
            switch (type)
            {
                case WarnPlaceType.MenuGem:
                    cybeZo.TSingleton<GameLogic.Others.GainWarnManager>.GetInstance().CancelGemWarn();
                    break;
                case WarnPlaceType.MenuTalent:
                    cybeZo.TSingleton<GameLogic.Others.GainWarnManager>.GetInstance().CancelTalentWarn();
                    break;
                case WarnPlaceType.MenuStore:
                    cybeZo.TSingleton<GameLogic.Others.GainWarnManager>.GetInstance().CancelStoreWarn();
                    break;
                default:
                    break;
            }
        }

        #region Country Continent
        /// <summary>
        /// 显示按钮上的版本号
        /// </summary>
        void ShowVersion()
        {
            // Looks up the label named Version and, when found, writes the device version into it.
            UILabel versionLabel = GetComponent<UILabel>("Version");
            if (versionLabel)
            {
                versionLabel.text = Device.getVersion();
            }
        }

        // 设置自己的国家ICON
        private void SetMyCountryFlag(int CountryID)
        {
            // The atlas is stored in the static field only when the sprite exists.
            // CountryFlag.SetCountryFlag is called even when it does not.
            if (countryFlagIcon)
            {
                CountryAtlas = countryFlagIcon.atlas;
            }
            CountryFlag.SetCountryFlag(countryFlagIcon, CountryID);
            // Reads activeSelf after SetCountryFlag, so the line is hidden whenever that call
            // leaves the flag hidden.
            if ( countryFlagIcon && countryIconLine )
            {
                countryIconLine.gameObject.SetActive(countryFlagIcon.gameObject.activeSelf);
            }
		}

        public void SetShowCountryBoxCollider()
        {
            // Makes the flag unclickable at once and enables its collider again after 1.5 seconds.
            StartCoroutine(DelayShowCountry(1.5f, true));
        }
        IEnumerator DelayShowCountry(float time, bool bState)
        {
            // Ends at once when the flag sprite or its BoxCollider is missing.
            if (countryFlagIcon == null || countryFlagIcon.GetComponent<BoxCollider>() == null)
            {
                yield break;
            }

            // The collider is off during the wait, then set to bState.
            countryFlagIcon.GetComponent<BoxCollider>().enabled = false;
            yield return new WaitForSeconds(time);
            countryFlagIcon.GetComponent<BoxCollider>().enabled = bState;
        }
        #endregion
        #region 教学部分

        //将事件移除掉
        void removeNewTeachEvent()
        {
            // Removes the six teaching listeners that addNewTeachEvent adds, under the same
            // TeachIsEnd guard.
            if (!cybeZo.TSingleton<GameLogic.UILogic.GameHallLogic.NewComerSystem>.GetInstance().TeachIsEnd)
            {
                cybeZo.TSingleton<GameLogic.UILogic.GameHallLogic.NewComerSystem>.GetInstance().RemoveEventListener(GameLogic.UILogic.GameHallLogic.NewComerSystem.NewComerTeachEventType.MenuInitFinsh, moveStartButton);
                cybeZo.TSingleton<GameLogic.UILogic.GameHallLogic.NewComerSystem>.GetInstance().RemoveEventListener(GameLogic.UILogic.GameHallLogic.NewComerSystem.NewComerTeachEventType.ClickStartButton, clickStartButton);
			
                cybeZo.TSingleton<GameLogic.UILogic.GameHallLogic.NewComerSystem>.GetInstance().RemoveEventListener(GameLogic.UILogic.GameHallLogic.NewComerSystem.NewComerTeachEventType.MenuMovePlayerInfoButton, movePlayerInfoButton);
                cybeZo.TSingleton<GameLogic.UILogic.GameHallLogic.NewComerSystem>.GetInstance().RemoveEventListener(GameLogic.UILogic.GameHallLogic.NewComerSystem.NewComerTeachEventType.MenuClickPlayerInfoButton, clickPlayerInfoButton);
                cybeZo.TSingleton<GameLogic.UILogic.GameHallLogic.NewComerSystem>.GetInstance().RemoveEventListener(GameLogic.UILogic.GameHallLogic.NewComerSystem.NewComerTeachEventType.MenuGetTalentButton, getTalentButton);
                cybeZo.TSingleton<GameLogic.UILogic.GameHallLogic.NewComerSystem>.GetInstance().RemoveEventListener(GameLogic.UILogic.GameHallLogic.NewComerSystem.NewComerTeachEventType.MenuClickTalentButton, clickTalentButton);
            }
        }

        void addNewTeachEvent()
        {
            // Listeners are added only while teaching is unfinished. _Init calls this before
            // _InitEvent.
            if (!cybeZo.TSingleton<GameLogic.UILogic.GameHallLogic.NewComerSystem>.GetInstance().TeachIsEnd)
            {
                cybeZo.TSingleton<GameLogic.UILogic.GameHallLogic.NewComerSystem>.GetInstance().AddEventListener(GameLogic.UILogic.GameHallLogic.NewComerSystem.NewComerTeachEventType.MenuInitFinsh, moveStartButton);
                cybeZo.TSingleton<GameLogic.UILogic.GameHallLogic.NewComerSystem>.GetInstance().AddEventListener(GameLogic.UILogic.GameHallLogic.NewComerSystem.NewComerTeachEventType.ClickStartButton, clickStartButton);
                cybeZo.TSingleton<GameLogic.UILogic.GameHallLogic.NewComerSystem>.GetInstance().AddEventListener(GameLogic.UILogic.GameHallLogic.NewComerSystem.NewComerTeachEventType.MenuMovePlayerInfoButton, movePlayerInfoButton);
                cybeZo.TSingleton<GameLogic.UILogic.GameHallLogic.NewComerSystem>.GetInstance().AddEventListener(GameLogic.UILogic.GameHallLogic.NewComerSystem.NewComerTeachEventType.MenuClickPlayerInfoButton, clickPlayerInfoButton);
                cybeZo.TSingleton<GameLogic.UILogic.GameHallLogic.NewComerSystem>.GetInstance().AddEventListener(GameLogic.UILogic.GameHallLogic.NewComerSystem.NewComerTeachEventType.MenuGetTalentButton, getTalentButton);
                cybeZo.TSingleton<GameLogic.UILogic.GameHallLogic.NewComerSystem>.GetInstance().AddEventListener(GameLogic.UILogic.GameHallLogic.NewComerSystem.NewComerTeachEventType.MenuClickTalentButton, clickTalentButton);
            }
        }

		private void clickTalentButton(object obj)
		{
		    // Puts the button that getTalentButton moved back under its saved parent, cycles it
		    // inactive then active, clears the panel's target fields, opens the inscription screen
		    // and marks the teaching step finished.
		    NewComerTeachPanel panel = PlayerUIManager.UIManager.Instance.GetPanelWithType<NewComerTeachPanel>();
			
			((GameObject)obj).transform.parent = panel.TargetButtonSourceParent;
			
			((GameObject)obj).SetActive(false);
			((GameObject)obj).SetActive(true);


			// The fields are cleared only after the button has been reparented, because the saved
			// parent is read from TargetButtonSourceParent.
			panel.TargetButton = null;
			panel.TargetButtonSourceParent = null;
			// Goes through the normal inscription handler, so CheckCanClick can still block it.
			OnClickInscription((GameObject)obj);
            cybeZo.TSingleton<GameLogic.UILogic.GameHallLogic.NewComerSystem>.GetInstance().CurStepIsFinsh = true;
		}
		
		private void getTalentButton(object obj)
		{
		    // Saves the inscription button's parent in the teaching panel, moves the button under
		    // obj, and makes it the panel's target. clickTalentButton undoes this.
		    NewComerTeachPanel panel = PlayerUIManager.UIManager.Instance.GetPanelWithType<NewComerTeachPanel>();
			
			panel.TargetButtonSourceParent = objLeftButtons[(int)MenuType.Inscription].transform.parent;
			objLeftButtons[(int)MenuType.Inscription].transform.parent = ((GameObject)obj).transform;

			panel.TargetButton = objLeftButtons[(int)MenuType.Inscription];
		}
		
		private void clickStartButton(object obj)
		{
            // Outside step ClickStartButtonStep, restores the button that moveStartButton moved.
            // At that step the button was never moved, so only its onClick is pointed back at
            // OnClickPlay. Either way it then runs OnClickPlay and marks the step finished.
            NewComerTeachPanel panel = PlayerUIManager.UIManager.Instance.GetPanelWithType<NewComerTeachPanel>();
            if (cybeZo.TSingleton<GameLogic.UILogic.GameHallLogic.NewComerSystem>.GetInstance().CurStep != ClickStartButtonStep)
            {
                ((GameObject)obj).transform.parent = panel.TargetButtonSourceParent;
                ((GameObject)obj).SetActive(false);
                ((GameObject)obj).SetActive(true);
            }
            else
            {
                UIEventListener.Get(objLeftButtons[(int)MenuType.Mode]).onClick = OnClickPlay;
            }


			panel.TargetButton = null;
			panel.TargetButtonSourceParent = null;
			// OnClickPlay still applies the debounce and the match-search check.
			OnClickPlay((GameObject)obj);
            cybeZo.TSingleton<GameLogic.UILogic.GameHallLogic.NewComerSystem>.GetInstance().CurStepIsFinsh = true;
		}
		
		private void moveStartButton(object obj)
		{
            // Outside step ClickStartButtonStep, saves the play button's parent and moves the
            // button under obj. At that step the button stays in place and its onClick is
            // redirected to clickStartButton.
            NewComerTeachPanel panel = PlayerUIManager.UIManager.Instance.GetPanelWithType<NewComerTeachPanel>();
		
            if (cybeZo.TSingleton<GameLogic.UILogic.GameHallLogic.NewComerSystem>.GetInstance().CurStep != ClickStartButtonStep)
            {
                panel.TargetButtonSourceParent = objLeftButtons[(int)MenuType.Mode].transform.parent;
                objLeftButtons[(int)MenuType.Mode].transform.parent = ((GameObject)obj).transform;
            }
            else
            {
                // The arrow hint shows only while the MatchWaitButton under Panel/Left/Button_Wait
                // is not showing. The onClick redirect happens in both cases.
                if (!this.transform.Find("Panel/Left/Button_Wait").GetComponent<MatchWaitButton>().IsShowing)
                {
                    objLeftButtons[(int)MenuType.Mode].transform.Find("Arrow").gameObject.SetActive(true);
                    UIEventListener.Get(objLeftButtons[(int)MenuType.Mode]).onClick = clickStartButton;
                    
                }
                else
                {
                    objLeftButtons[(int)MenuType.Mode].transform.Find("Arrow").gameObject.SetActive(false);
                    UIEventListener.Get(objLeftButtons[(int)MenuType.Mode]).onClick = clickStartButton;
                    
                }
            }
			// The play button becomes the target in both branches.
			panel.TargetButton = objLeftButtons[(int)MenuType.Mode];
		}
		
		private void movePlayerInfoButton(object obj)
		{
            // Saves the user-info button's parent in the teaching panel, moves the button under
            // obj, and sets it as the target. clickPlayerInfoButton restores it.
            NewComerTeachPanel panel = PlayerUIManager.UIManager.Instance.GetPanelWithType<NewComerTeachPanel>();
			
			panel.TargetButtonSourceParent = objLeftButtons[(int)MenuType.Userinfo].transform.parent;
			objLeftButtons[(int)MenuType.Userinfo].transform.parent = ((GameObject)obj).transform;
			panel.TargetButton = objLeftButtons[(int)MenuType.Userinfo];
		}
		
		private void clickPlayerInfoButton(object obj)
		{
            // Puts the user-info button back under its saved parent, cycles it inactive then
            // active, clears the panel fields, opens the user-info screen and marks the step
            // finished.
            NewComerTeachPanel panel = PlayerUIManager.UIManager.Instance.GetPanelWithType<NewComerTeachPanel>();
			
			((GameObject)obj).transform.parent = panel.TargetButtonSourceParent;
			
			((GameObject)obj).SetActive(false);
			((GameObject)obj).SetActive(true);


			panel.TargetButton = null;
			panel.TargetButtonSourceParent = null;
			// OnClickUserInfo applies its own checks: the debounce and a return when UI_USERINFO
			// is already current.
			OnClickUserInfo((GameObject)obj);
            cybeZo.TSingleton<GameLogic.UILogic.GameHallLogic.NewComerSystem>.GetInstance().CurStepIsFinsh = true;
		}
		#endregion
	}
}
