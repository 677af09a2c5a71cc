/*
 * Language picker panel that highlights the current client language and switches to another one
 * after the player confirms. Awake takes the entry objects from XDataLanguagePanel. InitComponent
 * finds each entry's check mark and backgrounds and records which array slot holds which language,
 * InitData highlights the current language, and InitListener subscribes to UILogicManager events,
 * which are removed in OnDestroy. A click on a different language opens a confirmation box.
 * Confirming raises the change event and applies the change locally right away: the setting is
 * saved and the WaitReload coroutine reloads configuration, fonts and several systems. A
 * connection timeout shows one network error prompt, and its OK button resets the connection.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using selneRo.GameLogic.UILogic;
using cybeZo;
using selneRo.GameLogic.Others;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.RemoteScript;
using selneRo.GameLogic.Others.GemSystem;
using selneRo.GameLogic.Others.CorpsSystem;
using PlayerUIManager;

public class LanguagePanel : NGUIBasePanel
{
    /// <summary>
    /// All four object arrays are sized to this count, and index i in each refers to the same
    /// language entry.
    /// </summary>
    private const int maxLanguageType = 5;
    private GameObject[] objLanguageType = new GameObject[maxLanguageType];
    private GameObject[] objCheck = new GameObject[maxLanguageType];
    private GameObject[] objActiveBG = new GameObject[maxLanguageType];
    private GameObject[] ObjNoActiveBG = new GameObject[maxLanguageType];
        /// <summary>
        /// Maps each language to its slot in the object arrays, filled by SetLanguageObjID from the
        /// entry object names.
        /// </summary>
        private LanguageStruct sLanguage;

        /// <summary>
        /// Language id currently applied on the client; a click on this language does nothing.
        /// </summary>
        private int nowLanguageType;
    /// <summary>
    /// Language chosen by the most recent click, sent by RequestChangeLanguageType and applied by
    /// NotifyChangeLanguageTypeResult.
    /// </summary>
    private int _languageType = 3;
    /// <summary>
    /// Set while a network error prompt is open so that further timeouts do not open another one.
    /// </summary>
    private bool bReconnecting = false;

    /// <summary>
    /// Each field holds an array index. Fields for entries that are absent keep the default 0, so
    /// lookups for them land on slot 0.
    /// </summary>
    private struct LanguageStruct
    {
        public int En;
        public int ChS;
        public int ChT;
        public int Ja;
        public int Ko;
    }

    void Awake()
    {
        XDataLanguagePanel xDataLanguagePanel = GetComponent<XDataLanguagePanel>();
        if (xDataLanguagePanel != null)
        {
            this.enabled = xDataLanguagePanel.enabled;
            // Replaces the default array with the inspector-provided entries; the helper arrays
            // keep their length of five.
            objLanguageType = xDataLanguagePanel.objLanguageType;
        }

        Init();
    }

    void Init()
    {
        InitComponent();
        InitData();
        InitListener();
    }

    void InitComponent()
    {
        // Null entries are skipped, leaving their check and background slots null; the later null
        // checks rely on this.
        for (int i = 0; i < maxLanguageType; i++)
        {
            if (objLanguageType[i] == null)
            {
                continue;
            }
            
            Transform languageTrans = objLanguageType[i].transform;
            UIEventListener.Get(objLanguageType[i]).onClick = LanguageClick;
            // "Check" and "Bg/CheckMarkBg_1" are shown for the selected entry and "Bg/CheckMarkBg"
            // for the others, as SetObjActive and RestData show.
            Transform trans = languageTrans.FindChild("Check");
            if (trans != null)
            {
                objCheck[i] = trans.gameObject;
            }
            trans = languageTrans.FindChild("Bg/CheckMarkBg");
            if (trans != null)
            {
                ObjNoActiveBG[i] = trans.gameObject;
            }
            trans = languageTrans.FindChild("Bg/CheckMarkBg_1");
            if (trans != null)
            {
                objActiveBG[i] = trans.gameObject;
            }
            // The entry's object name ("En", "ChS", ...) decides which language the slot belongs
            // to.
            SetLanguageObjID(i, languageTrans.name);
        }
    }

    void InitData()
    {
        // Clears every highlight first, so that only the current language ends up highlighted.
        RestData();
        nowLanguageType = TSingleton<LanguageManager>.GetInstance().GetCurLanguageId();
        // The manager's name uses the "L_" forms matched in GetLanguageObjID, not the object names
        // used in SetLanguageObjID.
        int sLanguageID = GetLanguageObjID(TSingleton<LanguageManager>.GetInstance().GetCurLanguageName());
        SetObjActive(sLanguageID);
    }


    void InitListener()
    {
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.UI_EVENT_CHANGELANGUAGEDTYPERESULT, NotifyChangeLanguageTypeResult);
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.UI_EVENT_CONNECT_GAMESERVER_SUCESS, _OnConnectGameSuccess);
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.UI_EVENT_CONNECT_TIMEOUT, OnConnectTimeOut);
    }

    void RemoveListener()
    {
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.UI_EVENT_CHANGELANGUAGEDTYPERESULT, NotifyChangeLanguageTypeResult);
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.UI_EVENT_CONNECT_GAMESERVER_SUCESS, _OnConnectGameSuccess);
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.UI_EVENT_CONNECT_TIMEOUT, OnConnectTimeOut);
    }

    void OnEnable()
    { 
    }

    void OnDisable()
    {
    }

    void OnDestroy()
    {
        RemoveListener();
        RestData();
        
    }

    /// <summary>
    /// Maps the clicked entry's object name to a language type and a UI string id for that
    /// language's name. The prompt is built as string 771, then the language name, a newline and
    /// string 770. For an unknown name, _languageType keeps its previous value and the name string
    /// stays 765.
    /// </summary>
    void LanguageClick(GameObject go)
    {
        string message = UIStringHelper.GetUIStringInfo(771);
        int languageID = 765;
        switch (go.name)
        {
            case "En":
                _languageType = (int)ELanguageType.EN;
                languageID = 765;
                break;
            case "ChS":
                _languageType = (int)ELanguageType.ZH_CN;
                languageID = 768;
                break;
            case "ChT":
                _languageType = (int)ELanguageType.ZH_TW;
                languageID = 769;
                break;
            case "Ja":
                _languageType = (int)ELanguageType.JP;
                languageID = 766;
                break;
            case "Ko":
                _languageType = (int)ELanguageType.KO;
                languageID = 767;
                break;
            default:
                break;
        }
                message = message + UIStringHelper.GetUIStringInfo(languageID) + "\n";
        // Clicking the language already in use returns before any prompt is shown.
        if(nowLanguageType == _languageType)
        {
                        return;
        }
        string msgHint = message + UIStringHelper.GetUIStringInfo(770);
        // RequestChangeLanguageType runs only if the player confirms the message box.
        PlayerUIManager.UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"], true).ShowMessage(msgHint, RequestChangeLanguageType, MessageTipType.Long);
    }

    void SetLanguageObjID(int ID, string objName)
    {
        switch (objName)
        {
            case "En":
                sLanguage.En = ID;
                break;
            case "ChS":
                sLanguage.ChS = ID;
                break;
            case "ChT":
                sLanguage.ChT = ID;
                break;
            case "Ja":
                sLanguage.Ja = ID;
                break;
            case "Ko":
                sLanguage.Ko = ID;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Converts the manager's language name to a slot index; for example "L_Ja" gives the index of
    /// the entry object named "Ja". Unknown names fall back to the English slot.
    /// </summary>
    int GetLanguageObjID(string objName)
    {
        switch (objName)
        {
            case "L_En":
                return sLanguage.En;
            case "L_CHS":
                return sLanguage.ChS;
            case "L_CHT":
                return sLanguage.ChT;
            case "L_Ja":
                return sLanguage.Ja;
            case "L_Ko":
                return sLanguage.Ko;
            default:
                break;
        }
        return sLanguage.En;
    }

    /// <summary>
    /// ID comes from sLanguage, so it is always within 0..4; only the parts that exist are switched
    /// to the selected look.
    /// </summary>
    private void SetObjActive(int ID)
    {
        if (objCheck[ID] != null)
        {
            objCheck[ID].SetActive(true);
        }
        if (ObjNoActiveBG[ID] != null)
        {
            ObjNoActiveBG[ID].SetActive(false);
        }
        if (objActiveBG[ID] != null)
        {
            objActiveBG[ID].SetActive(true);
        }
    }

    /// <summary>
    /// Puts every entry back to the unselected look; also called on destroy.
    /// </summary>
    private void RestData()
    {
        for (int i = 0; i < maxLanguageType; i++)
        {
            if (objCheck[i] != null)
            {
                objCheck[i].SetActive(false);
            }
            if (ObjNoActiveBG[i] != null)
            {
                ObjNoActiveBG[i].SetActive(true);
            }
            if (objActiveBG[i] != null)
            {
                objActiveBG[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// The language is set on the manager before its name is read back, so the highlight follows
    /// the new language. nowLanguageType is then updated and stored under
    /// SettingDefine.LanguageType before the reload starts.
    /// </summary>
    void NotifyChangeLanguageTypeResult(object param)
    {
        RestData();
        
        //修改客户端语言设定
        TSingleton<LanguageManager>.GetInstance().setCurLanguageType(_languageType);
        int sLanguageID = GetLanguageObjID(TSingleton<LanguageManager>.GetInstance().GetCurLanguageName());
        SetObjActive(sLanguageID);
      
        nowLanguageType = _languageType;
        TSingleton<SystemSettingManager>.GetInstance().SaveSetting(SettingDefine.LanguageType, nowLanguageType);

        StartCoroutine(WaitReload());
    }

    /// <summary>
    /// Marks PlayerPrefs "AutoLoginOut" as 1 and shows the loading panel. It then waits for the
    /// configuration reload to finish before the third-party language, title fonts and the digit
    /// font are updated, so those steps see the new language. Only English and Korean load a
    /// replacement font; every other language clears UILabel.FontEn.
    /// </summary>
    IEnumerator WaitReload()
    {
        PlayerPrefs.SetInt("AutoLoginOut", 1);
        PlayerUIManager.UIManager.Instance.GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"], true).Show();
        yield return StartCoroutine(TSingleton<LanguageManager>.GetInstance().SynReLoadConfig());

        ThirdPtfMgr.Instance.SetLanguage(TSingleton<LanguageManager>.GetInstance().GetCurLanguageName());

        TitleFont.InitTitleFont();
        //大数字字体切换
        if (TSingleton<LanguageManager>.GetInstance().GetCurLanguageId() == (int)ELanguageType.EN)
        {
            GameObject FontGo = (GameObject)FS.LoadFromAssetBundle(null, "FontEn/brandon_reg");
            if(FontGo != null)
            {
                UILabel.FontEn = FontGo.GetComponent<UIFont>();
            }
        }
        else if (TSingleton<LanguageManager>.GetInstance().GetCurLanguageId() == (int)ELanguageType.KO)
        {
            GameObject FontGo = (GameObject)FS.LoadFromAssetBundle(null, "FontEn/ko");
            if (FontGo != null)
            {
                UILabel.FontEn = FontGo.GetComponent<UIFont>();
            }
        }
        else
        {
            UILabel.FontEn = null;
        }
        // After the UI event, the remote connection and gem system are disposed and the
        // streaming-channel info is set up again.
        DragPanelItemCreator.Instance.Dispose();
        PlayerUIManager.UIManager.Instance.GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"], true).Hide();
        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.UI_EVENT_NOTIFY_CHANGE_LANGUAGE, null);//语言切换完重载UILobby

        TSingleton<RemoteManager>.GetInstance().Dispose();
        TSingleton<GemSystem>.GetInstance().Dispose();

        InitSwicthLanguageData();
    }

        private void InitSwicthLanguageData()
        {
                // The AfreecaMgr singleton is enabled only for the one channel type 1205, then
                // re-initialised with the clan name and head image from ThirdPtfMgr.
                TSingleton<AfreecaMgr>.GetInstance().enabled = ThirdPtfMgr.Instance.GetChannelType() == 1205;
                string clanName = ThirdPtfMgr.Instance.s_AfreecaTv_ClanName;
                string headUrl = ThirdPtfMgr.Instance.s_AfreecaTv_clanhead;
                TSingleton<AfreecaMgr>.GetInstance().InitMyAfreecaInfo(clanName, headUrl);
        }

    /// <summary>
    /// The language is sent as a byte, and the client applies it at once without waiting for a
    /// reply.
    /// </summary>
    void RequestChangeLanguageType()
    {
        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.UI_EVENT_CHANGELANGAUGETYPE, (byte)_languageType);
        NotifyChangeLanguageTypeResult(null);
    }

    private void _OnConnectGameSuccess(object param)
    {
    }

    private void OnConnectTimeOut(object param)
    {
        // bReconnecting stays set until the prompt is confirmed, so only one error prompt shows at a time.
        if (!bReconnecting)
        {
            OnGameTimeOut();
        }
    }

    /// <summary>
    /// The flag is set before the prompt is raised and is cleared only in OkCallBack.
    /// </summary>
    void OnGameTimeOut()
    {
        Debug.Log("OnGameTimeOut.....");
        bReconnecting = true;
        MessageCallBackParam param = new MessageCallBackParam();
        param.message = UIHelper.getString((int)ECommonTipsId.RECONNECT_ERROR);
        param.callback = OkCallBack;
        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.UI_EVENT_SHOW_NETWORK_ERROR, param);
    }

    /// <summary>
    /// If a game socket still exists, it is disposed with auto-connect to the publish server
    /// enabled; otherwise a game-server reconnect starts. Either way a gray loading panel is shown
    /// and hidden after 5 seconds, whatever the outcome.
    /// </summary>
    void OkCallBack()
    {
        bReconnecting = false;
        if (TSingleton<RemoteManager>.GetInstance().gameSocket != null)
        {//重连时可能会存下gameSocket,出问题了，所以这里直接关闭
            TSingleton<SocketExceptionMgr>.GetInstance().IsAutoConnectPublishServer = true;
            TSingleton<RemoteManager>.GetInstance().Dispose();
        }
        else
        {
            TSingleton<RemoteManager>.GetInstance().ReConnectGameServer();
        }
        PlayerUIManager.UIManager.Instance.GetPanel<LoadingGrayPanel>(UIPrefabManager.UIDefine["LoadingGrayPanel"], true).Show();
        StartCoroutine(DelayHideLoading(5f));
    }

    IEnumerator DelayHideLoading(float t)
    {
        yield return new WaitForSeconds(t);
        PlayerUIManager.UIManager.Instance.GetPanel<LoadingGrayPanel>(string.Empty, true).Hide();
    }
}
