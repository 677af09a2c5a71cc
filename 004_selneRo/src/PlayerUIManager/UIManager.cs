/*
 * Serves as the game's central UI hub. A static instance, created when the type is first used,
 * subscribes handlers to UILogicManager events, the selected-server index, HTTP download results,
 * store purchase results and AfreecaMgr charge events. Handlers turn those events into panels
 * shown or hidden, game-state changes, or new login and combat messages raised back through
 * UILogicManager. Together they cover account login by channel type, game-server and combat-server
 * login, logout and relogin, status text, summoner icons and splash images. Panels are
 * instantiated from UI prefabs and cached in one dictionary keyed by the panel component's type
 * name, which every GetPanel variant checks before loading.
 */
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using selneRo.Generic.Assets.Scripts.RemoteScript.Struct;
using selneRo.RemoteScript.DataMgr;
using selneRo.Generic.Assets.Scripts.RemoteScript.Struct.RankRev;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Error;
using selneRo.Project.Assets.Scripts.DataManager.Item;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.GameStrategy;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy;
using selneRo.Project.Assets.Scripts.RemoteScript;
using selneRo.Project.UIScript;
using selneRo.RemoteScript;
using cybeZo;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.OB;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.Project.Assets.Scripts.GameLogic.Store;
using AbMgr;

