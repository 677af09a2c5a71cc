using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.IO;

using cybeZo;
using AbMgr;
using selneRo.Others;
using Assets.GameScripts.IOS;
using selneRo.GameLogic.Others.PackageSystem;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.UIScript;
using selneRo.GameLogic.GameStrategy;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.RemoteScript;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.UIDataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.GameHallScript;
using selneRo.Project.Assets.Scripts.UIDataManager;
using Assets.GameScripts.Others;
using selneRo.GameLogic.Others;

public class GameHallScene : CHallSceneBase
{
	static private GameHallScene mInstance = null;
    public static bool ReLogin = false;
    public static GameHallScene Instance
    {
        get
        {
            return mInstance;
        }
    }   
    private enum HTTPState
    {
        None,
        Error,
        OK,
    }
    private HTTPState mHttpState = HTTPState.None;
    private string mHttpUrl = string.Empty;
    private float mHttpGetTime = 15f;
    private bool m_Pinging = false;
    private static int m_sChannelType = 1;
    private static string m_sRetIp = string.Empty;
    private static string m_sRetPort = string.Empty;
    private void OnLoadDataResComplete(string str)
    {
        AwakeStart();
    }
    private void OnLoadConfigSuc(string str)
    {
        sdkLanguageProcess();
        AbMgr.AbResMgr.Instance().LoadDataResAb(new cybeZo.NotifyHandlerString(OnLoadDataResComplete),true, LanguageManager.GetInstance().GetCurLanguageName());
    }
    private static int m_reqCount = 0;
	private static bool m_bInit = false;
	void Awake()
	{
		DevDebug.Log("GameHallScene:Awake");
        ServerInfoManager.GetInstance().IsChina = false;
		SetIosDefualtQuality();
        UILabel.ChangeName = "SimHei";
		Application.targetFrameRate = 45;
		if(!m_bInit)
		{
			FS.Init();
			//路径
			if (Application.platform == RuntimePlatform.WindowsPlayer)
				CFileManager.s_ifsExtractPath = Application.dataPath + "/Res";
			else
				CFileManager.s_ifsExtractPath = Application.persistentDataPath + "/Res";

			DevDebug.Log("LoadResourceConfig:" + CFileManager.s_ifsExtractPath);
			Singleton<GameUpdateSystem>.GetInstance().InitVersion();
		}
        else
        {
            AbMgr.AbResMgr.Instance().resetLoading();
        }
		FS.IS_TEACHLOAD = true;
        DevDebug.Log("FS.IS_AB == " + FS.IS_AB);
		ServerInfoManager.GetInstance().Simple = false;
		if(!m_bInit && (FS.IS_AB || FS.IS_LitUpdate))
		{
            StartCoroutine(ABModePreLoad());
		}
        else
        {
            sdkLanguageProcess();
            AwakeStart();
        }
		if (!FS.IS_TEACHLOAD)
		{
			PlayerPrefs.SetInt("NeedUpdates", 0);
		}
	}
    IEnumerator ABModePreLoad()
    {
        while (!ABDependenceDataMgr.GetInstance().inOk)
        {
            yield return null;
        }
        AbMgr.AbResMgr.Instance().PreLoadConfigAb(new cybeZo.NotifyHandlerString(OnLoadConfigSuc));
    }
	public void AwakeStart()
	{
		if(!m_bInit)
		{
#if UNITY_ANDROID
            DevProfiler.G_Delegate_PssMem = new Delegate_PssMem(Device.GetPssMem);
            GameObject go = GameObject.FindGameObjectWithTag("SoundController");
            if (go && go.GetComponent<galvaTra.Audio.AudioControllerDelegate>() == null)
            {
                go.AddComponent<galvaTra.Audio.AudioControllerDelegate>();
            }

            ZapyaAndroid.Instance.m_LanImp = new LanImpAndroid();
#endif

            GameManager.GetInstance().InitGame();

			GameStateManager.GetInstance();
            PlayerUIManager.UIManager.Instance.Init();
            ABDependenceDataMgr tempDt = ABDependenceDataMgr.GetInstance();
			m_bInit = true;
		}
		mInstance = this;
		//创建装备模型预览摄像机
		WeaponViewCamera.Create();
		TreasureViewCamera.Create();


        UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.ReqPublicGateFromDGate, OnRequestPublicGate);
        UIEventManager.Instance.AddEventListener(UIEventDefine.NormalEvent.Http_GetPublishGateSuc, _OnHttpGetPublishGateSuc);
        LoginProcessor.Bind(this.gameObject);

