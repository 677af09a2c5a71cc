/*
 * Bridges the game and a native platform SDK reached through the static ThirdPtf class. Outbound
 * calls such as login, purchase, share and voice chat are forwarded to ThirdPtf. Inbound SDK
 * callbacks arrive as public methods taking one string. They split comma-separated payloads, store
 * session fields and PlayerPrefs flags, then invoke the NotifyHandler delegates or raise
 * UILogicManager events. The channel id is fetched once and cached, and much of the behaviour
 * branches on it. A stack of window ids and a per-frame timer decide whether the Escape key may
 * exit the game in Update.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager;
using ChannelConfigDataMgr = selneRo.Project.Assets.Scripts.DataManager.ChannelConfigDataMgr;
using selneRo.Project.Assets.Scripts.RemoteScript;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.GameLogic;
using selneRo.Project.Assets.Scripts.GameLogic.FriendSystem;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.GameLogic.UILogic.GameHallLogic;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.Project.UIScript;
using ChargeType = selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent;
using selneRo.GameLogic.Others.CharactorInfoSystem;

public class ThirdPtfMgr : MonoBehaviour
{
    /// <summary>
    /// _yyb_type through _yyb_pfKey are filled only on channel 1120, from items 2 to 7 of the
    /// payload in SDKLoginIn or UpdateYYBInfo; on other channels they keep these defaults.
    /// </summary>
    private int _yyb_type = 0;
    /// <summary>
    /// _userId and _sessionId come from items 0 and 1 of the SDK login payload; the UserId setter
    /// can also overwrite _userId.
    /// </summary>
    private string _userId = string.Empty;
    private string _sessionId = string.Empty;
    private string _yyb_openkey = string.Empty;
    private string _yyb_pay_token = string.Empty;
    private string _yyb_appid = string.Empty;
    private string _yyb_pf = string.Empty;
    private string _yyb_pfKey = string.Empty;
    /// <summary>
    /// Set only in SDKInitFinished and never cleared; ShowLoginView refuses to open the SDK login
    /// until it is true.
    /// </summary>
    private bool _isInit = false;
    /// <summary>
    /// Set true by SDKLoginIn and false by SDKLoginOut, but IsSDKLoginIn ignores it for channels up
    /// to 1001.
    /// </summary>
    private bool _isSDKLoginIn = false;
    private int _curPurchaseProId = 0;
    /// <summary>
    /// -1 means the SDK has not been asked yet; GetChannelType fills it once and OnChannelIdChanged
    /// may replace it later.
    /// </summary>
    private int _curChannelType = -1;
    /// <summary>
    /// Read only by SDKPurchaseFinished on channel 1205 to size the gift request, so it must hold
    /// the item before the purchase completes.
    /// </summary>
    public int m_chargeitem = 0;
    public bool bCreateRole = false;
    public bool bLoginFaceBook = false;
    /// <summary>
    /// Static gate: FB login and logout callbacks refresh the LoginNoticePanel button only while
    /// this is true.
    /// </summary>
    public static bool bShowLoginNotice = false;
    /// <summary>
    /// Seconds since the last ResetKeyCheck or ResetKeyCheckOnly, grown in Update each frame;
    /// IsSupportKeyBack needs more than 0.5 and IsSupportKeyBack1 more than 0.09.
    /// </summary>
    public float _last_timeoff_back = 0.0f;
    /// <summary>
    /// When true, both back-key gates return false whatever the stack holds.
    /// </summary>
    public bool bOffAllKeyCheck = false;  // 关闭所有的按键查询

    /// <summary>
    /// Most callbacks below invoke their handler with null rather than the SDK payload;
    /// OnSDKAccountBind, OnSDKPurchaseFinished and the per-user voice listeners do pass text on.
    /// </summary>
    public delegate void NotifyHandler(string text);

    public NotifyHandler OnSDKInitFinished;
    public NotifyHandler OnSDKLoginIn;
    public NotifyHandler OnSDKLoginOut;
    public NotifyHandler OnSDKAccountBind;
    public NotifyHandler OnSDKPurchaseFinished;
    public NotifyHandler OnWxSDKShareFinished;
    public NotifyHandler OnStopRecordSuc;
    public NotifyHandler OnStartRecordFail;

    /// <summary>
    /// Used here only for ShowToolBar's default place, eToolBarAtTopRight (2).
    /// </summary>
    enum eToolBarPlace
    {
        eToolBarAtTopLeft = 1,
        eToolBarAtTopRight = 2,
        eToolBarAtMiddleLeft = 3,
        eToolBarAtMiddleRight = 4,
        eToolBarAtBottomLeft = 5,
        eToolBarAtBottomRight = 6
    }

    /// <summary>
    /// Publishing channels (GetChannelType) that let the player bind his account with the
    /// store's own sign-in. Like the other publisher channels they log in through the publisher
    /// (ids from 1101 on).
    /// </summary>
    public enum XSdkChannelType
    {
        Android_Google_Play = 1201,
        iOS_TW_JALVOTRA = 1401,
        iOS_JALVOTRA = 1402,
        iOS_JP_ValraVo = 1501,
    }

    /// <summary>
    /// Publishing channels the charge rows tell apart (GetChannelType), the same channels and
    /// values as ThirdPtfLocationType: LOCAL is the SDK's 0, the game's own charge.
    /// </summary>
    public enum ChannelType
    {
        CHANNEL_LOCAL = (int)selneRo.GameLogic.Others.ChargeSystem.ThirdPtfLocationType.THIRD_PTF_NONE,
        CHANNEL_YYB_M = (int)selneRo.GameLogic.Others.ChargeSystem.ThirdPtfLocationType.THIRD_PTF_YYB_ANDROID,
        CHANNEL_MYCARD_TW = (int)selneRo.GameLogic.Others.ChargeSystem.ThirdPtfLocationType.THIRD_PTF_TAIWAN_MM,
        CHANNEL_MYCARD_HK = (int)selneRo.GameLogic.Others.ChargeSystem.ThirdPtfLocationType.THIRD_PTF_TAIWAN_GASH,
        CHANNEL_MYCARD_HK2 = (int)selneRo.GameLogic.Others.ChargeSystem.ThirdPtfLocationType.THIRD_PTF_TAIWAN_ONESTORE,
        CHANNEL_RALEWAY = (int)selneRo.GameLogic.Others.ChargeSystem.ThirdPtfLocationType.THIRD_PTF_TAIWAN_WR,
    }

    /// <summary>
    /// Holds no state; each call forwards to the static ThirdPtf.VoiceHelper. Awake creates the one
    /// instance and getVoiceHelper returns it.
    /// </summary>
    public class VoiceHelper
    {
        public void Init()
        {
            ThirdPtf.VoiceHelper.Init();
        }

        public void Login(string userId)
        {
            ThirdPtf.VoiceHelper.Login(userId);
        }

        public void Logout()
        {
            ThirdPtf.VoiceHelper.Logout();
        }

        public void EnterRoom(long roomId)
        {
            ThirdPtf.VoiceHelper.EnterRoom(roomId);
        }

        public void LeaveRoom()
        {
            ThirdPtf.VoiceHelper.LeaveRoom();
        }

        public void StartTalk(bool bRealTime)
        {
            ThirdPtf.VoiceHelper.StartTalk(bRealTime);
        }

        public void StopTalk()
        {
            ThirdPtf.VoiceHelper.StopTalk();
        }

        public void ReqRoomList()
        {
            ThirdPtf.VoiceHelper.ReqRoomList();
        }

        public void ReqBlockList()
        {
            ThirdPtf.VoiceHelper.ReqBlockList();
        }

        public void OnlyWifiDownload(bool value)
        {
            ThirdPtf.VoiceHelper.OnlyWifiDownload(value);
        }

        public void StopPlay()
        {
            ThirdPtf.VoiceHelper.StopPlay();
        }

        public void Block(string userId)
        {
            ThirdPtf.VoiceHelper.Block(userId);
        }

        public void Unblock(string userId)
        {
            ThirdPtf.VoiceHelper.Unblock(userId);
        }

        public void UpdateFriends(string userIds)
        {
            ThirdPtf.VoiceHelper.UpdateFriends(userIds);
        }
    }

    private VoiceHelper mVoiceHelper;
    /// <summary>
    /// These three maps hold at most one handler per user id; adding again replaces it, and
    /// removing sets the entry to null but keeps the key.
    /// </summary>
    private Dictionary<string, NotifyHandler> mReceiveVoiceListeners = new Dictionary<string, NotifyHandler>();
    public NotifyHandler OnReqBlockList;
    public NotifyHandler OnAutoStopTalk;
    public NotifyHandler OnBlockedBy;
    private Dictionary<string, NotifyHandler> mBlockedListeners = new Dictionary<string, NotifyHandler>();
    private Dictionary<string, NotifyHandler> mUnblockedListeners = new Dictionary<string, NotifyHandler>();

    public NotifyHandler OnVoiceLogin;
    public NotifyHandler OnVoiceEnterRoom;
    public NotifyHandler OnVoiceLeaveRoom;

    /// <summary>
    /// Pushes the window id unless it is already on top, so the same window registering twice in a
    /// row adds one entry: 5 then 5 gives [5], but 5, 7, 5 gives [5, 7, 5]. It also stops a pending
    /// WaitAndChange so bCheckBackKey is not flipped later.
    /// </summary>
    public void SetCheckKeyBack(int id, string name)
    {
        if (_stack_backs.Count >= 1)
        {
            int id_last = _stack_backs.Peek();
            if (id_last == id)
            {
                return;
            }
        }

        _stack_backs.Push(id);
        StopCoroutine("WaitAndChange");
    }

    /// <summary>
    /// Update passes true here after handling Escape; WaitAndChange also sets the flag true after a
    /// delay.
    /// </summary>
    public void SetCloseKeyBack(bool b)
    {
        bCheckBackKey = b;
    }

    /// <summary>
    /// Restarts the back-key timer and pops the top entry without comparing it to id, so it removes
    /// whichever window is on top; on an empty stack only the timer resets.
    /// </summary>
    public void ResetKeyCheckOnly(int id, string name)
    {
        _last_timeoff_back = 0.0f;
        if (_stack_backs.Count >= 1)
        {
            _stack_backs.Pop();
        }
    }

    public void ClearAllCheckKeyWindow()
    {
        _stack_backs.Clear();
    }

    public int GetCheckKeyWindowCount()
    {
        return _stack_backs.Count;
    }

    /// <summary>
    /// Same effect as ResetKeyCheckOnly: timer restart plus an unconditional pop of the top window
    /// id.
    /// </summary>
    public void ResetKeyCheck(int id, string name)
    {
        _last_timeoff_back = 0.0f;
        if (_stack_backs.Count >= 1)
        {
            _stack_backs.Pop();
        }
    }

    /// <summary>
    /// Re-enables the Escape check in Update after waitTime seconds; SetCheckKeyBack stops it by
    /// name.
    /// </summary>
    IEnumerator WaitAndChange(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        bCheckBackKey = true;
    }

    /// <summary>
    /// Third condition of the Escape test in Update, next to IsSupportKeyBack1 and the key release.
    /// </summary>
    private bool bCheckBackKey = true;
    /// <summary>
    /// Checked by both back-key gates; while false neither gate passes.
    /// </summary>
    private bool bSupportKeyBack = true;
    public bool bBattleEnd = true;

    /// <summary>
    /// Gate for a window's own back handling. It is false during the tutorial, when key checks are
    /// off, or within 0.5 s of the last reset. Otherwise it is true when the stack is empty or id
    /// is on top. Example: stack [3, 8] after 0.6 s gives true for 8 and false for 3.
    /// </summary>
    public bool IsSupportKeyBack(int id)
    {
        if (cybeZo.TSingleton<NewComerSystem>.GetInstance().TeachIsEnd == false)
            return false;

        if (bOffAllKeyCheck == true)
        {
            return false;
        }

        if (bSupportKeyBack == false)
        {
            return false;
        }

        if (_last_timeoff_back > 0.5f)
        {
            if (_stack_backs.Count >= 1)
            {
                int id1 = _stack_backs.Peek();
                if (id1 == id)
                {
                    return true;
                }
                return false;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Gate for the global exit in Update. It does not check the tutorial, and it passes only when
    /// no window id is stacked and more than 0.09 s have passed since the last reset. Any
    /// registered window therefore blocks the exit dialog.
    /// </summary>
    public bool IsSupportKeyBack1()
    {
        if (bOffAllKeyCheck == true)
        {
            return false;
        }

        if (bSupportKeyBack == false)
        {
            return false;
        }

        if (_last_timeoff_back > 0.09f)
        {
            if (_stack_backs.Count >= 1)
            {
                return false;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Window ids in open order; the top one owns the back key.
    /// </summary>
    private Stack<int> _stack_backs = new Stack<int>();

    /// <summary>
    /// The first instance becomes Instance and survives scene loads; any later copy destroys its
    /// own GameObject at once, so only the first instance's listeners and state are used.
    /// </summary>
    void Awake()
    {
        if (Instance != null)
        {
            DestroyImmediate(this.gameObject);
        }
        else
        {
            Instance = this;

            mReceiveVoiceListeners = new Dictionary<string, NotifyHandler>();
            mBlockedListeners = new Dictionary<string, NotifyHandler>();
            mUnblockedListeners = new Dictionary<string, NotifyHandler>();
            mVoiceHelper = new VoiceHelper();

            DontDestroyOnLoad(this.gameObject);
        }
    }

    // Use this for initialization
    void Start()
    {
        // Clears flags a previous session may have left, such as bj_notifygift set by
        // AfreecaTv_Info and AutoLoginOut read by OnClickMsg; ShowLoginView clears the same four
        // keys.
        PlayerPrefs.DeleteKey("GuideBegin");
        PlayerPrefs.DeleteKey("GameLogin");
        PlayerPrefs.DeleteKey("bj_notifygift");
        PlayerPrefs.DeleteKey("AutoLoginOut");
        // Share results from the server stop the sendShareSuc retries, and a server kick shows the
        // kick dialog.
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.UI_CTRLEVENT_WX_SHARE_RESULT, OnNotifyWeChatShareResult);
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.UI_CTRLEVENT_TICK_OFF, OnNotifyTickOffByServer);
        // FriendSystem pulls the list built by FbFriendInfo through this callback.
        FriendSystem.Instance.RequestFBFriendListCallBack = GetFbFriendList;

        TSingleton<ServerInfoManager>.GetInstance().IsChina = false;

        // Restores the FB login state saved by FBLoginInComplete and FBLoginOutComplete; any
        // stored value other than 0 counts as logged in.
        if (PlayerPrefs.GetInt("fblogin", 0) == 0)
        {
            bLoginFaceBook = false;
        }
        else
        {
            bLoginFaceBook = true;
        }
    }

    /// <summary>
    /// Channel 1 always passes. Channels 1000 to 1100 pass only when the device type is not in the
    /// list below. All other channels compare the device score with Five2FiveLimit. Example: limit
    /// 60 passes with score 60 and fails with 59.
    /// </summary>
    public bool CheckDeviceScore()
    {
        int channelId = GetChannelType();

        if (channelId == 1)
        {
            return true;
        }

        if (channelId >= 1000 && channelId < 1101)
        {
            Device.eDeviceType[] deviceTypeGRP =
            {
                Device.eDeviceType.Device_Generic,
                Device.eDeviceType.Device_iPhone1G,
                Device.eDeviceType.Device_iPhone3G,
                Device.eDeviceType.Device_iPhone3Gs,
                Device.eDeviceType.Device_iPod1G,
                Device.eDeviceType.Device_iPod2G,
                Device.eDeviceType.Device_iPad1G,

                Device.eDeviceType.Device_htc,
                Device.eDeviceType.Device_kindle,
                Device.eDeviceType.Device_motorola,
                Device.eDeviceType.Device_Nexus,
                Device.eDeviceType.Device_samsung,
                Device.eDeviceType.Device_xiaomi,
                Device.eDeviceType.Device_Coolpad,
                Device.eDeviceType.Device_Huawei,
                Device.eDeviceType.Device_Mid,
                Device.eDeviceType.Device_Sony,
                Device.eDeviceType.Device_LG
            };

            // The device type id is compared with the int value of each listed enum member; the
            // first match ends the search.
            int dt = Device.GetDeviceTypeId();
            bool isGRP = false;

            for (int i = 0; i < deviceTypeGRP.Length; ++i)
            {
                if (dt == (int)deviceTypeGRP[i])
                {
                    isGRP = true;
                    break;
                }
            }

            if (!isGRP)
            {
                return true;
            }

            return false;
        }

        int score = DeviceScore.Instance.GetScore();

        if (TSingleton<ServerInfoManager>.GetInstance().Five2FiveLimit <= score)
        {
            return true;
        }

        return false;
    }

    public void SetPhpIpPort(string ip, string port)
    {
        ThirdPtf.SetPhpIpPort(ip, port);
    }

    public string GetLoginIp()
    {
        return ThirdPtf.GetLoginIp();
    }

    public string GetLoginPort()
    {
        return ThirdPtf.GetLoginPort();
    }

    public void SDKInit()
    {
        ThirdPtf.SDKInit();
    }

    /// <summary>
    /// Opens the SDK login view only after init. The reconnect below runs either way, whenever
    /// publishSocket is missing or disconnected.
    /// </summary>
    public void ShowLoginView()
    {
        PlayerPrefs.DeleteKey("GuideBegin");
        PlayerPrefs.DeleteKey("GameLogin");
        PlayerPrefs.DeleteKey("bj_notifygift");
        PlayerPrefs.DeleteKey("AutoLoginOut");

        if (_isInit)
        {
            ThirdPtf.ShowLoginView();
        }
        else
        {
            Debug.Log("ShowLoginView error not init");
        }

        if (null == TSingleton<RemoteManager>.GetInstance().publishSocket || !TSingleton<RemoteManager>.GetInstance().publishSocket.Isconnected())
        {
            Debug.Log("RemoteManager- ReConnectGameServer");
            TSingleton<RemoteManager>.GetInstance().ReConnectServer();
        }
    }

    public void SetAutoRotation(bool isAuto)
    {
        ThirdPtf.SetAutoRotation(isAuto);
    }

    /// <summary>
    /// The default place is 2, eToolBarAtTopRight; SDKLoginIn calls this with the defaults.
    /// </summary>
    public void ShowToolBar(int place = (int)eToolBarPlace.eToolBarAtTopRight, bool isUseOld = true)
    {
        ThirdPtf.ShowToolBar(place, isUseOld);
    }

    public void HideToolBar()
    {
        ThirdPtf.HideToolBar();
    }

    public void ShowHelp()
    {
        ThirdPtf.ShowHelp();
    }

    /// <summary>
    /// Maps game language codes to SDK codes: "L_Ja" becomes "ja", while any unlisted code, such as
    /// "L_En", or null falls through to "en".
    /// </summary>
    public void SetLanguage(string lan)
    {
        if (lan == "L_CHS")
        {
            lan = "chs";
        }
        else if (lan == "L_CHT")
        {
            lan = "cht";
        }
        else if (lan == "L_Ja")
        {
            lan = "ja";
        }
        else if (lan == "L_Ko")
        {
            lan = "ko";
        }
        else
        {
            lan = "en";
        }

        ThirdPtf.SetLanguage(lan);
    }

    public string GetLocLanguage()
    {
        return ThirdPtf.GetLocLanguage();
    }

    public string GetSdkLanguage()
    {
        return ThirdPtf.GetSdkLanguage();
    }

    /// <summary>
    /// Caches the SDK's answer; if the SDK itself returns -1, the next call asks it again.
    /// </summary>
    public int GetChannelType()
    {
        if (_curChannelType == -1)
        {
            _curChannelType = ThirdPtf.GetChannelType();
        }

        return _curChannelType;
    }

    public void SubmitExtendData(string dataType, string data)
    {
        ThirdPtf.SubmitExtendData(dataType, data);
    }

    public string UserId
    {
        get { return _userId; }
        set { _userId = value; }
    }

    public string SessionId
    {
        get { return _sessionId; }
    }

    public int YYB_Type
    {
        get { return _yyb_type; }
    }

    public string YYB_OpenKey
    {
        get { return _yyb_openkey; }
    }

    public string YYB_PayToken
    {
        get { return _yyb_pay_token; }
    }

    public string YYB_AppId
    {
        get { return _yyb_appid; }
    }

    public string YYB_Pf
    {
        get { return _yyb_pf; }
    }

    public string YYB_PfKey
    {
        get { return _yyb_pfKey; }
    }

    public bool IsInit
    {
        get { return _isInit; }
    }

    public int CurPurchaseProId
    {
        get { return _curPurchaseProId; }
        set { _curPurchaseProId = value; }
    }

    /// <summary>
    /// Channels up to 1001, including 0 and 1, always report logged in; others report the flag from
    /// SDKLoginIn and SDKLoginOut. The setter writes the flag even when the getter ignores it.
    /// </summary>
    public bool IsSDKLoginIn
    {
        get
        {
            if (GetChannelType() <= 1001)
            {
                return true;
            }

            return _isSDKLoginIn;
        }
        set { _isSDKLoginIn = value; }
    }

    public void LogOut()
    {
        ThirdPtf.LogOut();
    }

    public void Purchase(string data)
    {
        ThirdPtf.Purchase(data);
    }

    public void SendImgToWx(string name, string text, string imgPath)
    {
        ThirdPtf.SendImgToWx(name, text, imgPath);
    }

    public void CopyInviteCode(string code)
    {
        ThirdPtf.CopyInviteCode(code);
    }

    public void SaveImageToAlbum(string imgpath)
    {
        ThirdPtf.SaveImageToAlbum(imgpath);
    }

    public void SendLinkToWx(string url, string imgpath, string title, string desc)
    {
        ThirdPtf.SendLinkToWx(url, imgpath, title, desc);
    }

    /// <summary>
    /// Reports the character logout before closing the SDK. The account id passed here is only a
    /// fallback, because EventNotifyLogoutChar builds its own id when UserData exists.
    /// </summary>
    public void ExitSDK()
    {
        EventNotifyLogoutChar(cybeZo.TSingleton<UserData>.GetInstance().accountId + string.Empty);
        ThirdPtf.exitSDK();
    }

    public void AfreecaTv_reqgitf(string award_type, string award_cnt)
    {
        ThirdPtf.AfreecaTv_reqgitf(award_type, award_cnt);
    }

    public void AfreecaTv_setclan()
    {
        ThirdPtf.AfreecaTv_setclan();
    }

    public void AccountBind()
    {
        ThirdPtf.AccountBind();
    }

    public void GoogleLogOut()
    {
        ThirdPtf.GoogleLogout();
    }

    public string s_AfreecaTv_ClanName = string.Empty;
    public string s_AfreecaTv_Id = string.Empty;
    public bool b_AfreecaTv_Master = false;
    public string s_AfreecaTv_NickName = string.Empty;
    public string s_AfreecaTv_head = string.Empty;
    public string s_AfreecaTv_clanhead = string.Empty;

    /// <summary>
    /// A clan name shorter than 3 characters only sets the "bj_notifygift" flag and returns; a null
    /// ClanName throws. NickName is stored from the argument.
    /// </summary>
    public void AfreecaTv_Info(string ClanName, string Id, bool Master, string NickName, string head, string clanhead)
    {
        // Enabled before the length check, so a short clan name leaves AfreecaMgr enabled; on the
        // full path InitAfreeca resets it by channel.
        TSingleton<AfreecaMgr>.GetInstance().enabled = true;
        if (ClanName.Length < 3)
        {
            Debug.Log("AfreecaTv_Info bj_notifygift  ");
            PlayerPrefs.SetInt("bj_notifygift", 1);
            return;
        }
        Debug.Log("AfreecaTv_Info bjName  ");
        s_AfreecaTv_ClanName = ClanName;
        s_AfreecaTv_Id = Id;
        b_AfreecaTv_Master = Master;
        s_AfreecaTv_NickName = NickName;

        s_AfreecaTv_head = head;
        s_AfreecaTv_clanhead = clanhead;

        // The clan name and clan icon url persist under "bjName" and "bjiconUrl" for later
        // sessions.
        PlayerPrefs.SetString("bjName", s_AfreecaTv_ClanName);
        PlayerPrefs.SetString("bjiconUrl", s_AfreecaTv_clanhead);
        InitAfreeca();
        TSingleton<AfreecaMgr>.GetInstance().NotifyMyAfreecaChanged(s_AfreecaTv_ClanName, clanhead);
    }

    bool mIsInitAfreecaInfo = false;
    /// <summary>
    /// Enables AfreecaMgr only on channel 1205, then hands it the clan name and icon url stored by
    /// AfreecaTv_Info.
    /// </summary>
    private void InitAfreeca()
    {
        Debug.Log(string.Format("ChannelID ={0}...bjName ={1}", GetChannelType(), s_AfreecaTv_ClanName));
        TSingleton<AfreecaMgr>.GetInstance().enabled = (GetChannelType() == 1205);
        string name = s_AfreecaTv_ClanName;
        string url = s_AfreecaTv_clanhead;
        TSingleton<AfreecaMgr>.GetInstance().InitMyAfreecaInfo(name, url);
    }

    public void FBInviteComplete(string param)
    {
        Debug.Log("ThirdPtfMgr FBInviteComplete");
    }

    /// <summary>
    /// The payload "hide_warn" only hides the warning panel and keeps the FB login state. Any other
    /// payload clears the login flag, saves 0 under "fblogin", and refreshes the notice button if
    /// that panel is shown.
    /// </summary>
    public void FBLoginOutComplete(string param)
    {
        if (param == "hide_warn")
        {
            if (PlayerUIManager.UIManager.Instance.GetPanel<WarningPanel>(UIPrefabManager.UIDefine["WarningPanelPrefab"], true) != null)
            {
                PlayerUIManager.UIManager.Instance.GetPanel<WarningPanel>(UIPrefabManager.UIDefine["WarningPanelPrefab"], true).Hide();
            }
            return;
        }

        Debug.Log("ThirdPtfMgr FBLoginOutComplete");
        bLoginFaceBook = false;
        PlayerPrefs.SetInt("fblogin", 0);
        if (bShowLoginNotice == true && PlayerUIManager.UIManager.Instance.GetPanel<LoginNoticePanel>(UIPrefabManager.UIDefine["LoadingPanel"], true) != null)
        {
            PlayerUIManager.UIManager.Instance.GetPanel<LoginNoticePanel>(UIPrefabManager.UIDefine["LoadingPanel"], true).ResetFbButton();
        }
    }

    /// <summary>
    /// The SDK streams one message per call by code: 1 updates the player's own name and picture, 2
    /// starts a new list, 3 adds one friend, and 4 sends all collected names to CharInfoSystem.
    /// Other codes are ignored. Escaped "\/" in urls becomes "/", so "a\/b" turns into "a/b".
    /// </summary>
    public void FbFriendInfo(int code, string name, string url, string data)
    {
        //IOS MAC统一url传双斜杠
        Debug.Log("ThirdPtfMgr FbFriendInfo");
        if (code == 1)// private
        {
            url = url.Replace("\\/", "/");
            TSingleton<CharInfoSystem>.GetInstance().RequestUpdateFbInfo(name, url); ;
        }
        else if (code == 2)//list begin
        {
            _FbFriendlist.Clear();
        }
        else if (code == 3)//list item
        {
            url = url.Replace("\\/", "/");
            FaceBookFriendData fdata = new FaceBookFriendData();
            fdata.Name = name;
            fdata.Icon = url;
            _FbFriendlist.Add(fdata);
        }
        else if (code == 4)//list done
        {
            // ss only builds the comma-joined log line; ul carries the names sent to the server.
            List<string> ul = new List<string>();
            string ss = string.Empty; ;

            for (int i = 0; i < _FbFriendlist.Count; i++)
            {
                ul.Add(_FbFriendlist[i].Name);
                ss += _FbFriendlist[i].Name;
                ss += ",";
            }
            Debug.Log(ss);
            TSingleton<CharInfoSystem>.GetInstance().RequestUpdateFbFriendList(ul.ToArray());
        }
    }

    private List<FaceBookFriendData> _FbFriendlist = new List<FaceBookFriendData>();
    /// <summary>
    /// Returns the live list, not a copy, so callers see later clears and additions from
    /// FbFriendInfo.
    /// </summary>
    public List<FaceBookFriendData> GetFbFriendList()
    {
        Debug.Log(string.Format("GetFbFriendList {0}", _FbFriendlist.Count));
        return _FbFriendlist;
    }

    /// <summary>
    /// Expects "code,name,url,data". Fewer than four fields logs an error, fields after the fourth
    /// are ignored, and a comma inside a name shifts the fields. int.Parse throws on a non-numeric
    /// code, and a null payload is ignored.
    /// </summary>
    public void FbFriendInfoIos(string param)
    {
        if (param != null)
        {
            string[] items = param.Split(',');

            if (items.Length < 4)
            {
                Debug.LogError("FbFriendInfoIos fail");
                return;
            }
            FbFriendInfo(int.Parse(items[0]), items[1], items[2], items[3]);
        }
    }

    /// <summary>
    /// Saves the login under "fblogin" and a per-account "&lt;accountId&gt;fbconnect" key, then
    /// asks for the bind reward on every call.
    /// </summary>
    public void FBLoginInComplete(string param)
    {
        Debug.Log("ThirdPtfMgr FBLoginInComplete");
        bLoginFaceBook = true;
        PlayerPrefs.SetInt("fblogin", 1);
        PlayerPrefs.SetString(cybeZo.TSingleton<UserData>.GetInstance().accountId + "fbconnect", "ok");
        if (bShowLoginNotice == true && PlayerUIManager.UIManager.Instance.GetPanel<LoginNoticePanel>(UIPrefabManager.UIDefine["LoadingPanel"], true) != null)
        {
            PlayerUIManager.UIManager.Instance.GetPanel<LoginNoticePanel>(UIPrefabManager.UIDefine["LoadingPanel"], true).ResetFbButton();
        }
        TSingleton<CharInfoSystem>.GetInstance().RequestBindAccountAward();
    }

    /// <summary>
    /// When UserData exists, the id sent is charId followed by ServerIDString(serverId), and
    /// accountid is ignored; the three notifiers below build it the same way.
    /// </summary>
    public void EventNotifyCreateChar(string accountid, string accountname, string serverid)
    {
        string userId = accountid;
        if (cybeZo.TSingleton<UserData>.GetInstance() != null)
        {
            userId = string.Format("{0}{1}", cybeZo.TSingleton<UserData>.GetInstance().charId, UIStringHelper.ServerIDString(cybeZo.TSingleton<UserData>.GetInstance().serverId));
        }
        ThirdPtf.EventNotifyCreateChar(userId, accountname, serverid);
    }

    public void EventNotifyLoginChar(string accountid, string accountname, string serverid, string levelid)
    {
        string userId = accountid;
        if (cybeZo.TSingleton<UserData>.GetInstance() != null)
        {
            userId = string.Format("{0}{1}", cybeZo.TSingleton<UserData>.GetInstance().charId, UIStringHelper.ServerIDString(cybeZo.TSingleton<UserData>.GetInstance().serverId));
        }
        ThirdPtf.EventNotifyLoginChar(userId, accountname, serverid, levelid);
        // Saves the same combined id that was reported to the SDK.
        PlayerPrefs.SetString("Account", userId);
    }

    public void EventNotifyLogoutChar(string accountid)
    {
        string userId = accountid;
        if (cybeZo.TSingleton<UserData>.GetInstance() != null)
        {
            userId = string.Format("{0}{1}", cybeZo.TSingleton<UserData>.GetInstance().charId, UIStringHelper.ServerIDString(cybeZo.TSingleton<UserData>.GetInstance().serverId));
        }
        ThirdPtf.EventNotifyLogoutChar(userId);
    }

    public void EventNotifyLevelUpChar(string accountid, string level)
    {
        string userId = accountid;
        if (cybeZo.TSingleton<UserData>.GetInstance() != null)
        {
            userId = string.Format("{0}{1}", cybeZo.TSingleton<UserData>.GetInstance().charId, UIStringHelper.ServerIDString(cybeZo.TSingleton<UserData>.GetInstance().serverId));
        }
        ThirdPtf.EventNotifyLevelUpChar(userId, level);
    }

    public void EventNotifyCustom(string identy, int value)
    {
        ThirdPtf.EventNotifyCustom(identy, value);
    }

    public void ShowEvaluate()
    {
        ThirdPtf.ShowEvaluate();
    }

    private void OnClickExit()
    {
        Application.Quit();
    }

    // Update is called once per frame
    void Update()
    {
        _last_timeoff_back += Time.deltaTime;
        if (Instance == null)
        {
            return;
        }

        int token = Instance.GetChannelType();
        if (IsSupportKeyBack1() && (Input.GetKeyUp(KeyCode.Escape) && bCheckBackKey))
        {
            if (token <= 1001 || cybeZo.TSingleton<ChannelConfigDataMgr.ChannelConfigDataMgr>.GetInstance().IsInDict("UseGameExit", token.ToString()))
            {
                PlayerUIManager.UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"], true).ShowMessage(UIHelper.getString(241), OnClickExit, MessageTipType.Default);
            }
            else
            {
                Instance.ExitSDK();
            }
            SetCloseKeyBack(true);
        }
    }

    /// <summary>
    /// _isInit must be set before ShowLoginView, which refuses otherwise. Channels listed under
    /// "NoShowLoginAfterInitFinished" skip the automatic login view, while rotation is turned off
    /// and listeners are notified in all cases.
    /// </summary>
    public void SDKInitFinished(string param)
    {
        _isInit = true;
        int token = Instance.GetChannelType();
        if(!cybeZo.TSingleton<ChannelConfigDataMgr.ChannelConfigDataMgr>.GetInstance().IsInDict("NoShowLoginAfterInitFinished", token.ToString()))
        {
             ShowLoginView();
        }
        SetAutoRotation(false);
        if (OnSDKInitFinished != null)
        {
            OnSDKInitFinished(null);
        }
    }

    /// <summary>
    /// Replaces the cached channel. A non-numeric or out-of-range value keeps the previous one,
    /// while Convert.ToInt32 turns a null payload into channel 0.
    /// </summary>
    public void OnChannelIdChanged(string param)
    {
        try
        {
            _curChannelType = Convert.ToInt32(param);
            Debug.Log("OnChannelIdChanged changed suc!");
        }
        catch (Exception)
        {
            Debug.LogError("OnChannelIdChanged error param");
            return;
        }
    }

    public void SDKAccountBind(string param)
    {
        if (OnSDKAccountBind != null)
        {
            OnSDKAccountBind(param);
        }
    }

    /// <summary>
    /// Expects "userId,sessionId" plus optional fields; fewer than two items logs an error and
    /// changes nothing.
    /// </summary>
    public void SDKLoginIn(string param)
    {
        if (param != null)
        {
            string[] item = param.Split(',');
            if (item.Length < 2)
            {
                Debug.LogError("sdk login fail");
                return;
            }

            _userId = item[0];
            _sessionId = item[1];

            // Both flags reset to 0 and become 1 only with at least four items, when item 2 is
            // exactly "need_bind" or item 3 exactly "is_gs"; "u1,s1,need_bind,x" gives need_bind 1
            // and is_gs 0.
            PlayerPrefs.SetInt("need_bind", 0);
            PlayerPrefs.SetInt("is_gs", 0);

            if (item.Length >= 4)
            {
                if (item[2] == "need_bind")
                {
                    PlayerPrefs.SetInt("need_bind", 1);
                }

                if (item[3] == "is_gs")
                {
                    PlayerPrefs.SetInt("is_gs", 1);
                }
            }

            // Channel 1120 reads items 2 to 7, so its payload needs at least eight items and a
            // numeric item 2; items 2 and 3 are the same fields the flag check above reads.
            if (GetChannelType() == 1120)
            {
                _yyb_type = Convert.ToInt32(item[2]);
                _yyb_openkey = item[3];
                _yyb_pay_token = item[4];
                _yyb_appid = item[5];
                _yyb_pf = item[6];
                _yyb_pfKey = item[7];
            }

            // For these channels the SDK's login ip and port become the server address used by
            // ServerInfoManager.
            if (GetChannelType() >= 1101 || GetChannelType() == 1009)
            {
                Debug.Log("Php login suc ret ip:" + GetLoginIp() + "port:" + GetLoginPort());
                TSingleton<ServerInfoManager>.GetInstance().PhpRetIp = GetLoginIp();
                TSingleton<ServerInfoManager>.GetInstance().PhpRetPort = GetLoginPort();
            }

            // Toolbar and flag are set before the listeners run, so they already see IsSDKLoginIn
            // as true.
            ShowToolBar();
            _isSDKLoginIn = true;

            if (OnSDKLoginIn != null)
            {
                OnSDKLoginIn(null);
            }
            if (GetChannelType() == 1205)
            {
                PlayerUIManager.UIManager.Instance.GetPanel<WarningTvPanel>("UIPrefab/MainInterface/WarningPanel_Tv", true).Show();
            }
        }
    }

    /// <summary>
    /// Only the flag is cleared; user, session and channel 1120 fields keep their last values.
    /// </summary>
    public void SDKLoginOut(string param)
    {
        _isSDKLoginIn = false;

        if (OnSDKLoginOut != null)
        {
            OnSDKLoginOut(null);
        }
    }

    /// <summary>
    /// Purchase listeners get the SDK's order data, as channel 1120's event does. Channel 1205 asks for
    /// gifts sized by m_chargeitem, so that must be set before the purchase starts.
    /// </summary>
    public void SDKPurchaseFinished(string param)
    {
        // Listeners get the raw payload first, then the channel-specific steps run.
        if (OnSDKPurchaseFinished != null)
        {
            OnSDKPurchaseFinished(param);
        }

        if (GetChannelType() == 1120)
        {
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(ChargeType.UI_CTRLEVENT_YYB_PAYSUCC, param);
        }

        if (GetChannelType() == 1205)
        {
            // The chocolate count for m_chargeitem is used twice, for the gift request and again
            // for the dialog title.
            int count = cybeZo.TSingleton<AfreecaMgr>.GetInstance().GetChocolateCount(m_chargeitem);
            Instance.AfreecaTv_reqgitf("buy", count.ToString());
            string title = string.Format(UIStringHelper.GetUIStringInfo(987), cybeZo.TSingleton<AfreecaMgr>.GetInstance().GetChocolateCount(m_chargeitem));
            PlayerUIManager.UIManager.Instance.GetPanel<MessagePresentPanel>(UIPrefabManager.UIDefine["MessagePresentPanel"], true).Show(string.Empty, MessagePresentPanel.PresentType.Chocolate, title, null);
        }
    }

    public void StopRecordSuc(string param)
    {
        Debug.Log("StopRecordSuc");
        if (OnStopRecordSuc != null)
        {
            OnStopRecordSuc(null);
        }
    }

    public void StartRecordFail(string param)
    {
        Debug.Log("StartRecordFail");
        if (OnStartRecordFail != null)
        {
            OnStartRecordFail(null);
        }
    }

    /// <summary>
    /// False while a share waits for the server's result; OnWxShareResult clears it and
    /// OnNotifyWeChatShareResult with 0 sets it.
    /// </summary>
    bool bNotifyShareSuc = true;

    /// <summary>
    /// With the flag false, it waits 1 s and raises share success once. It then checks every 5 s
    /// and raises again only while the flag is still false and the game socket is connected. With
    /// no reply and a live socket, events come at 1 s, 6 s, 11 s and so on.
    /// </summary>
    IEnumerator sendShareSuc()
    {
        if (!bNotifyShareSuc)
        {
            yield return new WaitForSeconds(1.0f);
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.UI_CTRLEVENT_SHARE_WORLD_SUC, null);
        }
        while (!bNotifyShareSuc)
        {
            yield return new WaitForSeconds(5.0f);
            if (!bNotifyShareSuc && TSingleton<RemoteManager>.GetInstance().gameSocket != null && TSingleton<RemoteManager>.GetInstance().gameSocket.Isconnected())
            {
                TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.UI_CTRLEVENT_SHARE_WORLD_SUC, null);
            }
        }
    }

    /// <summary>
    /// Parses the same payload layout as SDKLoginIn. On channel 1120 it also sends the refreshed
    /// fields to the server, read back through Instance with _isNewPlayer fixed at 2; the payload
    /// then needs at least eight items.
    /// </summary>
    public void UpdateYYBInfo(string param)
    {
        if (param != null)
        {
            string[] item = param.Split(',');
            if (item.Length < 2)
            {
                Debug.LogError("UpdateYYBInfo fail");
                return;
            }

            _userId = item[0];
            _sessionId = item[1];

            if (GetChannelType() == 1120)
            {
                _yyb_type = Convert.ToInt32(item[2]);
                _yyb_openkey = item[3];
                _yyb_pay_token = item[4];
                _yyb_appid = item[5];
                _yyb_pf = item[6];
                _yyb_pfKey = item[7];

                stYYBUserInfoParam p = default(stYYBUserInfoParam);
                p._yyb_openId = ThirdPtfMgr.Instance.UserId;
                p._yyb_type = (byte)ThirdPtfMgr.Instance.YYB_Type;
                p._yyb_openkey = ThirdPtfMgr.Instance.YYB_OpenKey;
                p._yyb_pay_token = ThirdPtfMgr.Instance.YYB_PayToken;
                p._isNewPlayer = 2;
                p._yyb_pf = ThirdPtfMgr.Instance.YYB_Pf;
                p._yyb_pfKey = ThirdPtfMgr.Instance.YYB_PfKey;
                TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.UI_CTRLEVENT_REQ_UPDATE_YYB_USERINFO, p);
            }
        }
    }

    /// <summary>
    /// Non-"ch" SDK languages get one success event at once, and every language then restarts the
    /// delayed retries too.
    /// </summary>
    public void OnWxShareResult(string param)
    {
        Debug.Log("ThirdPtfMgr OnWxShareResult");
        if (GetSdkLanguage() != "ch")
        {
            // 国际海外特供版Facebook分享不做延时提示
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.UI_CTRLEVENT_SHARE_WORLD_SUC, null);
        }
        // The flag must be false before StartCoroutine, because the coroutine checks it at once
        // when started.
        bNotifyShareSuc = false;
        StopCoroutine("sendShareSuc");
        StartCoroutine("sendShareSuc");

        if (OnWxSDKShareFinished != null)
        {
            OnWxSDKShareFinished(null);
        }
    }

    /// <summary>
    /// Confirm action of the kick dialog; it acts only on channel 1205 while "AutoLoginOut" is 0,
    /// which Start and ShowLoginView reset. It exits the SDK, then runs BjPanel.WaitReload, adding
    /// that component only if missing.
    /// </summary>
    private void OnClickMsg()
    {
        if (GetChannelType() == 1205)
        {
            int tmpnotify = PlayerPrefs.GetInt("AutoLoginOut", 0);
            if (tmpnotify == 0)
            {
                ExitSDK();
                BjPanel temp = gameObject.GetComponent<BjPanel>();
                if (temp == null)
                {
                    temp = gameObject.AddComponent<BjPanel>();
                }
                StartCoroutine(temp.WaitReload());
            }
        }
    }

    /// <summary>
    /// The event payload is ignored; the message is UI string 558 and its button calls OnClickMsg.
    /// </summary>
    public void OnNotifyTickOffByServer(object param)
    {
        PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(558), OnClickMsg, MessageTipType.Default);
    }

    /// <summary>
    /// The payload is cast to int; only 0 ends the retries, and any other value leaves sendShareSuc
    /// running.
    /// </summary>
    private void OnNotifyWeChatShareResult(object param)
    {
        if ((int)param == 0)
        {
            bNotifyShareSuc = true;
            StopCoroutine("sendShareSuc");
        }
    }

    /// <summary>
    /// FiveStar, BadStar and Ignore report grades 0, 1 and 2; only the first two open AppStarUrl.
    /// </summary>
    public void FiveStar()
    {
        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.UI_CTRLEVENT_REPORT_GRADE, 0);
        Application.OpenURL(cybeZo.TSingleton<ServerInfoManager>.GetInstance().AppStarUrl);
    }

    public void BadStar()
    {
        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.UI_CTRLEVENT_REPORT_GRADE, 1);
        Application.OpenURL(cybeZo.TSingleton<ServerInfoManager>.GetInstance().AppStarUrl);
    }

    public void Ignore()
    {
        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.UI_CTRLEVENT_REPORT_GRADE, 2);
    }

    public VoiceHelper getVoiceHelper()
    {
        return this.mVoiceHelper;
    }

    /// <summary>
    /// A second add for the same user replaces the earlier handler instead of combining both.
    /// </summary>
    public void addReceiveVoiceListener(string userId, NotifyHandler handler)
    {
        Debug.Log("ThirdPtfMgr addReceiveVoiceListener ");
        if (!mReceiveVoiceListeners.ContainsKey(userId))
        {
            mReceiveVoiceListeners.Add(userId, handler);
        }
        else
        {
            mReceiveVoiceListeners[userId] = handler;
        }
    }

    /// <summary>
    /// The handler argument is not compared; whatever handler is registered for userId is cleared.
    /// </summary>
    public void removeReceiveVoiceListener(string userId, NotifyHandler handler)
    {
        if (mReceiveVoiceListeners.ContainsKey(userId))
        {
            mReceiveVoiceListeners[userId] = null;
        }
    }

    /// <summary>
    /// Forwards msg only to a registered, non-null handler for that user; unknown ids are ignored.
    /// </summary>
    public void callOnReceiveVoiceListener(string userId, string msg)
    {
        Debug.Log("ThirdPtfMgr callOnReceiveVoiceListener " + userId + " " + msg);
        if (mReceiveVoiceListeners.ContainsKey(userId) && mReceiveVoiceListeners[userId] != null)
        {
            mReceiveVoiceListeners[userId](msg);
        }
    }

    public void addOnBlockedListener(string userId, NotifyHandler handler)
    {
        Debug.Log("ThirdPtfMgr addOnBlockedListener " + userId);
        if (!mBlockedListeners.ContainsKey(userId))
        {
            mBlockedListeners.Add(userId, handler);
        }
        else
        {
            mBlockedListeners[userId] = handler;
        }
    }

    public void removeOnBlockedListener(string userId, NotifyHandler handler)
    {
        Debug.Log("ThirdPtfMgr removeOnBlockedListener " + userId);
        if (mBlockedListeners.ContainsKey(userId))
        {
            mBlockedListeners[userId] = null;
        }
    }

    public void callOnBlockedListener(string userId)
    {
        Debug.Log("ThirdPtfMgr callOnBlockedListener " + userId);
        if (mBlockedListeners.ContainsKey(userId) && mBlockedListeners[userId] != null)
        {
            // Blocked and unblocked handlers receive the user id itself as their text.
            mBlockedListeners[userId](userId);
        }
    }

    public void addOnUnblockedListener(string userId, NotifyHandler handler)
    {
        Debug.Log("ThirdPtfMgr addOnUnblockedListener " + userId);
        if (!mUnblockedListeners.ContainsKey(userId))
        {
            mUnblockedListeners.Add(userId, handler);
        }
        else
        {
            mUnblockedListeners[userId] = handler;
        }
    }

    public void removeOnUnblockedListener(string userId, NotifyHandler handler)
    {
        Debug.Log("ThirdPtfMgr removeOnUnblockedListener " + userId);
        if (mUnblockedListeners.ContainsKey(userId))
        {
            mUnblockedListeners[userId] = null;
        }
    }

    public void callOnUnblockedListener(string userId)
    {
        Debug.Log("ThirdPtfMgr callOnUnblockedListener " + userId);
        if (mUnblockedListeners.ContainsKey(userId) && mUnblockedListeners[userId] != null)
        {
            mUnblockedListeners[userId](userId);
        }
    }

    /// <summary>
    /// Set by the first Awake; Update and several callbacks reach the manager through it.
    /// </summary>
    public static ThirdPtfMgr Instance;
    public static LoadingPanel warn_load;
}