/// <summary>
/// 开发人员开发游戏逻辑单独开发在这个类中
/// </summary>
namespace PlayerUIManager
{
    public class UIManager
    {
        /// <summary>
        /// Runs once, from the static field initializer, so every listener below is registered as
        /// soon as Instance is first touched. No matching removal appears here except the one-shot
        /// NotifyUserData handler, so these handlers stay live for the life of the singleton.
        /// </summary>
        public UIManager()
        {
            _panelDicts = new Dictionary<string, NGUIBasePanel>();
            _isAddLoginListener = false;
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.RequireChangeState, _OnRequireChangeState);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.ConnectSuccess, _OnConnectSuccess);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.ConnectGSSuccess, _OnConnectGSSuccess);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.ConnectToServer, _OnConnectToServer);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.NotifyMessage, _OnNotifyMessage);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.NotifyMessageCallBack, _OnNotifyMessageCallBack);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.NotifyMessageCheckCallBack, _OnNotifyMessageCheckCallBack);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.NotifyMessageOBCallBack, _OnNotifyMessageOBCallBack);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EUILogicEvent_ShowSelectServerPanel, _OnGetServerList);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.NotifyServerMessage, _OnNotifyServerMessage);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.SelectHeroSuccess, _OnSelectHeroSuccess);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.NotifyPlayerStatus, _OnNotifyPlayerStatus);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.NotifyCreatPlayerResult, _OnNotifyCreatPlayerResult);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.NotifyGetRandAccount, _OnNotifyGetRandAccount);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.NotifyServerInfoMsg, _OnNotifyServerInfoMsg);
                   
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.NotifyRankRewardAck, _OnGetRankRewardAck);

            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.Config_Config_NotifyChat, this.AddLog);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.ASK_UpdateSummonerIcon_ACK, _OnUpdateSummonerIconResult);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.TeamateResponse_Result, _OnResponseInviteResult);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.ConnectCombatServer, _OnConnectCombatServer);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.ConnectCombatSuccess, _OnConnectCombatSuccess);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.Logic_UserLogout, _OnNotifyUserLogout);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.NotifySocketDisconnect, _OnNotifySocketDisconnect);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.NotifyRequestCombatResult, _OnNotifyRequestCombatResult);

            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.NotifyServerCloseInfo, _OnNotifyServerCloseInfo);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.NotifyQuickJumpCharge, _OnNotifyQuickJumpCharge);

            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.NotifyLoginOut, _OnNotifyLoginOut);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.NotifyAppStar, _OnNotifyGoToAppStar);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.NotifyDownLoadNewSplash, _OnNotifyDownLoadNewSplash);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.NotifyUserData, _OnNotifyUserData);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.NotifyShowPreBattle,_OnNotifyShowPreBattle);

            // This listener receives both the new and the previous selected server index.
            TSingleton<RemoteDataMgr>.GetInstance().CurrentSelectServerIndex.AddListener(_OnSelectServerIndexChanged);     

            UIEventManager.Instance.AddEventListener(UIEventDefine.NormalEvent.Http_Download_Result, _OnHttpDownloadResult);
            // Purchase results arrive through a static callback on GameStoreStrategy rather than
            // through UILogicManager, so their signature carries the item id, error and count
            // directly.
            GameStoreStrategy.AddBuyGameStoreItemResultCallback(_OnNotifyBuyItemResult);

            // Extend for AfreecaTv
            cybeZo.TSingleton<AfreecaMgr>.GetInstance().onChargeGiveChocolate += OnAfreecaChargeGiveChocolate;
        }

        /// <summary>
        /// Maps a panel's component type string, from Type.ToString(), to its live instance. The
        /// resource path passed to GetPanel is used only for loading and is never a key, so two
        /// prefabs carrying the same panel script share one entry.
        /// </summary>
        private Dictionary<string, NGUIBasePanel> _panelDicts;

        /// <summary>
        /// Eager construction here is what triggers the constructor's event subscriptions.
        /// </summary>
        private static UIManager _instance = new UIManager();

        /// <summary>
        /// Static so it survives independently of the instance. It records whether the
        /// LoginRegMgr_LY finish listener was attached, and _OnNotifyUserLogout resets it so the
        /// next login attaches it again.
        /// </summary>
        private static bool _isAddLoginListener = false;

        public static UIManager Instance
        {
            get { return _instance; }
        }

        public void Init()
        {
        }

        //如果没有默认会有一个空的UIRoot,如果删掉了其它根节点,这个就会报错
        public NGUIBasePanel LoadPanel1(string panelRes)
        {
            // Same loading steps as LoadPanel, but the result is not added to _panelDicts, so
            // GetPanel and GetPanelWithType will not find a panel created this way.
            var uiRoot = GameObject.Find("UI Root (2D)");
            if (uiRoot != null)
            {
                var gameObj = FS.LoadUI(panelRes);
                if (gameObj == null)
                {
                    return null;
                }

                // The prefab's world position and scale are read before reparenting, then written
                // back as local values under the anchor. The prefab's own position values
                // therefore become its offset inside "Camera/Anchor", and its scale is not altered
                // by the new parent's transform.
                var gameObj1 = UnityEngine.Object.Instantiate(gameObj.transform) as Transform;
                var vPos = gameObj1.position;
                var vScale = gameObj1.localScale;
                gameObj1.parent =uiRoot.transform.Find("Camera/Anchor");
                gameObj1.localScale = vScale;
                gameObj1.localPosition = vPos;
                var script = gameObj1.GetComponent<NGUIBasePanel>();
                var className = script.GetType().ToString();
                gameObj1.gameObject.name = className;
                return script;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 加载 NGUI 的 Panel 会自动加入 UiRoot
        /// </summary>
        /// <param name="panelRes"></param>
        /// <returns></returns>
        public NGUIBasePanel LoadPanel(string panelRes)
        {
            // Returns null when the root object or the prefab is missing. On success the panel is
            // registered under its type name, replacing any earlier entry for that type.
            var uiRoot = GameObject.Find("UI Root (2D)");
            if (uiRoot != null)
            {
                var gameObj = FS.LoadUI(panelRes);
                if (gameObj == null)
                {
                    return null;
                }

                // Instantiating the prefab's transform copies the whole prefab hierarchy; the
                // GetComponent call below assumes the root carries an NGUIBasePanel.
                var gameObj1 = UnityEngine.Object.Instantiate(gameObj.transform) as Transform;
                var vPos = gameObj1.position;
                var vScale = gameObj1.localScale;
                gameObj1.parent = uiRoot.transform.Find("Camera/Anchor");
                gameObj1.localScale = vScale;
                gameObj1.localPosition = vPos;
                var script = gameObj1.GetComponent<NGUIBasePanel>();
                var className = script.GetType().ToString();
                gameObj1.gameObject.name = className;

                // Registration by component type name is what later lets GetPanel<T> return this
                // instance without reloading.
                AddPanel(className, script);

                return script;
            }
            else
            {
                Debug.Log("can not find ui root");
                return null;
            }
        }

        /// <summary>
        /// Same as the single-argument LoadPanel, but it parents the new panel to the caller's
        /// transform, so it works without the "UI Root (2D)" object. A null root returns null
        /// before anything is loaded.
        /// </summary>
        public NGUIBasePanel LoadPanel(string panelRes, Transform rootTrans)
        {
            if (rootTrans != null)
            {
                var gameObj = FS.LoadUI(panelRes);
                if (gameObj == null)
                {
                    return null;
                }

                var gameObj1 = UnityEngine.Object.Instantiate(gameObj.transform) as Transform;
                var vPos = gameObj1.position;
                var vScale = gameObj1.localScale;
                gameObj1.parent = rootTrans;
                gameObj1.localScale = vScale;
                gameObj1.localPosition = vPos;
                var script = gameObj1.GetComponent<NGUIBasePanel>();
                var className = script.GetType().ToString();
                gameObj1.gameObject.name = className;

                AddPanel(className, script);

                return script;
            }
            else
            {
                Debug.Log("can not find ui root");
                return null;
            }
        }

        /// <summary>
        /// Hide runs before the game object is destroyed so the panel's own hide logic executes
        /// first. The dictionary entry is not touched; because Unity reports a destroyed component
        /// as null, GetPanel treats the stale entry as missing.
        /// </summary>
        public void DestroyPanel<T>(T t) where T : NGUIBasePanel
        {
            if (t != null)
            {
                t.Hide();

                if (t.gameObject != null)
                {
                    UnityEngine.Object.Destroy(t.gameObject);
                }
            }
        }

        /// <summary>
        /// Looks up without creating, so destroying a panel that was never loaded does nothing. The
        /// dictionary entry is kept after destruction; GetPanel then loads the panel again.
        /// </summary>
        public void DestroyPanel<T>(string panelName) where T : NGUIBasePanel
        {
            T panel = GetPanel<T>(panelName, false);

            DestroyPanel<T>(panel);
        }

        public T GetPanel<T>() where T : NGUIBasePanel
        {
            // Passes an empty resource name, so this only returns a panel of type T that is
            // already cached; otherwise it asks LoadPanel to load an empty path.
            return GetPanel<T>(string.Empty);
        }

        /// <summary>
        /// A cache hit needs both the key and a non-null value; a destroyed panel compares equal to
        /// null in Unity, so it falls through to loading. With bCreate false the call is a pure
        /// lookup that returns null on a miss.
        /// </summary>
        public T GetPanel<T>(string panelName, bool bCreate = true) where T : NGUIBasePanel
        {
            if (_panelDicts.ContainsKey(typeof(T).ToString()) && _panelDicts[typeof(T).ToString()] != null)
            {
                return _panelDicts[typeof(T).ToString()] as T;
            }

            if (bCreate)
            {
                return LoadPanel(panelName) as T;
            }

            return null;
        }

        /// <summary>
        /// Same lookup as the overload above, but a miss loads under panelRoot instead of the
        /// global UI root.
        /// </summary>
        public T GetPanel<T>(string panelName, Transform panelRoot, bool bCreate = true) where T : NGUIBasePanel
        {
            if (_panelDicts.ContainsKey(typeof(T).ToString()) && _panelDicts[typeof(T).ToString()] != null)
            {
                return _panelDicts[typeof(T).ToString()] as T;
            }

            if (bCreate)
            {
                return LoadPanel(panelName, panelRoot) as T;
            }

            return null;
        }

        /// <summary>
        /// Lookup only: it never loads, so callers use it to test whether a panel currently exists
        /// without creating one.
        /// </summary>
        public T GetPanelWithType<T>() where T : NGUIBasePanel
        {
            if (_panelDicts.ContainsKey(typeof(T).ToString()) && _panelDicts[typeof(T).ToString()] != null)
            {
                return _panelDicts[typeof(T).ToString()] as T;
            }

            return null;
        }

        /// <summary>
        /// Indexer assignment overwrites any existing entry, so registering a second panel of the
        /// same type replaces the first in the cache without destroying it.
        /// </summary>
        public void AddPanel(string panelName, NGUIBasePanel panel)
        {
            _panelDicts[panelName] = panel;
        }

        /// <summary>
        /// Removes by key, destroying the cached panel's game object first. Returns false when the
        /// key is absent; returns the result of Dictionary.Remove otherwise.
        /// </summary>
        public bool RemovePanel(string panelName)
        {
            if (_panelDicts.ContainsKey(panelName))
            {
                UnityEngine.Object.DestroyObject(_panelDicts[panelName].gameObject);
                return _panelDicts.Remove(panelName);
            }

            return false;
        }

        /// <summary>
        /// Forwards chat-log events to the GM panel only when an entry keyed "GMPanel" already
        /// exists, so log lines never cause that panel to be created.
        /// </summary>
        public void AddLog(object info)
        {
            if (_panelDicts.ContainsKey("GMPanel"))
            {
                GMPanel gm = GetPanel<GMPanel>("GamePanel");
                gm.AddLog(info);
            }
        }

        /// <summary>
        /// Destroys every cached panel and empties the cache; entries whose panel was already
        /// destroyed are skipped by the Unity truthiness check below.
        /// </summary>
        private void _ClearAllPanel()
        {
            foreach (var keyValuePair in _panelDicts)
            {
                if (keyValuePair.Value)
                {
                    UnityEngine.Object.Destroy(keyValuePair.Value.gameObject);
                }
            }
            _panelDicts.Clear();
        }

        /// <summary>
        /// Handles only the first NotifyUserData event, because it unsubscribes itself at the end.
        /// </summary>
        private void _OnNotifyUserData(object param)
        {
            var userData = TSingleton<UserData>.GetInstance();
            if(userData.YuYinEnable)
            {
            }
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.NotifyUserData, _OnNotifyUserData);
        }
        /// <summary>
        /// The event parameter must be a boxed GameState. If the cast throws, the error is logged
        /// and the current state is left unchanged, so the ResInit default is never applied.
        /// </summary>
        void _OnRequireChangeState(object param)
        {
            GameState state = GameState.ResInit;
            try
            {
                state = (GameState)param;
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
                return;
            }

            TSingleton<GameStateManager>.GetInstance().ChangeState(state);
        }

        void _OnSelectServerIndexChanged(int index,int last)
        {
        }

        void _OnServerListUpdate(int Count)
        {
        }

        /// <summary>
        /// A successful connection immediately starts the account login flow.
        /// </summary>
        void _OnConnectSuccess(object param)
        {
             GameLogin();
        }

        /// <summary>
        /// Chooses a login path from the channel type. Channels up to 1000 send UILogic_Login with
        /// the stored or test user name. Above 1000, a reconnect resends the stored name, 1001
        /// shows LoginPanel, 1102 goes through LoginRegMgr_LY, and every other channel sends
        /// UILogic_ChinaSDKLogin with the ThirdPtfMgr user id and session id.
        /// </summary>
        public void GameLogin()
        {
            int iChannel = ThirdPtfMgr.Instance.GetChannelType();
            if (iChannel <= 1000)
            {
                var strOldUserName = PlayerPrefs.GetString(GlobalDefine.GAME_USER_NAME_STRING, string.Empty);
                var loginParam = new stLoginParam();

                // On platforms other than Android and iPhone, TestUserName decides the name unless
                // UseDefault is set, in which case the name saved in PlayerPrefs is used as on
                // mobile.
                if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
                {
                    if (!TestUserName.UseDefault)
                        loginParam.strName = TestUserName.UserName;
                    else
                        loginParam.strName = strOldUserName;

                }
                else
                    loginParam.strName = strOldUserName;
                
                loginParam.strPsw = string.Empty;
                // For channels up to 1000 the server index is -1 and the password is empty. The
                // other branches put the channel type itself into serverIndex.
                loginParam.serverIndex = -1;
                loginParam.strVersion = Device.getVersion();

                TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.UILogic_Login, loginParam);
            }
            else
            {
                // A reconnect takes priority over the channel-specific branches below, so it
                // re-logs in with the saved user name whatever the channel is.
                if(TSingleton<RemoteManager>.GetInstance().BReConnected)
                {
                    var strOldUserName = PlayerPrefs.GetString(GlobalDefine.GAME_USER_NAME_STRING, string.Empty);
                    var loginParam = new stLoginParam();
                    Debug.Log("send"+strOldUserName);
                    loginParam.serverIndex = ThirdPtfMgr.Instance.GetChannelType();
                    loginParam.strName = strOldUserName;
                    loginParam.strPsw = string.Empty;
                    loginParam.strVersion = Device.getVersion();
                    TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.UILogic_Login, loginParam);
                }
                else if (iChannel == 1001)
                {
                    Debug.Log("GameLogin LY");
                    // When a "UserName" is stored and the user has not logged out, this branch
                    // does nothing, and the login is left to another path. Otherwise LoginPanel is
                    // loaded if needed and shown.
                    if (PlayerPrefs.GetString("UserName", string.Empty) != string.Empty && TSingleton<GameManager>.GetInstance().IsLogOut == false)
                    {
                    }
                    else
                    {
                        Debug.Log("Show LoginPanel");
                        GetPanel<LoginPanel>(UIPrefabManager.UIDefine["LoginPanel"], true).Show();
                    }                    
                }
                else if (iChannel == 1102)
                {
                    // The finish listener is attached once per login session. The extra null check
                    // re-attaches it when the LoginRegMgr_LY panel was destroyed and a fresh
                    // instance is about to be loaded, because a new instance has no listeners.
                    if (!_isAddLoginListener || GetPanelWithType<LoginRegMgr_LY>() == null)
                    {
                        GetPanel<LoginRegMgr_LY>(UIPrefabManager.UIDefine["LoginRegMgr_LY"]).AddEventListener(
                            LoginRegMgr_LY.LRMgrEvent.LRMgrEvent_LoginChannelFinished, _OnNotifyLoginChannelSuccess);
                        _isAddLoginListener = true;
                    }

                    // Starts the channel login with the platform session id; the result comes back
                    // through _OnNotifyLoginChannelSuccess.
                    LoginRegMgr_LY iLoginRegMgr = Instance.GetPanel<LoginRegMgr_LY>(UIPrefabManager.UIDefine["LoginRegMgr_LY"], true);
                    iLoginRegMgr.Login_Channel(ThirdPtfMgr.Instance.GetChannelType(),
                        ThirdPtfMgr.Instance.SessionId);
                }
                else
                {
                    // Fallback for channels above 1000 other than 1001 and 1102: the SDK's user id
                    // and session id are sent as name and password.
                    var loginParam = new stLoginParam();
                    loginParam.strName = ThirdPtfMgr.Instance.UserId;
                    loginParam.strPsw = ThirdPtfMgr.Instance.SessionId;
                    loginParam.serverIndex = iChannel;
                    loginParam.strVersion = Device.getVersion();

                    TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.UILogic_ChinaSDKLogin, loginParam);
                }
            }
        }

        private void _OnNotifyGetRandAccount(object param)
        {
        }

        /// <summary>
        /// Shows the connecting status text from string table entry 232, loading ServerInfoPanel
        /// first if it is not cached.
        /// </summary>
        private void _OnConnectToServer(object param) 
        {
            ServerInfoPanel panel = GetPanel<ServerInfoPanel>(UIPrefabManager.UIDefine["ServerInfoPanel"]);
            panel.ShowState(UIHelper.getString(232));
        }
        /// <summary>
        /// Builds the game-server login packet from UserData and device information, raises
        /// UILogic_GSLogin, and only then resends queued messages, so the login request goes out
        /// before them.
        /// </summary>
        private void _OnConnectGSSuccess(object param) 
        {          
            UserDataSend.LoginGameServerSend.LoginGameServerData rData = new UserDataSend.LoginGameServerSend.LoginGameServerData();
            rData.accountId = TSingleton<UserData>.GetInstance().accountId;
            rData.sign = TSingleton<UserData>.GetInstance().sign;
            rData.bback = 0;
            rData.networkType = (byte)Device.GetNetworkState();
            rData.version = Device.getVersion();
            rData.deviceId = Device.getIDFA();

            int iChannel = ThirdPtfMgr.Instance.GetChannelType();
            // The bounds are exclusive: channels 1001 to 1100 report Device.GetDeviceTypeId as the
            // score, and all others use DeviceScore.
            if (1000 < iChannel && iChannel < 1101)
            {
                rData.deviceScore = Device.GetDeviceTypeId();
            }
            else
            {
                rData.deviceScore = DeviceScore.Instance.GetScore();
            }
            
            rData.isPad = 0;

            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                rData.deviceToken = SysServer.GetDeviceToken();
            }
            else
            {
                rData.deviceToken = string.Empty;
            }
            rData.deviceType = Device.GetDeviceType();

            // The resource version is 60000 unless asset bundles or incremental update are enabled
            // and the game is in the Game state. In that case the update list version is truncated
            // to 16 bits by the UInt16 cast.
            if (!FS.IS_AB && !FS.IS_LitUpdate)
            {
                rData.resVer = 60000;
            }
            else
            {
                if (TSingleton<GameStateManager>.GetInstance().CurrentState == GameState.Game)
                {
                    rData.resVer = (UInt16)(TSingleton<ABDependenceDataMgr>.GetInstance().CurUpdateListVer);
                }
                else
                {
                    rData.resVer = 60000;
                }
               
            }

            // The BJName is sent only when AfreecaMgr is enabled; otherwise an empty string fills
            // the field.
            if (TSingleton<AfreecaMgr>.GetInstance().enabled)
            {
                rData.BJName = TSingleton<AfreecaMgr>.GetInstance().myAfreecaBJName;
            }
            else
            {
                rData.BJName = string.Empty;
            }

            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.UILogic_GSLogin, rData);

            //发送断线期问发送的协议
            TSingleton<RemoteManager>.GetInstance().ReSendMessage();
        }
        
        /// <summary>
        /// Non-string parameters, including null, are ignored; the text is shown in the shared OK
        /// dialog.
        /// </summary>
        private void _OnNotifyMessage(object param) 
        {
            string info = param as string;

            if (info == null)
            {
                return;
            }

            MessageOKPanel panel = GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"]);
            panel.ShowMessage(info, MessageTipType.Default);
        }

        /// <summary>
        /// Like _OnNotifyMessage, but the OK dialog also receives the callback from
        /// MessageCallBackParam.
        /// </summary>
        private void _OnNotifyMessageCallBack(object param)
        {
            MessageCallBackParam eventParam = param as MessageCallBackParam;
            if (eventParam == null)
            {
                return;
            }

            MessageOKPanel panel = GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"]);
            panel.ShowMessage(eventParam.message, eventParam.callback, MessageTipType.Default);
        }

        /// <summary>
        /// Uses MessageCheckPanel instead of the OK dialog, passing the message and its callback
        /// through ShowMessageAction.
        /// </summary>
        private void _OnNotifyMessageCheckCallBack(object param)
        {
            MessageCallBackParam eventParam = param as MessageCallBackParam;
            if (eventParam == null)
            {
                return;
            }

            MessageCheckPanel panel = Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"]);
            panel.ShowMessageAction(eventParam.message, eventParam.callback, MessageTipType.Default);
        }

        /// <summary>
        /// Same as _OnNotifyMessageCallBack but loads the prefab registered as "MessageOKOBPrefab".
        /// Because the cache is keyed by component type, an already loaded MessageOKPanel from the
        /// other prefab is reused instead.
        /// </summary>
        private void _OnNotifyMessageOBCallBack(object param)
        {
            MessageCallBackParam eventParam = param as MessageCallBackParam;
            if (eventParam == null)
            {
                return;
            }

            MessageOKPanel panel = GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKOBPrefab"]);
            panel.ShowMessage(eventParam.message, eventParam.callback, MessageTipType.Default);
        }

        /// <summary>
        /// Shows the ErrorDesc of an ErrorData parameter; any other parameter type is ignored.
        /// </summary>
        private void _OnNotifyServerMessage(object param)
        {
            ErrorData rErr= param as ErrorData;
            if (rErr == null)
            {
                return;
            }
            MessageOKPanel panel = GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"]);
            panel.ShowMessage(rErr.ErrorDesc, MessageTipType.Default);
        }

        private void _OnSelectHeroSuccess(object param) 
        {
        }

        void _OnNotifyBuyItemResult(int iItemID, ErrorData mError, int count)
        {
            ErrorData rErr = mError;
            if (rErr == null)
            {
                return;
            }
        }

        /// <summary>
        /// The parameter is a bit mask of STATUS flags and must be a boxed int. With none of the
        /// five flags set, the status text shows entry 233 and an existing LoadingPanel is hidden.
        /// </summary>
        void _OnNotifyPlayerStatus(object param)
        {
            int status = (int)param;
            // Example: a status with only STATUS_DATA_BASIC set is non-zero after this mask, so
            // this block is skipped and only the basic-data message below runs.
            if ((status & ((int)STATUS.STATUS_DATA_BASIC | (int)STATUS.STATUS_DATA_HERO | (int)STATUS.STATUS_SELECT_HERO | (int)STATUS.STATUS_SELECT_SKIN | (int)STATUS.STATUS_INPUT_USERNAME)) == 0)
            {
                ServerInfoPanel panel = GetPanel<ServerInfoPanel>(UIPrefabManager.UIDefine["ServerInfoPanel"]);   
                
                panel.ShowState(UIHelper.getString(233));

                if (GetPanelWithType<LoadingPanel>() != null)
                {
                    LoadingPanel iLoadingPanel = GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"]);
                    iLoadingPanel.Hide();
                }
            }

            // The checks below are independent, so with several flags set each matching ShowState
            // call runs in turn: basic data, select hero, hero data, then select skin.
            if ((status & (int)STATUS.STATUS_DATA_BASIC) == (int)STATUS.STATUS_DATA_BASIC)
            {
                ServerInfoPanel panel = GetPanel<ServerInfoPanel>(UIPrefabManager.UIDefine["ServerInfoPanel"]);   
                panel.ShowState(UIHelper.getString(234));
            }

            if ((status & (int)STATUS.STATUS_SELECT_HERO) == (int)STATUS.STATUS_SELECT_HERO)
            {
                ServerInfoPanel panel = GetPanel<ServerInfoPanel>(UIPrefabManager.UIDefine["ServerInfoPanel"]);
                panel.ShowState(UIHelper.getString(235));
            }

  
            if ((status & (int)STATUS.STATUS_DATA_HERO) == (int)STATUS.STATUS_DATA_HERO)
            {
                ServerInfoPanel panel = GetPanel<ServerInfoPanel>(UIPrefabManager.UIDefine["ServerInfoPanel"]);
                panel.ShowState(UIHelper.getString(236));
            }

            if ((status & (int)STATUS.STATUS_SELECT_SKIN) == (int)STATUS.STATUS_SELECT_SKIN)
            {
                ServerInfoPanel panel = GetPanel<ServerInfoPanel>(UIPrefabManager.UIDefine["ServerInfoPanel"]);
                panel.ShowState(UIHelper.getString(237));
            }
                      
        }

        /// <summary>
        /// A null parameter is the success case and shows status text entry 238. A non-null
        /// parameter is treated as an ErrorData failure.
        /// </summary>
        private void _OnNotifyCreatPlayerResult(object param)
        {
            if (Equals(null, param))
            {
                ServerInfoPanel panel = GetPanel<ServerInfoPanel>(UIPrefabManager.UIDefine["ServerInfoPanel"]);
                panel.ShowState(UIHelper.getString(238));
            }
            else
            {
                ErrorData rErr = param as ErrorData;
                if (rErr == null)
                {
                    return;
                }
                // If CreateMasterPanel is not cached this tries to load it from an empty resource
                // name, and the null check below covers a load that returns nothing.
                CreateMasterPanel panel2 = GetPanel<CreateMasterPanel>(string.Empty);
                if (panel2 != null)
                {
                    panel2.ShowMessage(rErr.ErrorDesc);
                }
            }	
        }

        /// <summary>
        /// Shows the text with ShowDelay. When it contains the fixed marker text, it also reports
        /// the character to the platform SDK.
        /// </summary>
        private void _OnNotifyServerInfoMsg(object param) 
        {
            string strValue = param as string;
            if (strValue == null)
            {
                return;
            }
            ServerInfoPanel panel = GetPanel<ServerInfoPanel>(UIPrefabManager.UIDefine["ServerInfoPanel"]);
            panel.ShowDelay(strValue);

            if (strValue.Contains("获取到召唤师信息"))
            {
                // Only channel 1101 submits this extended data: a comma-joined string of character
                // id, honor value, server id, a fixed title and character name, ending with a
                // comma.
                if (ThirdPtfMgr.Instance.GetChannelType() == 1101)
                {
                    //登录游戏角色
                    ThirdPtfMgr.Instance.SubmitExtendData("loginGameRole", TSingleton<UserData>.GetInstance().charId + "," + TSingleton<UserData>.GetInstance().charHonorValue + "," + TSingleton<UserData>.GetInstance().serverId
                        + "," + "自由之战" + "," + TSingleton<UserData>.GetInstance().charName + ",");
                }

                //回复通知创建角色
                if (ThirdPtfMgr.Instance.bCreateRole)
                {
                    // The flag is cleared before notifying, so the create-character notification
                    // is sent once per role creation.
                    ThirdPtfMgr.Instance.bCreateRole = false;
                    ThirdPtfMgr.Instance.EventNotifyCreateChar(TSingleton<UserData>.GetInstance().accountId + "", TSingleton<UserData>.GetInstance().charName, TSingleton<UserData>.GetInstance().serverId + "");
                }
            }
        }

        //头像更新了
        private void _OnUpdateSummonerIconResult(object param)
        {
            // An icon id of 0 is ignored. Any non-zero id is stored as the character head.
            int iconId = (int)param;

            Debug.Log("_OnUpdateSummonerIconResult iconId:" + iconId);

            if (iconId != 0)
            {
                TSingleton<UserData>.GetInstance().setCharHead(iconId);

                // Ids above 10000 are custom photos. Example: server 5, icon 10023 copies the
                // SysServer photo to persistentDataPath as "5_10023.jpg". This matches the
                // serverId_assetName naming used by _OnHttpDownloadResult.
                if (iconId > 10000)
                {
                    Debug.Log("_OnUpdateSummonerIconResult charHead:" + TSingleton<UserData>.GetInstance().charHead);

                    string picName = iconId.ToString() + ".jpg";
                    Debug.Log("_OnUpdateSummonerIconResult:" + picName);
                    int serverId = TSingleton<UserData>.GetInstance().serverId;
                    string picSource = SysServer.GetPhotoImgPath();
                    string newPicName = serverId.ToString() + "_" + picName;

                    string picDestination = Application.persistentDataPath + "/" + newPicName;
                    // Copying needs the source photo to exist. An older destination file is
                    // deleted first because File.Copy without overwrite throws when the target
                    // exists.
                    if (File.Exists(picSource))
                    {
                        if (File.Exists(picDestination))
                        {
                            File.Delete(picDestination);
                        }
                        File.Copy(picSource, picDestination);
                    }
                }
            }
        }

        void _OnResponseInviteResult(object param)
        {
            //0拒绝1同意
            int retType = (int)param;
            // Acts only on acceptance (1), and only when the responding friend id equals this
            // player's own character id; the player then joins as a non-owner.
            if (retType == 1 && TSingleton<MsgInviteDataMgr>.GetInstance().CurResponseFriendId == TSingleton<UserData>.GetInstance().charId)
            {
                TSingleton<GroupInviteDataMgr>.GetInstance().isOwner = false;

                MsgInviteDataMgr.MsgInviteData CurTeamInviteData = TSingleton<MsgInviteDataMgr>.GetInstance().GetDataAllFromCharId(TSingleton<MsgInviteDataMgr>.GetInstance().CurTeamnerId);

                // A corps-mode invite with a non-negative combat type jumps straight to the corps
                // room; any other accepted invite moves to the Friend state.
                if (CurTeamInviteData._combatType >= 0 && CurTeamInviteData.teamMode == CombatTeamMode.CombatTeamModeCorps)
                {
                    // 已经在组队系统中的
                    TSingleton<UIJumpStateManager>.GetInstance().isJumpCorps = true;
					TSingleton<UIJumpStateManager>.GetInstance().JumpCorpsPanelState = CorpsPanelState.CorpsRoom;
                    TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.Corps);
                }
                else
                {
                    TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.Friend);
                }
            }
        }

        /// <summary>
        /// Shows the loading panel only for match-mode teams and only when the game is not already
        /// in the Game state.
        /// </summary>
        void _OnConnectCombatServer(object param)
        {
            if (TSingleton<CombatDataRemoteManager>.GetInstance().TeamMode == CombatTeamMode.CombatTeamModeMatch &&
                TSingleton<GameStateManager>.GetInstance().CurrentState != GameState.Game)
            {
                LoadingPanel panel = GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"]);
                panel.Show();
            }
        }

        void _OnConnectCombatSuccess(object param) 
        {
            // Builds the combat-server login packet from the combat data managers and device
            // information, then raises UILogic_Combat_Login.
            CombatSend.LoginCombatServerSend.LoginCombatServerData rData = new CombatSend.LoginCombatServerSend.LoginCombatServerData();
            rData.sign = TSingleton<RemoteDataMgr>.GetInstance().CombatLoginSign;
            rData.combatMode = TSingleton<CombatDataRemoteManager>.GetInstance().RemoteMode;
            rData.playerMod = (byte)TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode;
            rData.networkType = (byte)Device.GetNetworkState();
            rData.platform = ThirdPtfMgr.Instance.GetChannelType();
            rData.version = Device.getVersion();
            rData.gameid = cybeZo.TSingleton<OBGameSystem>.GetInstance().m_iRequestGameID;
            // A positive requested game id from OBGameSystem replaces the combat login sign with
            // the character id.
            if (rData.gameid > 0)
            {
                rData.sign = TSingleton<UserData>.GetInstance().charId;
            }
            // The request id is cleared after being read, so only this one combat login carries
            // it.
            cybeZo.TSingleton<OBGameSystem>.GetInstance().m_iRequestGameID = 0;
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.UILogic_Combat_Login, rData);
        }

        /// <summary>
        /// Only a combat socket disconnect is handled, and the loading panel is hidden only if one
        /// is already cached.
        /// </summary>
        private void _OnNotifySocketDisconnect(object param)
        {
            SocketManagerType eType = (SocketManagerType)param;
            if (eType == SocketManagerType.SOCKET_COMBAT)
            {
                if (GetPanelWithType<LoadingPanel>() != null)
                {
                    LoadingPanel iLoadingPanel = GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"]);
                    iLoadingPanel.Hide();
                }
            }
        }

        /// <summary>
        /// The parameter is a result code: non-zero hides loading and shows error string 240, and
        /// zero continues with the SDK login using the platform user id and session id.
        /// </summary>
        private void _OnNotifyLoginChannelSuccess(object param)
        {
            Debug.Log("_OnNotifyLoginChannelSuccess:" + (int)param);
            if ((int)param != 0)
            {
                LoadingPanel iLoadingPanel = Instance.GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"], true);
                iLoadingPanel.Hide();

                MessageOKPanel iMessageOKPanel = Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"]);
                iMessageOKPanel.ShowMessage(UIHelper.getString(240), MessageTipType.Default);
            }
            else
            {
                var stParam = new stLoginParam();
                stParam.strName = ThirdPtfMgr.Instance.UserId;
                stParam.strPsw = ThirdPtfMgr.Instance.SessionId;
                stParam.serverIndex = ThirdPtfMgr.Instance.GetChannelType();
                stParam.strVersion = Device.getVersion();

                TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.UILogic_ChinaSDKLogin, stParam);
            }
        }

        private void _OnNotifyRequestCombatResult(object param)
        {
        }

        private void _OnNotifyServerCloseInfo(object param)
        {
            string notice = param as string;
            if (notice == null)
            {
                return;
            }
            // Shows the stop-service notice text; non-string parameters are ignored.
            Instance.GetPanel<StopServicePanel>(UIPrefabManager.UIDefine["StopServiceNoticePrefab"], true).Show(notice);
        }

        /// <summary>
        /// Returns early while a LoginPanel or RegisterPanel exists, using Unity's implicit bool on
        /// the lookup result.
        /// </summary>
        private void _OnLyLoginFinished(object param)
        {
            Debug.Log("_OnLyLoginFinished");
            if (Instance.GetPanelWithType<LoginPanel>() || Instance.GetPanelWithType<RegisterPanel>())
            {
                return;
            }
            // A non-zero result only hides the loading panel. Zero logs in with the stored
            // "UserName" and the AutoCode from LoginRegMgr_LY as password.
            if ((int)param != 0)
            {
                LoadingPanel iLoadingPanel = Instance.GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"], true);
                iLoadingPanel.Hide();
                return;
            }
            else
            {
                var stParam = new stLoginParam();
                stParam.serverIndex = ThirdPtfMgr.Instance.GetChannelType();
                stParam.strName = PlayerPrefs.GetString("UserName", string.Empty);
                stParam.strPsw = Instance.GetPanel<LoginRegMgr_LY>(UIPrefabManager.UIDefine["LoginRegMgr_LY"], true).AutoCode;
                stParam.strVersion = Device.getVersion();

                TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.UILogic_ChinaSDKLogin, stParam);
            }
        }

        /// <summary>
        /// Routes a finished HTTP download by the manager's user_target_type, compared against the
        /// simple type name of each target manager.
        /// </summary>
        private void _OnHttpDownloadResult(object param)
        {
            var mManager = param as HttpManager;
            if(mManager != null)
            {
                if (mManager.user_target_type == typeof(HttpDownLoadMgr).Name)
                {
                    // The callback runs first and the listener is removed afterwards, so each
                    // registered download callback fires once.
                    TSingleton<HttpDownLoadMgr>.GetInstance().InvokeEventCB(mManager.assetName, mManager);
                    TSingleton<HttpDownLoadMgr>.GetInstance().RemoveEventListener(mManager.assetName);
                }
                else if (mManager.user_target_type == typeof(SummonerIconMgr).Name)
                {
                    // Icon events are keyed as serverId_assetName, the same file name
                    // _OnUpdateSummonerIconResult writes locally.
                    string newPicName = mManager.serverId.ToString() + "_" + mManager.assetName;
                    TSingleton<SummonerIconMgr>.GetInstance().RaiseUIEvent(newPicName);
                    TSingleton<SummonerIconMgr>.GetInstance().RemoveEventListener(newPicName);
                }
               
            }
        }

        private void _OnClickExit()
        {
            Application.Quit();
        }

        /// <summary>
        /// Clears download state and reopens the update panel. When the server is not marked as
        /// China, the prefab name gets the "_AOA" suffix, so the resource registered under
        /// "UpdatePanel" is loaded under that suffixed name.
        /// </summary>
        private void _OnClickRetry()
        {
            TSingleton<HttpDownLoadMgr>.GetInstance().ClearData();
            string strUIDefineName = (UIPrefabManager.UIDefine["UpdatePanel"]);

            //非中文download
            if (TSingleton<ServerInfoManager>.GetInstance().IsChina == false)
            {
                strUIDefineName = strUIDefineName + "_AOA";
            }
            GetPanel<UpdatePanel>(strUIDefineName).ShowUpdate(true); 
        }

        private void _OnGetRankRewardAck(object param)
        {
            List<RankRewardArgs> rewards = param as List<RankRewardArgs>;
            if (rewards == null)
            {
                return;
            }
            else if (TSingleton<GameStateManager>.GetInstance().CurrentState == GameState.Main)
            {

            }
        }

        /// <summary>
        /// Resets the login listener flag, disposes game states and destroys every cached panel. It
        /// then asks GameHallScene to restart; DontRequireReceiver avoids an error when no
        /// StartGameOnFrameEnd receiver exists.
        /// </summary>
        private void _OnNotifyUserLogout(object param)
        {
            _isAddLoginListener = false;
            TSingleton<GameStateManager>.GetInstance().Dispose();
            _ClearAllPanel();
            if (GameHallScene.Instance)
            {//重新登陆
                GameHallScene.Instance.gameObject.SendMessage("StartGameOnFrameEnd", SendMessageOptions.DontRequireReceiver);
            }
        }

        /// <summary>
        /// Loads SelectServerPanel if needed and shows it whenever the server list is ready.
        /// </summary>
        private void _OnGetServerList(object param)
        {
            Debug.Log("_OnGetServerList");
            SelectServerPanel panel = GetPanel<SelectServerPanel>(UIPrefabManager.UIDefine["SelectServerPanel"]);
            panel.Show();
        }

        /// <summary>
        /// Icon ids below 10000 come from the default icon set; anything else is requested from
        /// SummonerIconMgr by server id and "id.jpg".
        /// </summary>
        public Texture2D GetSummonerIcon(int serverId, string strIcon)
        {
            // Convert.ToInt32 throws FormatException for non-numeric text; a null string converts
            // to 0 and so gets default icon 0.
            int iconId=Convert.ToInt32(strIcon);
            if(iconId < 10000)
            {
                return TextureResMgr.Instance.GetDefaultMasterIcon(iconId);
            }
            else
            {                
                Texture2D icon = TSingleton<SummonerIconMgr>.GetInstance().getIconTexture(serverId, strIcon + ".jpg");
                return icon;
            }
        }

        /// <summary>
        /// Default icons are shared and skipped. Any other texture is destroyed immediately with
        /// asset destruction allowed, so callers must not use it afterwards.
        /// </summary>
        public void DestroyTexture2D(Texture tex)
        {
            if (tex != null)
            {
                if (TextureResMgr.Instance.isInDefaultIconDic(tex))//默认图标不需要销毁
                {
                    return;
                }
                UnityEngine.Object.DestroyImmediate(tex, true);
            }
        }

        /// <summary>
        /// The parameter must be a string (a null passes through the cast). The dialog offers two
        /// buttons labelled from entries 434 and 64, and confirming opens the charge panel through
        /// _OnClickCharge.
        /// </summary>
        void _OnNotifyQuickJumpCharge(object param)
        {
            string chargeLess = (string)param;

            MessageCheckPanel mpanel = GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"]);

            mpanel.ShowMessage(chargeLess, UIHelper.getString(434), UIHelper.getString(64), _OnClickCharge);
        }

        /// <summary>
        /// Channels above 1000 first clear the SDK login flag. In the Game state the fight is torn
        /// down and relogin is routed to InitServer; otherwise GameManager logs the user out
        /// directly.
        /// </summary>
        void _OnNotifyLoginOut(object param)
        {
            int iChannel = ThirdPtfMgr.Instance.GetChannelType();
            if (iChannel > 1000)
            {
                ThirdPtfMgr.Instance.IsSDKLoginIn = false;
            }

            if (TSingleton<GameStateManager>.GetInstance().CurrentState == GameState.Game)
            {
                GameHallScene.ReLogin = true;
                LoadingLevelConfig.to_view = GameState.InitServer;
                TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.DestroyFight);
            }
            else
            {
                TSingleton<GameManager>.GetInstance().UserLogOut();
            }

            // The cached honor value is reset on every logout path.
            PlayerRankManager.CurrentHonorValue = 0;
        }
        //Appstore特殊需求内弹出框的需求
        void _OnNotifyGoToAppStar(object param)
        {
            string title = string.Empty;
            string message = UIHelper.getString(1147);
            string cancleButton = UIHelper.getString(1148);
            string appStarButton = UIHelper.getString(1149);
            string badButton = UIHelper.getString(1150);
            // The button string alternates the localized labels with the fixed tokens FiveStar,
            // BadStar and Ignore, and is handed to SysServer together with the name "ThirdPtfMgr".
            string appStarButtons = cancleButton + ",FiveStar," + appStarButton + ",BadStar,"+ badButton+",Ignore";
            
            SysServer.OpenAlertAction(title, message, "ThirdPtfMgr", appStarButtons);
        }
        //Appstore物理商店下载闪屏
        int _curDownSplashLanguage = 0;
        /// <summary>
        /// Prefix of the downloaded splash file names, and with ".jpg" the name of the splash image
        /// that is finally used.
        /// </summary>
        const string _splashIconName = "xgame_splash";
        
        /// <summary>
        /// Downloads a splash image for the current channel and language. It does nothing when no
        /// update list URL is stored.
        /// </summary>
        void _OnNotifyDownLoadNewSplash(object param)
        {
            string url = PlayerPrefs.GetString(GlobalDefine.GAME_UPDATELIST_URL, string.Empty);
            if (url != string.Empty)
            {
                // The language is recorded at request time so the completion callback can discard
                // a download made for an older language.
                _curDownSplashLanguage = TSingleton<LanguageManager>.GetInstance().GetCurLanguageId();
                // The base URL is everything before "norbevo". If the marker is missing, IndexOf
                // returns -1 and Substring throws.
                int index = url.IndexOf("norbevo");
                string sFullUrl;

                // Language 0 gets "start_pic/{channel}.jpg" and others
                // "start_pic/{channel}_{lang}.jpg". Example: channel 1101, language 2 fetches
                // ".../start_pic/1101_2.jpg" and saves it as "xgame_splash2.jpg".
                if (_curDownSplashLanguage == 0)
                {
                    sFullUrl = url.Substring(0, index) + "start_pic/" + ThirdPtfMgr.Instance.GetChannelType() + ".jpg";
                }
                else
                {
                    sFullUrl = url.Substring(0, index) + "start_pic/" + ThirdPtfMgr.Instance.GetChannelType() +"_"+_curDownSplashLanguage+ ".jpg";
                }

                TSingleton<HttpDownLoadMgr>.GetInstance().requestGetFile(sFullUrl,_splashIconName + _curDownSplashLanguage +".jpg", _OnDownLoadSplashSuc);
            }
        }

        /// <summary>
        /// Loads the pre-battle panel if it is not cached and shows it.
        /// </summary>
        void _OnNotifyShowPreBattle(object param)
        {
            PreBattlePreparePanel mPreBatPanel = Instance.GetPanel<PreBattlePreparePanel>(UIPrefabManager.UIDefine["PreBattlePreparePanel"], true);
            mPreBatPanel.Show();
        }

        //闪屏下载成功
        void _OnDownLoadSplashSuc(object _iconName, object param)
        {
            // The file name arrives as an object and is cast to string; files whose name lacks the
            // splash prefix are ignored.
            string iconName = (string)_iconName;
            if (iconName != null && iconName.Contains(_splashIconName))
            {
                string picName = Application.persistentDataPath + "/" + iconName;
                if (File.Exists(picName))
                {
                    // The downloaded file is promoted only if the language has not changed since
                    // the request. In every other case where the file exists it is deleted.
                    if (_curDownSplashLanguage == TSingleton<LanguageManager>.GetInstance().GetCurLanguageId())
                    {
                        try
                        {
                            // Overwrites the active splash, then copies the pending version number
                            // into the current version and stores the language, so both settings
                            // change only after a successful copy.
                            File.Copy(picName, Application.persistentDataPath + "/"+ _splashIconName + ".jpg", true);

                            int verNew = PlayerPrefs.GetInt(GlobalDefine.GAME_SPLASH_VER_NEW);
                            PlayerPrefs.SetInt(GlobalDefine.GAME_SPLASH_VER, verNew);
                            PlayerPrefs.SetInt(GlobalDefine.GAME_SPLASH_LANGUAGE, _curDownSplashLanguage);

                            File.Delete(picName);
                        }
                        catch (Exception)
                        {
                            // On any copy or settings failure the temporary download is still
                            // removed.
                            File.Delete(picName);
                        }
                    }
                    else
                    {
                        File.Delete(picName);
                    }
                }
            }
        }
        void _OnGoToAppStar()
        {
            // Opens the store URL supplied by ServerInfoManager.
            Application.OpenURL(TSingleton<ServerInfoManager>.GetInstance().AppStarUrl);
        }

        void _OnClickCharge()
        {
            // Loads the charge panel if needed and shows it.
            GetPanel<ChargePanel>(UIPrefabManager.UIDefine["ChargePanel"], true).Show();
        }

        // Extend for AfreecaTv
        void OnAfreecaChargeGiveChocolate(int chargeId)
        {
            // Converts the charge id into a count, reports it to the platform with the action
            // "buy", and shows the count in a present message.
            int chocolateCount = TSingleton<AfreecaMgr>.GetInstance().GetChocolateCount(chargeId);
            ThirdPtfMgr.Instance.AfreecaTv_reqgitf("buy", chocolateCount.ToString());

            // The count fills the {0} placeholder of UI string 987.
            string chocolateMsg = string.Format(UIStringHelper.GetUIStringInfo(987), chocolateCount);
            Instance.GetPanel<MessagePresentPanel>(UIPrefabManager.UIDefine["MessagePresentPanel"], true)
                .Show(string.Empty, MessagePresentPanel.PresentType.Chocolate, chocolateMsg);
        }

        /// <summary>
        /// How a stick placed over a button aligns to it; NULL keeps it on the button's centre.
        /// </summary>
        public enum HideWndAlign
        {
            HA_ALIGN_NULL = 0,
        }
    }
}