        if(FS.IS_AB||FS.IS_LitUpdate)
        {
            preGameStart();
        }
        RemoteManager.GetInstance().OffLine = false;
    }

    void preGameStart()
    {
        LanguageManager.GetInstance().ChannelId = ThirdPtfMgr.Instance.GetChannelType();
        ThirdPtfMgr.Instance.SetLanguage(LanguageManager.GetInstance().GetCurLanguageName()); 
        if (ServerInfoManager.GetInstance().GetPublisGate() == null)
        {
            m_sChannelType = ThirdPtfMgr.Instance.GetChannelType();
            ServerInfo phpServerInfo;
            ServerInfoManager.GetInstance().GetServerInfo("Public", out phpServerInfo);         
            OnRequestPublicGate(phpServerInfo.Ip);
            return;
        }

        if (ThirdPtfMgr.Instance != null)
        {
            ThirdPtfMgr.Instance.OnSDKInitFinished = OnSDKInitFinished;
            ThirdPtfMgr.Instance.OnSDKLoginIn = OnSDKLoginIn;
            ThirdPtfMgr.Instance.OnSDKLoginOut = OnSDKLoginOut;
        }

        if (ThirdPtfMgr.Instance.IsInit == false)
        {
            ThirdPtfMgr.Instance.SDKInit();
        }
        else
        {
            if (ThirdPtfMgr.Instance != null)
            {
                if (ThirdPtfMgr.Instance.IsSDKLoginIn)
                {
                    ThirdPtfMgr.Instance.ShowToolBar(2, true);
                }
            }

            gameStart();
            if (UserData.GetInstance().UserLoginState == false)
            {
                if (!(RemoteManager.GetInstance().gameSocket != null && RemoteManager.GetInstance().gameSocket.Isconnected()))
                {
                    RemoteManager.GetInstance().ConnectPublishServer();
                }
            }
            else
            {
                if (RemoteManager.GetInstance().gameSocket == null || !RemoteManager.GetInstance().gameSocket.Isconnected())
                {
                    RemoteManager.GetInstance().ReConnectGameServer();
                }
            }
        }
        StartCoroutine(SendHeart(RemoteManager.GetInstance().HEARTNEEDTIME*3));
    }

	void gameStart()
	{
        PlayerUIManager.UIManager.Instance.GetPanel<LoginRegMgr_LY>(UIPrefabManager.UIDefine["LoginRegMgr_LY"], true).Show();
        if (GameStateManager.GetInstance().CurrentState == GameState.NULL)
        {
            GameStateManager.GetInstance().ChangeState(GameState.LOGIN);
        }
        else if(GameStateManager.GetInstance().CurrentState == GameState.LOADING)
        {
            GameStateManager.GetInstance().ChangeState(GameState.LOBBY);
        }

        PlayerUIManager.UIManager.Instance.GetPanel<BroadcastPanel>(UIPrefabManager.UIDefine["BroadcastPrefab"], true).Show(BroadcastPanel.BroadcastType.Vertical);
	}
	
	
	void Start () 
	{
		DevDebug.Log("GameHallScene:Start");

        if (!FS.IS_AB && !FS.IS_LitUpdate)
        {
            preGameStart();
        }
	}

    void StartGameOnFrameEnd()
    {
        StartCoroutine("_StartGameOnFrameEnd");
    }

    IEnumerator _StartGameOnFrameEnd()
    {
        yield return new WaitForEndOfFrame();
        Destroy(gameObject.GetComponent<LoginProcessController>());
        LoginProcessor.Bind(this.gameObject);
        LoginProcessController.SetBackground(true);
        gameStart();
        if (ThirdPtfMgr.Instance.GetChannelType() <= 1001)
        {
            if (RemoteManager.GetInstance().gameSocket == null || !RemoteManager.GetInstance().gameSocket.Isconnected())
            {
                RemoteManager.GetInstance().ConnectPublishServer();
            }
        }
    }

    IEnumerator delayStartGame()
    {
        yield return new WaitForSeconds(0.5f);
        gameStart();
        if (ThirdPtfMgr.Instance.GetChannelType() <= 1001)
        {
            if (RemoteManager.GetInstance().gameSocket == null || !RemoteManager.GetInstance().gameSocket.Isconnected())
            {
                RemoteManager.GetInstance().ConnectPublishServer();
            }
        }
    }
   
    void OnSDKInitFinished(string param)
    {
        StartCoroutine(delayStartGame());
    }

    void OnSDKLoginIn(string param)
    {
        Debug.Log("OnSDKLoginIn");
        RemoteManager.GetInstance().ConnectPublishServer();
    }

    IEnumerator delayLogOut()
    {
        yield return new WaitForSeconds(0.5f);
        Debug.Log("UserLogOut");
        GameManager.GetInstance().UserLogOut();
        
    }

    void OnSDKLoginOut(string param)
    {
        Debug.Log("OnSDKLoginOut");
        StartCoroutine(delayLogOut());
    }

    void OnRequestPublicGate(object param)
    {
        try
        {
            m_reqCount = 0;

            mHttpGetTime = Time.realtimeSinceStartup;
            this.mHttpUrl = param as string;
            HttpWebRequest myRequest = HttpWebRequest.Create(this.mHttpUrl) as HttpWebRequest;
            myRequest.BeginGetResponse(new System.AsyncCallback(ResponseCallback), myRequest);
        }
        catch (WebException ex)
        {
            Debug.Log(ex.Message);
        }
    }

    void _OnHttpGetPublishGateSuc(object param)
    {
        ThirdPtfMgr.Instance.SetPhpIpPort(m_sRetIp, "80");
        Debug.Log("ThirdPtfMgr setPhpIpPort ip:" + m_sRetIp + " port:" + 80);
        preGameStart();
    }

    void ResponseCallback(IAsyncResult ar)
    {
        try
        {
            m_reqCount++;
            HttpWebRequest request = ar.AsyncState as HttpWebRequest;
            if (request == null)
                return;
            HttpWebResponse resp = (HttpWebResponse)request.EndGetResponse(ar);

            if (resp.StatusCode != HttpStatusCode.OK)
            {
                resp.Close();
                mHttpState = HTTPState.Error;
                return;
            }

            mHttpState = HTTPState.OK;
            Stream respStream = resp.GetResponseStream();
            StreamReader readStream = new StreamReader(respStream);
            string result = readStream.ReadToEnd().ToString();
            LitJson.JsonData jd = LitJson.JsonMapper.ToObject(result);

            string data1 = (string)jd["gate1"];
            string data2 = (string)jd["gate2"];
            string data3 = (string)jd["gate3"];
            string[] addr = data1.Split(':');
            int port = 0;
                        
            if (addr.Length == 2 && int.TryParse(addr[1], out port))
            {
                Debug.Log("gate1" + addr[1]);
                ServerInfoManager.GetInstance().AddGate(addr[0], port);
                m_sRetIp = addr[0];
                m_sRetPort = port.ToString();

                UIEventManager.Instance.RaiseAsyncEvent(UIEventDefine.NormalEvent.Http_GetPublishGateSuc , null);
                return;//为了节省流量,如果第一个ip成功就没有必要发送后面两个了
            }
            addr = data2.Split(':');
            port = 0;
            if (addr.Length == 2 && int.TryParse(addr[1], out port))
            {
                Debug.Log("gate2" + addr[1]);
                ServerInfoManager.GetInstance().AddGate(addr[0], port);
                m_sRetIp = addr[0];
                m_sRetPort = port.ToString();

                UIEventManager.Instance.RaiseAsyncEvent(UIEventDefine.NormalEvent.Http_GetPublishGateSuc , null);
                return;
            }
            addr = data3.Split(':');
            port = 0;
            if (addr.Length == 2 && int.TryParse(addr[1], out port))
            {
                Debug.Log("gate3" + addr[1]);
                ServerInfoManager.GetInstance().AddGate(addr[0], port);
                m_sRetIp = addr[0];
                m_sRetPort = port.ToString();

                UIEventManager.Instance.RaiseAsyncEvent(UIEventDefine.NormalEvent.Http_GetPublishGateSuc , null);
            }
        }
        catch (WebException ex)
        {
            Debug.Log(ex.Message);
            mHttpState = HTTPState.Error;
        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message);
            mHttpState = HTTPState.Error;
        }
    }
	void OnLevelWasLoaded()
	{
		DevDebug.LogWarning("OnLevelWasLoaded:" + Application.loadedLevelName);
		if(LoadingLevelConfig.to_view == GameState.LOBBY)
		{ 
			StartCoroutine(WaitChangeState());
		}
		else if(LoadingLevelConfig.to_view == GameState.SCENE_COMBAT)
		{
            LevelInfoManager.GetInstance().PlayerTeamID = 1;
            CombatDataRemoteManager.GetInstance().MapMode = CombatMapMode.LOCAL;
			GameStateManager.GetInstance().ChangeState(GameState.COMBAT);
			UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.BACK_LOBBY, null);

			//切换场景处理
			GameHallScene.ReLogin = false;
		}
		else if (LoadingLevelConfig.to_view == GameState.SCENE_BROKEN)
		{
			GameStateManager.GetInstance().ChangeState(LoadingLevelConfig.to_view);
			GameHallScene.ReLogin = false;
		}
	}

	IEnumerator WaitChangeState()
	{
		while(GameObject.Find("UI Root (2D)") == null)
		{
			yield return null;
		}
		GameStateManager.GetInstance().ChangeState(LoadingLevelConfig.to_view);

		//切换场景处理
		if(GameHallScene.ReLogin)
		{
			GameHallScene.ReLogin = false;
			GameManager.GetInstance().UserLogOut();
		}
	}

	void FixedUpdate()
	{
		if(mInstance == null)
			return;
		
        GameStateManager.GetInstance().Update();
		GameManager.GetInstance().FixedUpdate();
		UIEventManager.Instance.Update(Time.time);
        HttpTextureManager.GetInstance().FixedUpdate();        

        PromoteActivityMgr.GetInstance().ScanPromote();
        HallClockSystem.GetInstance().FixUpdate();
    }
	void OnClickExit()
	{
		Application.Quit();
	}

    void Update()
    {
        if (mHttpState == HTTPState.Error)
        {
            mHttpState = HTTPState.None;
            string cdnTitle = UIHelper.getString(1253);
            string cdnContent = UIHelper.getString(1252);
            string cdnName1 = Application.persistentDataPath + "/ServerConfigFiles";
            string cdnName2 = "UserData";            
            selneRo.GameLogic.UILogic.MessageCallBackParam param = new selneRo.GameLogic.UILogic.MessageCallBackParam();
            param.message = UIHelper.getString(242);
            param.callback = OkHttpCallBack;
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.Message_Normal, param);
            PostCDNState(15000);
        }
        if (mHttpState == HTTPState.OK)
        {
            mHttpState = HTTPState.None;
            int milliseconds = (int)((Time.realtimeSinceStartup - mHttpGetTime) * 1000);
            if ( milliseconds > 1000)
            {
                PostCDNState(milliseconds);
            }
        }
    }
    void OnApplicationQuit()
    {
        
		if(mInstance == null)
			return;
        GameStateManager.GetInstance().Dispose();
        GameManager.GetInstance().Dispose();
    }
    void OnApplicationPause (bool paused)   
    {
		if(mInstance == null)
			return;

        if (!paused)    
        {
        }
    }

	void OnDestroy()
	{
		if(mInstance == null)
			return;

		Debug.Log("GameHallScene:OnDestroy");
		GameHallManager.GetInstance().Dispose();
        HeroPictureManager.Instance.ClearAll();
        HonorImageManager.Instance.Dispose();
		TextureResMgr.Instance.Dispose();
        TalentPictureManager.Instance.Dispose();
        RewardPictureManager.Instance.Dispose();
        DragPanelItemCreator.Instance.Dispose();
        UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.ReqPublicGateFromDGate, OnRequestPublicGate);
        UIEventManager.Instance.RemoveEventListener(UIEventDefine.NormalEvent.Http_GetPublishGateSuc, _OnHttpGetPublishGateSuc);
		mInstance = null;
	}
	IEnumerator SendHeart(float fTime)
	{
		while(true)
		{
			yield return new WaitForSeconds(fTime);
			RemoteManager.GetInstance().GetServerTime();
		}
	}

	void OkHttpCallBack()
	{
		try
		{
            if (m_reqCount > 2)
            {
                m_reqCount = 0;
                SetDefault();
                return;
            }
            

			HttpWebRequest myRequest = HttpWebRequest.Create(this.mHttpUrl)
				as HttpWebRequest;
			myRequest.BeginGetResponse(new AsyncCallback(ResponseCallback), myRequest);
		}
		catch (WebException ex)
		{
			Debug.Log(ex.Message);
		}
	}
	
	void OnOffLineCallBack()
	{
		Application.LoadLevel("OffLineHallScene");
	}
    
    void SetDefault()
    {
        ServerInfo serverInfo;
        if (ServerInfoManager.GetInstance().GetServerInfo("DGate", out serverInfo))
        {
            mHttpState = HTTPState.OK;
            int port = serverInfo.Port;
            ServerInfoManager.GetInstance().AddGate(serverInfo.Ip, port);
            m_sRetIp = serverInfo.Ip;
            m_sRetPort = port.ToString();
            UIEventManager.Instance.RaiseAsyncEvent(UIEventDefine.NormalEvent.Http_GetPublishGateSuc, null);
        }
        else
        {
            mHttpState = HTTPState.Error;
        }
    }

    void PostCDNState(int ms)
    {
        string postURL = "psvc.service.example/apimob/cdncheck";
        System.DateTime dt = System.DateTime.Now;
        WWWForm form = new WWWForm();
        form.AddField("game", "FFF");
        form.AddField("time", dt.ToString());
        form.AddField("delay", ms);
        form.AddField("cdn", mHttpUrl);
        Debug.Log("PostCDNState:Delay = " + ms);
        WWW www = new WWW(postURL, form);
        StartCoroutine(WaitForRequest(www));
    }

    IEnumerator WaitForRequest(WWW www)
    {
        yield return www;
        if (www.error == null)
        {
            Debug.Log("Post: " + www.data);
        }
        else
        {
            Debug.Log("Post Error: " + www.error);
        }
    }
}
