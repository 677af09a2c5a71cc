/*
 * Runs the client login as a ladder of steps held in the static curLoginProcess. WaitSequence maps
 * each step to a wait coroutine, runs it to the end and then asks GetNextProcess for the next
 * step; most steps poll a result field in UserData.LoginData until it leaves LPR_INPROCESS, show a
 * panel and wait for it to close. When FS.IS_TEACHLOAD is set, GetNextProcess moves the dynamic
 * update after the newcomer step. The step value and the background reference are static, so a
 * controller started while the user is already logged in resumes from the stored step. Reaching
 * LP_LASTFINISHED switches to the lobby and raises LoginFinished through OnLoginFinished.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;

using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.DataManager;
using cybeZo;
using cybeZo.UniluaManager;
using selneRo;
using selneRo.GameLogic.UILogic.GameHallLogic;
using selneRo.GameLogic.GameHallLogic;
using selneRo.GameLogic.GameStrategy;
using selneRo.GameLogic.Others;
using selneRo.Project.Assets.Scripts.LevelScript;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using Assets.GameScripts.Others;
using selneRo.GameLogic.BattleTeachSystem;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.RemoteScript;
using selneRo.Project.Assets.Scripts.Prop;
using selneRo.Project.Assets.Scripts.OB;
using galvaTra.Audio;
using galvaTra.FX;
using evvaRa.FX;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// Start finds the backgrounds by the names "LoginBg" and "bg_black". When the scene has no
    /// such objects, the background calls in this class do nothing.
    /// </summary>
    public class LoginProcessController : MonoBehaviour
    {
        /// <summary>
        /// Static, so its value outlives this component. It is the resume point for the next
        /// controller, and OnDisconnect and OnTimeOut read it to decide whether to show a prompt.
        /// </summary>
        private static LoginProcess curLoginProcess = new LoginProcess();
        /// <summary>
        /// Static so the static SetBackground and OnLoginFinished can reach it. Every Start assigns
        /// it again with GameObject.Find, which gives null when no "LoginBg" object exists.
        /// </summary>
        private static GameObject m_Bg = null;
        private static GameObject m_Bgblack = null;
		/// <summary>
		/// Read once, when the class's static fields initialise. Because they are readonly, later
		/// resolution changes don't alter these two values.
		/// </summary>
		public static readonly int PrimitiveScreenWidth = Screen.width;
		public static readonly int PrimitiveScreenHeight = Screen.height;

        private bool m_isSetScreenResolution;
        private bool isNewPlayer = true;

        void Start()
        {
            CAssetBundleInfo.LogLoadRest();
            m_Bg = GameObject.Find("LoginBg");
            m_Bgblack = GameObject.Find("bg_black");
            // On the logged-in path no listeners are added, so no disconnect or timeout prompt can
            // appear, and the ladder resumes after the stored step. OnDestroy removes the three
            // listeners either way.
            if (!TSingleton<UserData>.GetInstance().UserLoginState)
            {
                TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EUILogicEvent_UpdateFireBaseToken, _OnNotifyPublicLoginSuc);
                TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EUILogicEvent_LoginServerDisConnect, OnDisconnect);
                TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EUILogicEvent_LoginServerConnectTimeOut, OnTimeOut);
                // Only channel 1001 waits for the publisher login; on every other channel
                // WaitAlveNixLogin returns at once because this flag stays false.
                if (ThirdPtfMgr.Instance.GetChannelType() == 1001)
                {
                    _needShowLogin_LY = true;
                }
                this.BeginLoginProcessFromStart();
            }
            else
            {
                this.ContinueLoginProcess();
            }
            // This runs after the ladder has started. StartCoroutine executes WaitSequence and its
            // first step up to their first yield, so the first step's opening work, such as the
            // warning panel, is already requested by now.
            this.InitStaticParam();
        }

        void OnDestroy()
        {
            // Stopping WaitSequence here freezes the ladder. Because curLoginProcess is static,
            // the next controller's ContinueLoginProcess picks up after the step that was
            // interrupted.
            this.StopAllCoroutines();

            TSingleton<UILogicManager>.GetInstance()
                .RemoveEventListener(UILogicEventDefine.EUILogicEvent.EUILogicEvent_UpdateFireBaseToken, _OnNotifyPublicLoginSuc);
            TSingleton<UILogicManager>.GetInstance()
                .RemoveEventListener(UILogicEventDefine.EUILogicEvent.EUILogicEvent_LoginServerDisConnect, OnDisconnect);
            TSingleton<UILogicManager>.GetInstance()
                .RemoveEventListener(UILogicEventDefine.EUILogicEvent.EUILogicEvent_LoginServerConnectTimeOut, OnTimeOut);
        }

        private void BeginLoginProcessFromStart()
        {
            // default(LoginProcess) is the enum's zero value. ContinueLoginProcess advances it
            // before anything runs, so the first step run is whatever GetNextProcess returns for
            // zero.
            curLoginProcess = default(LoginProcess);
            this.ContinueLoginProcess();
        }
        private void ContinueLoginProcess()//继续LoginProcess
        {
            // On the resume path the stored step counts as done and only its successor runs. Once
            // the stored value is LP_LASTFINISHED, the else branch finishes at once without
            // running any step or changing the game state.
            curLoginProcess = GetNextProcess(curLoginProcess);

            if (curLoginProcess != LoginProcess.LP_LASTFINISHED)
            {
                // Started by name. Unity resolves string coroutines at run time, and so does each
                // step name chosen in WaitSequence, so renaming any of these methods silently
                // breaks the ladder instead of failing to compile.
                StartCoroutine("WaitSequence");
            }
            else
            {
                OnLoginFinished();
            }

            //如果登录 不是第一步，则播放背景音乐
            if (curLoginProcess != LoginProcess.LP_STARTLOGO)
                TSingleton<galvaTra.Audio.AudioController>.GetInstance().PlayBackSound(1001);
        }

        private IEnumerator WaitSequence()
        {
            // The steps never change curLoginProcess themselves. Only the advance at the bottom of
            // this loop moves it, and it runs after each nested coroutine has fully finished.
            while (curLoginProcess != LoginProcess.LP_LASTFINISHED)
            {
                string func = string.Empty;

                Debug.Log("curLoginProcess:" + curLoginProcess.ToString());
                switch (curLoginProcess)
                {
                    case LoginProcess.LP_STARTLOGO:
                        func = "WaitStartLogo";
                        break;
                    case LoginProcess.LP_ALVENIXSDK:
                        func = "WaitAlveNixLogin";
                        break;
                    case LoginProcess.LP_SERVERLIST:
                        func = "WaitServerList";
                        break;
                    case LoginProcess.LP_SERVERSELECT:
                        func = "WaitSelectServer";
                        break;
                    case LoginProcess.LP_GAMEUPDATE:
                        func = "WaitUpdate";
                        break;
                    case LoginProcess.LP_DYNAMICUPDATE:
                        func = "WaitDynamicUpdate";
                        break;
                    case LoginProcess.LP_GAMEACTIVE:
                        func = "WaitGameActive";
                        break;
                    case LoginProcess.LP_CREATEMASTER:
                        func = "WaitCreateMaster";
                        break;
                    case LoginProcess.LP_CREATENEWCOMER:
                        func = "WaitTeachPanel";
                        break;
                    case LoginProcess.LP_LOGINNOTICE:
                        func = "WaitLoginNotice";
                        break;
                    // A step value with no case gets no wait method. It is passed over in the same
                    // frame and the loop advances to the next one.
                    default:
                        func = string.Empty;
                        break;
                }

                if (func != string.Empty)
                {
                    // Yielding a nested StartCoroutine suspends the loop until that step has
                    // returned, including any coroutines it yields on in turn, such as doHotUpdate
                    // or SynInitData.
                    yield return StartCoroutine(func);
                }

                curLoginProcess = GetNextProcess(curLoginProcess);
            }

            SetBackground(false);
            // The steps done, the player enters the hall (the dynamic update left the login in the loading state).
            TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.LOBBY);
            OnLoginFinished();
        }

        /// <summary>
        /// Hides the black cover at once, even on the logged-in path, before the early return
        /// below.
        /// </summary>
        private IEnumerator WaitStartLogo()
        {
            if (m_Bgblack)
            {
                m_Bgblack.SetActive(false);
            }

            // When already logged in, the method returns before the warning panel and
            // _SystemSetting. User settings and the client version are therefore read only on a
            // fresh login.
            if (TSingleton<UserData>.GetInstance().UserLoginState)
            {
                yield break;
            }

            PlayerUIManager.UIManager.Instance.GetPanel<WarningPanel>(UIPrefabManager.UIDefine["WarningPanelPrefab"], true)
                    .Show();
            // Waits one frame after requesting the warning panel before starting music and reading
            // settings.
            yield return 0;
            //开始播放背景音乐
            TSingleton<galvaTra.Audio.AudioController>.GetInstance().PlayBackSound(1001);

            _SystemSetting();
        }
        /// <summary>
        /// Confirm callback of the update prompt. It opens ServerInfoManager.UpdateUrl in the
        /// platform's URL handler and then quits, so confirming ends the session whatever the
        /// update type.
        /// </summary>
        private void OpenUrlUpdate()
        {
            Application.OpenURL(TSingleton<ServerInfoManager>.GetInstance().UpdateUrl);
            Application.Quit();
        }
        private void CancelUpdate()
        {
            // Only a forced update quits from Cancel; an optional one lets the login go on.
            if (TSingleton<ServerInfoManager>.GetInstance().UpdateType == UPDATE_TYPE.UPDATE_TYPE_FORCE)
            {
                Debug.Log("GameQuit");
                Application.Quit();
            }
        }

        /// <summary>
        /// ServerListRet is set outside this class. The loop checks it once per frame. On any
        /// result other than success, no server panel opens and the loading panel is hidden, but
        /// the ladder still moves to the select step.
        /// </summary>
        private IEnumerator WaitServerList()
        {
            //首次获取服务器列表
            PlayerUIManager.UIManager.Instance.GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"], true).Show();
            while (TSingleton<UserData>.GetInstance().LoginData.ServerListRet == LoginProcessResult.LPR_INPROCESS)
            {
                yield return 0;
            }

            if (TSingleton<UserData>.GetInstance().LoginData.ServerListRet == LoginProcessResult.LPR_SUCCESS)
            {
                // This panel stays open after the step ends. The choice made in it is what
                // WaitSelectServer waits for through SelectServerRet.
                PlayerUIManager.UIManager.Instance.GetPanel<SelectServerPanel>(
                            UIPrefabManager.UIDefine["SelectServerPanel"], true).Show();
            }

            PlayerUIManager.UIManager.Instance.GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"], true).Hide();
        }

        /// <summary>
        /// Returns on any result other than LPR_INPROCESS, failure included. Network errors in this
        /// step and the list step are handled by OnDisconnect and OnTimeOut instead.
        /// </summary>
        private IEnumerator WaitSelectServer()
        {
            while (TSingleton<UserData>.GetInstance().LoginData.SelectServerRet == LoginProcessResult.LPR_INPROCESS)
            {
                yield return 0;
            }
        }

        /// <summary>
        /// Polls GameUpdateRet like the other steps. Only a success result raises the update
        /// prompt; any other result goes straight to the next step behind the loading panel.
        /// </summary>
        private IEnumerator WaitUpdate()
        {
            PlayerUIManager.UIManager.Instance.GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"], true).Show();
            while (TSingleton<UserData>.GetInstance().LoginData.GameUpdateRet == LoginProcessResult.LPR_INPROCESS)
            {
                yield return 0;
            }

            //判断是否需要强制更新客户端
            PlayerUIManager.UIManager.Instance.GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"], true).Hide();
            if (TSingleton<UserData>.GetInstance().LoginData.GameUpdateRet == LoginProcessResult.LPR_SUCCESS)
            {
                string msg;
                // Picks the prompt text. A non-empty NewUpdateUrl is shown as the text itself;
                // otherwise a forced update uses string 330 and an optional one uses string 331.
                // For example, an empty NewUpdateUrl with UPDATE_TYPE_FORCE shows string 330.
                if (TSingleton<ServerInfoManager>.GetInstance().NewUpdateUrl != string.Empty)//优先判断在线更新地址
                    msg = TSingleton<ServerInfoManager>.GetInstance().NewUpdateUrl;
                else if (TSingleton<ServerInfoManager>.GetInstance().UpdateType == UPDATE_TYPE.UPDATE_TYPE_FORCE)
                    msg = UIHelper.getString(330);
                else
                    msg = UIHelper.getString(331);

                PlayerUIManager.UIManager.Instance.GetPanel<MessageCheckPanel>(
                        UIPrefabManager.UIDefine["MessageCheckPanel"], true)
                        .ShowMessage(
                    msg,
                    this.OpenUrlUpdate,
                    this.CancelUpdate,
                            MessageTipType.Default);
                // The panel is looked up after ShowMessage. The loop ends when it is null,
                // destroyed (Unity's bool conversion) or inactive. When CancelUpdate doesn't quit,
                // the login continues from here.
                MessageCheckPanel panel = PlayerUIManager.UIManager.Instance.GetPanelWithType<MessageCheckPanel>();
                while (panel && panel.IsActive)
                {
                    yield return 0;
                }
            }

            // Shown again so it covers the next step. Later steps hide it once their own result
            // arrives.
            PlayerUIManager.UIManager.Instance.GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"], true).Show();
        }
        void OnLoadDataResComplete(string str)
        {
            bConfigInitOk = true;
        }
        /// <summary>
        /// Static callback handed to GameUpdateSystem.doUpdate. Only state 1 with a positive param
        /// opens the progress view, using the static panel path; for example (1, 0) does nothing
        /// and (1, 5) shows it. Other states are ignored, and the return is always 0.
        /// </summary>
        public static int UpdateProgress(int state, int param)
        {
            switch (state)
            {
                case 1:	//进度
                    {
                        if (param > 0)
                            PlayerUIManager.UIManager.Instance.GetPanel<UpdatePanel>(m_updatepanelpath, true)
                                                           .ShowUpdate(true);
                        break;
                    }
            }
            return 0;
        }
        static bool bConfigInitOk = false;
        /// <summary>
        /// Static because UpdateProgress is static and can't see the coroutine's local path.
        /// doHotUpdate stores it before the update starts.
        /// </summary>
        static string m_updatepanelpath = string.Empty;

        /// <summary>
        /// mode 1 becomes true for doUpdate's second argument and any other mode becomes false.
        /// WaitDynamicUpdate passes 0 and the tutorial path in WaitTeachPanel passes 1.
        /// </summary>
        private IEnumerator doHotUpdate(int mode, string updatepanelpath)
        {
            m_updatepanelpath = updatepanelpath;
            PlayerUIManager.UIManager.Instance.GetPanel<UpdatePanel>(updatepanelpath, true).ShowCheckUpdate();
            yield return StartCoroutine(Singleton<GameUpdateSystem>.instance.doUpdate(UpdateProgress, mode == 1));
            PlayerUIManager.UIManager.Instance.GetPanel<UpdatePanel>(updatepanelpath, true).ShowUpdate(false);

            bool bConfig = Singleton<GameUpdateSystem>.instance.isConfigUpdated();
            Debug.Log("isConfigUpdated =" + bConfig);
            // The ReInit calls run only when the update changed configuration, and always before
            // the caller's SynInitData, so the reloaded managers are ready when user data is
            // requested.
            if (bConfig)
            {
                //配置有更新，重新初始化数据
                TSingleton<selneRo.Project.Assets.Scripts.DataManager.Char.CharManager>.GetInstance().ReInit();
                TSingleton<selneRo.DataManager.HeroSkins.HeroSkinsDataManager>.GetInstance().ReInit();
                TSingleton<selneRo.DataManager.Others.XmlDataManager>.GetInstance().ReInit();
                TSingleton<selneRo.DataManager.UIString.UIStringDataManager>.GetInstance().ReInit();
                TSingleton<selneRo.GameLogic.Others.PackageSystem.PackageSystem>.GetInstance().operatorActivityMgr.ReInit();
                TSingleton<selneRo.GameLogic.Others.PackageSystem.PackageSystem>.GetInstance().everydayTaskMgr.ReInit();
                TSingleton<selneRo.GameLogic.Others.PackageSystem.PackageSystem>.GetInstance().signMgr.ReInit();
                TSingleton<selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp.BattlePropManager>.GetInstance().ReInit();
                TSingleton<LanguageManager>.GetInstance().ReInit();
                TSingleton<SkillDataManager>.GetInstance().ReInit();
            }

            // Restarts the background music in teach-load mode, since this update can run
            // mid-tutorial, after the music was started earlier.
            if (FS.IS_TEACHLOAD)
            {
                TSingleton<galvaTra.Audio.AudioController>.GetInstance().PlayBackSound(1001);
            }
        }

        private IEnumerator WaitDynamicUpdate()
        {
            ThirdPtfMgr.Instance.EventNotifyCustom("download-begin", 1);

            string updatepanelpath = UIPrefabManager.UIDefine["UpdatePanel"];
            // Outside China the "_AOA" variant of the panel is used. WaitTeachPanel builds the
            // same path by the same rule, and WaitLoginNotice does so for the notice prefab.
            if(!TSingleton<ServerInfoManager>.GetInstance().IsChina)
            {
                updatepanelpath += "_AOA";
            }

            // With FS.IS_OpenDU off, nothing is downloaded, but the download-begin and
            // download-end events are still sent one right after the other.
            if(FS.IS_OpenDU)
            {
                yield return StartCoroutine(doHotUpdate(0, updatepanelpath));
            }
            ThirdPtfMgr.Instance.EventNotifyCustom("download-end", 1);
            ThirdPtfMgr.Instance.EventNotifyCustom("extract-begin", 1);

            PlayerUIManager.UIManager.Instance.GetPanel<UpdatePanel>(updatepanelpath, true).ShowLoadConfig();
            //加载本地存储的配置文件
            yield return StartCoroutine(TSingleton<GameManager>.GetInstance().SynInitData());
            // Runs after SynInitData has finished, and only while GameManager isn't yet Logined,
            // so a resumed login doesn't request user data twice.
            if (!TSingleton<GameManager>.GetInstance().Logined)
                TSingleton<GameManager>.GetInstance().ReqUserData();//请求用户基础数据

            AbMgr.AbResMgr.CacheLoadingDic_Clear();

            if (FS.IS_AB)
            {
                PlayerUIManager.UIManager.Instance.GetPanel<HeroStarPanel>(UIPrefabManager.UIDefine["HeroStarPrefab"], true).Show();
            }

            if (FS.IS_TEACHLOAD)
            {
                TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.GS_PRELOAD);//切换状态显示预加载界面
            }
            // Set whether or not the HeroStarPanel was shown above.
            HeroStarPanel.Loaded = true;
            TSingleton<RemoteManager>.GetInstance().BReConnectCombat = false;
            _SystemPush();
            // A Lua error raises a message whose callback quits the app. The coroutine doesn't
            // wait for that message and keeps loading.
            if(TSingleton<UniluaManager>.GetInstance().HasException)
            {
                MessageCallBackParam param = new MessageCallBackParam();
                param.message = UIStringHelper.GetUIStringInfo(847);
                param.callback = this.QuitCallBack;
                TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EUILogicEvent_ShowMessageCallBack, param);
            }

            ThirdPtfMgr.Instance.EventNotifyCustom("extract-end", 1);

            TitleFont.InitTitleFont();

            PlayerUIManager.UIManager.Instance.GetPanel<UpdatePanel>(updatepanelpath, true)
                           .Hide();
            // A pending combat reconnect starts only after data loading has finished and the
            // update panel is closed.
            if (TSingleton<RemoteManager>.GetInstance().WaitReconnectCombat)
            {
                TSingleton<RemoteManager>.GetInstance().ReConnectCombatServer();
            }
            PlayerUIManager.UIManager.Instance.GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"], true).Show();


            // Step 200 of the newcomer system shows the welcome popup. The coroutine returns
            // without waiting for it, and the tutorial battle starts only when WelcomeOkCallBack
            // runs.
            if (FS.IS_TEACHLOAD && TSingleton<NewComerSystem>.GetInstance().CurStep == 200)
            {
                TSingleton<BattleTeachSys>.GetInstance().ShowHero();

                String titleStr = UIStringHelper.GetUIStringInfo(3473);
                String contentStr = UIStringHelper.GetUIStringInfo(3339);
                float voiceTime = 0.01f;
                PlayerUIManager.UIManager.Instance.GetPanel<BattleTeachWelcomePanel>(UIPrefabManager.UIDefine["TeachPopupPanel"], true)
                           .Show(titleStr, contentStr, voiceTime, true, WelcomeOkCallBack);
            }

        }

        /// <summary>
        /// The tutorial state, map mode, player count and to_view are all assigned before the state
        /// change, so they are in place when GS_LOADINGLEVEL is entered.
        /// </summary>
        private void WelcomeOkCallBack()
        {
            TSingleton<BattleTeachSys>.GetInstance().CurBattleTeachState.Value = BattleTeachSys.BattleTeachType.RaidTutorialState1_1_Entry;
            TSingleton<CombatDataRemoteManager>.GetInstance().MapMode = CombatMapMode.Super;
            TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode = CombatPlayerNumberMode.CombatPlayerNumberMode3;
            LoadingLevelConfig.to_view = GameState.GS_BEGINSEARCHMATCH;
            TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.GS_LOADINGLEVEL);
        }

        /// <summary>
        /// Same pattern as WaitUpdate. Only a success result shows the GameActive panel and waits
        /// until it is inactive or gone; any other result just restores the loading panel.
        /// </summary>
        private IEnumerator WaitGameActive()
        {
            while (TSingleton<UserData>.GetInstance().LoginData.GameActiveRet == LoginProcessResult.LPR_INPROCESS)
            {
                yield return 0;
            }
            
            PlayerUIManager.UIManager.Instance.GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"], 
                true).Hide();
            if (TSingleton<UserData>.GetInstance().LoginData.GameActiveRet == LoginProcessResult.LPR_SUCCESS)
            {
                PlayerUIManager.UIManager.Instance.GetPanel<GameActive>(UIPrefabManager.UIDefine["GameActive"], 
                    true).Show();
                GameActive panel = PlayerUIManager.UIManager.Instance.GetPanelWithType<GameActive>();
                while (panel && panel.IsActive)
                {
                    yield return 0;
                }
            }

            PlayerUIManager.UIManager.Instance.GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"], 
                true).Show();
        }

        /// <summary>
        /// Set by Start on channel 1001 and cleared by _OnNotifyPublicLoginSuc. If the success
        /// event arrives before the ladder reaches WaitAlveNixLogin, that step passes without
        /// waiting.
        /// </summary>
        bool _needShowLogin_LY = false;

        IEnumerator WaitAlveNixLogin()
        {
            // Checked once per frame, with no timeout. On channel 1001 the ladder stays here until
            // the publisher login event arrives.
            while (_needShowLogin_LY)
            {
                yield return 0;
            }
        }

        private IEnumerator WaitCreateMaster()
        {
            // Cleared at the start of this step. WaitLoginNotice reads it later and skips the
            // character-login notification while it is true.
            ThirdPtfMgr.Instance.bCreateRole = false;
            // In teach-load mode the dynamic update, which otherwise requests user data, runs
            // after this step, so the request is made here when GameManager isn't yet Logined.
            if(FS.IS_TEACHLOAD)
            {
                //请求用户基础数据
                if (!TSingleton<GameManager>.GetInstance().Logined)
                    TSingleton<GameManager>.GetInstance().ReqUserData();
            }

            while (TSingleton<UserData>.GetInstance().LoginData.CreateMasterRet
                == LoginProcessResult.LPR_INPROCESS)
            {
                yield return 0;
            }
            
            PlayerUIManager.UIManager.Instance.GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"], 
                true).Hide();
            if (TSingleton<UserData>.GetInstance().LoginData.CreateMasterRet == LoginProcessResult.LPR_SUCCESS)
            {
                // The background is shown before the state change, so it is active while the
                // creation panel is open.
                SetBackground(true);
                TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.GS_CREATEMASTER);
                CreateNewComerPanel panel = PlayerUIManager.UIManager.Instance.GetPanelWithType<CreateNewComerPanel>();
                // Waits on IsShow, not IsActive as the other panel waits do, and ends at once if
                // no CreateNewComerPanel exists.
                while (panel && panel.IsShow)
                {
                    yield return 0;
                }
            }

            PlayerUIManager.UIManager.Instance.GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"], 
                true).Show();
        }

        /// ////////////////////////腾讯应用宝免费用户；

        void RequestYYBLoginUserInfo(int isNewPlayer)
        {
            // Only channel 1120 raises the event; every other channel returns without doing
            // anything. The int argument is copied straight into _isNewPlayer.
            if (ThirdPtfMgr.Instance.GetChannelType() == 1120)
            {
                stYYBUserInfoParam param = default(stYYBUserInfoParam);
                {
                    param._yyb_openId = ThirdPtfMgr.Instance.UserId;
                    param._yyb_type = (byte)ThirdPtfMgr.Instance.YYB_Type;
                    param._yyb_openkey = ThirdPtfMgr.Instance.YYB_OpenKey;
                    param._yyb_pay_token = ThirdPtfMgr.Instance.YYB_PayToken;
                    param._isNewPlayer = isNewPlayer;

                    param._yyb_pf = ThirdPtfMgr.Instance.YYB_Pf;
                    param._yyb_pfKey = ThirdPtfMgr.Instance.YYB_PfKey;
                }

                TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EUILogicEvent_OperateAppBar, param);
            }
        }


        /// <summary>
        /// Only a success result with newcomer step 0 goes down the tutorial path below. Other
        /// outcomes just report 0 for the channel event and set up the title font.
        /// </summary>
        private IEnumerator WaitTeachPanel()
        {
            while (TSingleton<UserData>.GetInstance().LoginData.NewPlayerCourseRet == LoginProcessResult.LPR_INPROCESS)
            {
                yield return 0;
            }
            PlayerUIManager.UIManager.Instance.GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"],
                true).Hide();
            string updatepanelpath = UIPrefabManager.UIDefine["UpdatePanel"];
            if (!TSingleton<ServerInfoManager>.GetInstance().IsChina)
            {
                updatepanelpath += "_AOA";
            }
            if (TSingleton<UserData>.GetInstance().LoginData.NewPlayerCourseRet == LoginProcessResult.LPR_SUCCESS)
            {
                // For a fresh player (CurStep 0) this path repeats the load work of
                // WaitDynamicUpdate: update in mode 1, SynInitData, the user data request and the
                // title font. In teach-load mode the dynamic update itself has not run yet at this
                // point.
                if (TSingleton<NewComerSystem>.GetInstance().CurStep == 0)
                {
                    if(FS.IS_TEACHLOAD)
                    {
                        ThirdPtfMgr.Instance.EventNotifyCustom("1st-download-begin", 1);
                        Debug.Log("begin teach update res");
                        yield return StartCoroutine(doHotUpdate(1, updatepanelpath));
                        ThirdPtfMgr.Instance.EventNotifyCustom("1st-download-end", 1);
                    }

                    Debug.Log("over teach update res");

                    PlayerUIManager.UIManager.Instance.GetPanel<UpdatePanel>(updatepanelpath, true).ShowLoadConfig();
                    //加载本地存储的配置文件
                    yield return StartCoroutine(TSingleton<GameManager>.GetInstance().SynInitData());

                    if (!TSingleton<GameManager>.GetInstance().Logined)
                        TSingleton<GameManager>.GetInstance().ReqUserData();//请求用户基础数据

                    TitleFont.InitTitleFont();

                    PlayerUIManager.UIManager.Instance.GetPanel<UpdatePanel>(updatepanelpath, true).Hide();
                    //显示新手选择界面
                    PlayerUIManager.UIManager.Instance.GetPanel<PlayerChoiceNewComerPanel>(UIPrefabManager.UIDefine["PlayerChoiceNewComerPanel"], true).Show();
                    PlayerChoiceNewComerPanel panel = PlayerUIManager.UIManager.Instance.GetPanelWithType<PlayerChoiceNewComerPanel>();
                    // Reported as a new player (1) right after the choice panel opens, before the
                    // loop waits for it to close.
                    RequestYYBLoginUserInfo(1);
                    while (panel && panel.IsShow)
                    {
                        yield return 0;
                    }
                }
                else
                {
                    RequestYYBLoginUserInfo(0);
                    TitleFont.InitTitleFont();
                }
            }
            else
            {
                RequestYYBLoginUserInfo(0);
                TitleFont.InitTitleFont();
            }
            // Shown again so it covers the next step.
            PlayerUIManager.UIManager.Instance.GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"], true).Show();
        }


        private IEnumerator WaitLoginNotice()
        {

            // 中文才能用，但是海外的貌似也能用，只是出来的数据是空的==
            if (ThirdPtfMgr.Instance.GetSdkLanguage() == "ch" && TSingleton<UserData>.GetInstance().YuYinEnable)
            {

                // Voice setup runs only on Android and iPhone, only with SDK language "ch" and
                // only when voice is enabled. Its callback only logs the result.
                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    global::Voice.VoiceMgr.GetInstance().Init(0, (int errcode, string parameters) =>
                    {
                        Debug.Log("onLoginFinished Voice.init() callback " + errcode + " params = " + parameters);

                    });
                }
            }

            while (TSingleton<UserData>.GetInstance().LoginData.LoginNoticeRet == LoginProcessResult.LPR_INPROCESS)
            {
                yield return 0;
            }

            PlayerUIManager.UIManager.Instance.GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"], 
                true).Hide();
            if (TSingleton<UserData>.GetInstance().LoginData.LoginNoticeRet == LoginProcessResult.LPR_SUCCESS)
            {
                SetBackground(true);

                string loginnoticepath = UIPrefabManager.UIDefine["LoginNoticePrefab"];
                if (!TSingleton<ServerInfoManager>.GetInstance().IsChina)
                {
                    loginnoticepath += "_AOA";
                }

                // The notice panel appears only after the tutorial has ended. Otherwise the step
                // goes straight to the first-login record.
                if (TSingleton<NewComerSystem>.GetInstance().TeachIsEnd)
                {
                    LoginNoticePanel panel = PlayerUIManager.UIManager.Instance.GetPanel<LoginNoticePanel>(loginnoticepath, 
                        true);
                    panel.Show(TSingleton<UserData>.GetInstance().strLoginNotice);
                    // While the notice is shown, the background is reactivated every frame if
                    // anything has turned it off.
                    while (panel.IsShow)
                    {
                        yield return 0;
                        if (m_Bg != null && !m_Bg.activeSelf)
                            m_Bg.SetActive(true);
                    }
                }
            }
        
            // PlayerPrefs persists across launches. The first login on a device reads 0, sends the
            // character-login notification unless bCreateRole is set, and stores 1, so later
            // logins on that device skip this block.
            if (PlayerPrefs.GetInt("GameLogin",0) == 0)
            {
                UserData ud = TSingleton<UserData>.GetInstance();
                Debug.Log("OnLoginFinished " + ud.accountId + " ," + ud.charName + ", " + ud.serverId);
                if (!ThirdPtfMgr.Instance.bCreateRole)
                {
                    ThirdPtfMgr.Instance.EventNotifyLoginChar(ud.accountId + "", ud.charName, ud.serverId + "",
                        TSingleton<UserData>.GetInstance().charHonorValue + "");
                }

                PlayerPrefs.SetInt("GameLogin", 1);
            }

            // Requests store offer data with a null callback. This runs whatever the notice result
            // was.
            TSingleton<StoreLogic>.GetInstance().ReqCloudStoreInfo( null);//请求商城特惠的商品
        }

        /// <summary>
        /// 设置是新手标示
        /// </summary>
        private IEnumerator setNewPalyerFlag()
        {
            //还没有更新ui渲染，等一帧
            yield return new WaitForEndOfFrame();
            //请求完基础数据，确定是新手请求教学数据
            TSingleton<ButtonTeachManager>.GetInstance().LoginInitTeachData();
        }

        /// <summary>
        /// Fills the static CanNotBuyReason texts from the UI string table. Because it runs in
        /// every Start, the texts are set again each time the login scene loads.
        /// </summary>
        private void InitStaticParam()
        {
            CanNotBuyReason.Default = UIStringHelper.GetUIStringInfo(105);
            CanNotBuyReason.HasOwned = UIStringHelper.GetUIStringInfo(424);
            CanNotBuyReason.NeedBuyHero = UIStringHelper.GetUIStringInfo(530);
        }

        #region Static Functions
        /// <summary>
        /// With FS.IS_TEACHLOAD the order changes: the step just before LP_DYNAMICUPDATE jumps two
        /// values ahead, so value v gives v+2. LP_CREATENEWCOMER then leads to LP_DYNAMICUPDATE,
        /// and that leads to LP_LOGINNOTICE.
        /// </summary>
        static LoginProcess GetNextProcess(LoginProcess curProcess)
        {
            if (FS.IS_TEACHLOAD)
            {
                if ((int)curProcess + 1 == (int)LoginProcess.LP_DYNAMICUPDATE)
                {
                    return curProcess + 2;
                }
                else if (curProcess == LoginProcess.LP_CREATENEWCOMER)
                {
                    return LoginProcess.LP_DYNAMICUPDATE;
                }
                else if (curProcess == LoginProcess.LP_DYNAMICUPDATE)
                {
                    return LoginProcess.LP_LOGINNOTICE;
                }
            }

            // The plain order: any value below LP_LASTFINISHED gives the next enum value. The ++
            // only changes the parameter copy. Anything else, including LP_LASTFINISHED itself,
            // stays at LP_LASTFINISHED.
            if ((int)curProcess < (int)LoginProcess.LP_LASTFINISHED)
            {
                return ++curProcess;
            }
            return LoginProcess.LP_LASTFINISHED;
        }

        /// <summary>
        /// Static, and reached both from the end of WaitSequence and from the resume path in
        /// ContinueLoginProcess. It pins curLoginProcess at LP_LASTFINISHED so the next controller
        /// skips the steps.
        /// </summary>
        private static void OnLoginFinished()
        {
            curLoginProcess = LoginProcess.LP_LASTFINISHED;

            LoginProcessController.SetBackground(false);

            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EUILogicEvent_RunTimeTip, null);
            // The hall's buttons wait for this to ask for their data.
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.LoginFinished, null);

            // Voice helper setup runs on each finish while voice is enabled, on mobile and other
            // platforms alike.
            if(TSingleton<UserData>.GetInstance().YuYinEnable)
			{
            	ThirdPtfMgr.Instance.getVoiceHelper().Init();
            	
            	Debug.Log("OnLoginFinished  ,Init ");
			}
        }

        /// <summary>
        /// true shows the background and false hides it. Both do nothing when m_Bg is null.
        /// </summary>
        public static void SetBackground(bool forward)
        {
            if (!forward)
            {
                if (m_Bg != null)
                    m_Bg.SetActive(false);
            }
            else
            {
                if (m_Bg != null)
                    m_Bg.SetActive(true);
            }
        }

        /// <summary>
        /// Raised when the publisher login succeeds. On channel 1001 this releases
        /// WaitAlveNixLogin.
        /// </summary>
        void _OnNotifyPublicLoginSuc(object param)
        {
            if (ThirdPtfMgr.Instance.GetChannelType() == 1001)
            {
                _needShowLogin_LY = false;
            }
        }

        /// <summary>
        /// Prompts only while the game is in GS_LOGIN, SelectServerPanel isn't clearing and the
        /// ladder is in the server list or select step. Events at any other time are ignored.
        /// </summary>
        void OnDisconnect(object param)
        {
            if(TSingleton<GameStateManager>.GetInstance().CurrentState == GameState.GS_LOGIN && !SelectServerPanel.mIsClearing)
            {
                if(curLoginProcess == LoginProcess.LP_SERVERLIST || curLoginProcess == LoginProcess.LP_SERVERSELECT)
                {
                    MessageCallBackParam callParam = new MessageCallBackParam();
                    callParam.message = UIStringHelper.GetUIStringInfo((int)text_id.NET_ERROR_TIPS);
                    callParam.callback = this.OkCallBack;
                    TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EUILogicEvent_ShowMessageCallBack, callParam);
                }
                
            }
        }

        /// <summary>
        /// Uses the same conditions as OnDisconnect, with string 866 as the message text. Both
        /// prompts share OkCallBack.
        /// </summary>
        void OnTimeOut(object param)
        {
            if (TSingleton<GameStateManager>.GetInstance().CurrentState == GameState.GS_LOGIN && !SelectServerPanel.mIsClearing)
            {
                if (curLoginProcess == LoginProcess.LP_SERVERLIST || curLoginProcess == LoginProcess.LP_SERVERSELECT)
                {
                    MessageCallBackParam callParam = new MessageCallBackParam();
                    callParam.message = UIStringHelper.GetUIStringInfo(866);
                    callParam.callback = this.OkCallBack;
                    TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EUILogicEvent_ShowMessageCallBack, callParam);
                }

            }
        }

        /// <summary>
        /// The server select panel is requested first, and then RemoteManager is disposed.
        /// </summary>
        void OkCallBack()
        {
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EUILogicEvent_ShowSelectServerPanel, null);
            TSingleton<RemoteManager>.GetInstance().Dispose();
        }

        /// <summary>
        /// Callback of the Lua error message raised in WaitDynamicUpdate.
        /// </summary>
        void QuitCallBack()
        {
            Application.Quit();
        }
        #endregion

        /// <summary>
        /// ReadSetting must come first, because every GetSettingValue below reads the values it
        /// loads.
        /// </summary>
        private void _SystemSetting()
        {
            //读取用户设置，更新系统音量等
            TSingleton<SystemSettingManager>.GetInstance().ReadSetting();

            float musicVolume = TSingleton<SystemSettingManager>.GetInstance().GetSettingValue(SettingDefine.MusicVolume);
            TSingleton<AudioController>.GetInstance().SoundVolume = musicVolume;

            // The stored sound value drives both actor and general audio volume.
            float effectValume = TSingleton<SystemSettingManager>.GetInstance().GetSettingValue(SettingDefine.SoundVolume);
            TSingleton<AudioController>.GetInstance().ActorVolume = effectValume;
            TSingleton<AudioController>.GetInstance().AudioVolume = effectValume;

            float isVibrate = TSingleton<SystemSettingManager>.GetInstance().GetSettingValue(SettingDefine.VibrancySwitch);
            // Any value above 0 turns vibration on; 0 or a negative value turns it off.
            bool showBool = isVibrate > 0 ? true : false;
            UIHelper.isVibrate = showBool;

            selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.DefaultSettingDefine.SystemDefaultSetting();

            // Float to int truncates before the enum casts, so a stored 2.0 becomes level 2. The
            // scene and model qualities below follow the same chain.
            FXData.FXBadd quality = (FXData.FXBadd)(int)TSingleton<SystemSettingManager>.GetInstance().GetSettingValue(SettingDefine.EffectQuality);
            TSingleton<QualityManager>.GetInstance().QualitySetter = (EffectQuality)quality;

            FXData.FXBadd quality_scene = (FXData.FXBadd)(int)TSingleton<SystemSettingManager>.GetInstance().GetSettingValue(SettingDefine.SceneQuality);
            TSingleton<QualityManager>.GetInstance().QualityScene = (EffectQuality)quality_scene;

            FXData.FXBadd quality_model = (FXData.FXBadd)(int)TSingleton<SystemSettingManager>.GetInstance().GetSettingValue(SettingDefine.ModelQuality);
            TSingleton<QualityManager>.GetInstance().QualityModel = (EffectQuality)quality_model;

            //版本号转数字
            string strVer = Device.getVersion();
            // The record system gets the dotted version string before the dots are removed.
            TSingleton<OBRecordSystem>.GetInstance().SetClientVersion(strVer);
            strVer = strVer.Replace(".", "");
            int nNumVer = 0;
            // For example, "1.2.3" becomes "123" and then 123. If parsing fails, TryParse leaves
            // 0, and 0 is stored as the client version.
            int.TryParse(strVer, out nNumVer);
            TSingleton<ServerInfoManager>.GetInstance().ClientVersion = nNumVer;
            Debug.Log("Version...." + nNumVer);
        }

        private void _SystemPush()
        {
            // Only Android and iPhone schedule notifications; other platforms skip all of it.
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                int iPushTime = 0;
                TSingleton<LevelInfoManager>.GetInstance().GetGloableParam(selneRo.Project.Assets.Scripts.DataManager.GlobalDefine.LUA_PARAM_PUSHMESSAGETIME1, ref iPushTime);
                int iPushTime2 = 0;
                TSingleton<LevelInfoManager>.GetInstance().GetGloableParam(selneRo.Project.Assets.Scripts.DataManager.GlobalDefine.LUA_PARAM_PUSHMESSAGETIME2, ref iPushTime2);

                int iMsgIdx1 = 0;
                TSingleton<LevelInfoManager>.GetInstance().GetGloableParam(selneRo.Project.Assets.Scripts.DataManager.GlobalDefine.LUA_PARAM_PUSHMESSAGEID1, ref iMsgIdx1);
                int iMsgIdx2 = 0;
                TSingleton<LevelInfoManager>.GetInstance().GetGloableParam(selneRo.Project.Assets.Scripts.DataManager.GlobalDefine.LUA_PARAM_PUSHMESSAGEID2, ref iMsgIdx2);

                // Cancelling first means each call replaces the schedule instead of adding daily
                // repeats on top of older ones.
                SysServer.CancelAllLocalNotifications();

                // A message id of 0 turns that notification off.
                if (iMsgIdx1 != 0)
                {
                    string cgMsg = UIStringHelper.GetUIStringInfo(iMsgIdx1);
                    Debug.Log("push1/" + cgMsg + "/" + iPushTime);
                    // The time value is minutes since midnight, split into hour and minute. For
                    // example, 1290 gives 21:30 and 90 gives 1:30.
                    int hour = iPushTime / 60;
                    int min = iPushTime % 60;
                    SysServer.SetLocalNotification(cgMsg, hour, min, 0, SysServer.RepeatType.RT_EveryDay);
                }

                if (iMsgIdx2 != 0)
                {
                    string cgMsg = UIStringHelper.GetUIStringInfo(iMsgIdx2);
                    Debug.Log("push2/" + cgMsg + "/" + iPushTime2);
                    int hour = iPushTime2 / 60;
                    int min = iPushTime2 % 60;
                    SysServer.SetLocalNotification(cgMsg, hour, min, 0, SysServer.RepeatType.RT_EveryDay);
                }
            }
        }
    }
}
