/*
 * Shows the frame rate and server delay during combat, and runs the lost-connection dialog and
 * reconnect flow. Start subscribes handlers to UI logic events and to the server-delay event, and
 * OnDestroy removes them. Update samples the frame count once per updateInterval, refreshes the
 * labels, keeps battle FPS statistics and passes FPS on to other managers. While a heartbeat reply
 * is overdue, Update also shows an estimated delay. Timeout events raise a dialog whose OK
 * callback starts a reconnect, shows a loading panel and schedules a recheck five seconds later.
 * Awake runs before Start and can replace the inspector settings with those of an XDataSignalMono
 * on the same object.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text;
using cybeZo;
using galvaTra;
using selneRo;
using selneRo.Others;
using PlayerUIManager;
using UnityEngine.Events;
using Voice;

public class SignalMono : MonoBehaviour {
    /// <summary>
    /// Signal-bar sprites lit by UpdateDelay. Its branches index from Length-4 upward, so the array
    /// is expected to hold at least four sprites.
    /// </summary>
    public UISprite[] signals;
    public UILabel label;
    /// <summary>
    /// Average FPS taken from every tenth sample while a battle runs with no winner. Because it is
    /// static, other code can read it without a reference to this component.
    /// </summary>
    static public int Frame = 0;
    /// <summary>
    /// Set in Start and cleared in OnDestroy, so it is null whenever no instance has started or the
    /// last one was destroyed.
    /// </summary>
    public static GameObject sGo = null;                           
    
    /// <summary>
    /// The bar colours by delay band: color1 up to 30, color2 up to 120, color3 below 200, color4
    /// below 1000.
    /// </summary>
    public Color color1 = new Color(0, 0.811f, 0.1333f);
    public Color color2 = new Color(0, 0.811f, 0.1333f);
    public Color color3 = new Color(0.8313f, 0.8549f, 0.2117f);
    public Color color4 = new Color(0.87f, 0, 0);
    /// <summary>
    /// Seconds of real time between FPS samples, measured with Time.realtimeSinceStartup, so time
    /// scaling does not affect it.
    /// </summary>
    public float updateInterval = 0.5F;

    private float lastInterval;
    private float lastSendTime;
    int frames = 0;
    int fps = 0;
    float fpsbg30 = 0.0f;
    int nfpsbg30s = 0;
    float fpsbg20 = 0.0f;
    int nfpsbg20s = 0;
    float fpsbl20 = 0.0f;
    int nfpsbl20s = 0;
    /// <summary>
    /// Running mean of FPS samples taken only after the battle has started. nfpss counts those
    /// samples.
    /// </summary>
    public float fpsavg = 0.0f;
    public int nfpss = 0;
    /// <summary>
    /// iMinFps and iMaxFps start at the extreme int values so that the first sample replaces both.
    /// Until a battle sample is taken, the GM report shows these extremes.
    /// </summary>
    public int iMinFps = int.MaxValue;
    public int iMaxFps = int.MinValue;
    /// <summary>
    /// Holds the four-character "FPS:" prefix. Update cuts the builder back to that prefix before
    /// appending each new value, so the buffer is reused.
    /// </summary>
    private StringBuilder sb = new StringBuilder("FPS:", 16);

    public UILabel fpsLabel;
    /// <summary>
    /// True from a sent combat heartbeat until its reply arrives. While it stays true, Update shows
    /// an estimated delay.
    /// </summary>
    private bool waitPing = false;
    /// <summary>
    /// Set when the lost-connection dialog is raised and cleared by either connect-success handler.
    /// While it is set, OnConnectTimeOut ignores further timeouts.
    /// </summary>
    private bool bReconnecting = false;

    /// <summary>
    /// Voice join callbacks are created on first use and cached in static fields, so every instance
    /// shares them.
    /// </summary>
    private static VoiceCallback voiceCallAD;
    private static VoiceCallback voiceReconnectCallAD;
    private static VoiceCallback voiceDisconnectCallAD;

    /// <summary>
    /// The server-delay listener is added only outside observer mode. OnDestroy checks the same
    /// flag, so the mode must not change in between or the listener stays attached.
    /// </summary>
    void Start() {
        sGo = this.gameObject;

        if (!TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager>.GetInstance().m_bObserverMode)
        {
            TSingleton<selneRo.Project.Assets.Scripts.RemoteScript.RemoteManager>.GetInstance().ServerDelay.AddListener(UpdateDelay);
        }

        TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().AddEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.Combat_SendCHeart, OnSendCHeart);
        TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().AddEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.Combat_RevCHeart, OnRevCHeart);
        TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().AddEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.Combat_GameTimeOut, OnGameTimeOut);
        TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().AddEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.Combat_CombatTimeOut, OnCombatTimeOut);
        TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().AddEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.Combat_ServerConnolSuc, _OnConnectGameSuccess);
        TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().AddEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.Combat_BattleServerConnolSucc, _OnConnectCombatSuccess);
        TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().AddEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.GAME_CONNECT_TIMEOUT, OnConnectTimeOut);
        TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().AddEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.Request_GM, _OnRequestGM);
        TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().AddEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.Combat_GameDisconnect, OnDisconnect);

        lastInterval = Time.realtimeSinceStartup;
        frames = 0;
        if (TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager>.GetInstance().m_bObserverMode)
        {
            fpsLabel.enabled = false;
            label.enabled = false;
            for (int i = 0; i < signals.Length; i++)
            {
                signals[i].enabled = false;
            }

            // A zero scale hides the whole object and its children, while Update keeps running and
            // FPS is still measured.
            gameObject.transform.localScale = Vector3.zero;
        }

        // In one-to-one maps the delay label and bars are hidden, but the FPS label stays visible.
        if (TSingleton<selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager>.GetInstance().MapMode == selneRo.Project.Assets.Scripts.DataManager.Combat.CombatMapMode.OneToOne)
        {
            label.enabled = false;
            for (int i = 0; i < signals.Length; i++)
            {
                signals[i].enabled = false;
            }
        }
        TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().AddEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.Combat_ActiveCapitulated, OnNotifyActiveCapitulate);
    }

    /// <summary>
    /// Answers a GM request with the battle minimum, maximum and average FPS, passed to the GM
    /// command manager as one formatted string.
    /// </summary>
    void _OnRequestGM(System.Object param)
    {
        var result = string.Format("MinFps:{0} MaxFps:{1} AvgFps:{2}", iMinFps, iMaxFps, fpsavg);
        TSingleton<selneRo.GameLogic.GM.GMManager>.GetInstance().CMDMgr.GetResult(0, null, result);
    }

    /// <summary>
    /// Set by the capitulate-activated event and never cleared here. It gates only the first Escape
    /// check in Update.
    /// </summary>
    private bool bCanCapitulate;
    void OnNotifyActiveCapitulate(object param)
    {
        bCanCapitulate = true;
    }

    void Update() {
        ++frames;
        float timeNow = Time.realtimeSinceStartup;
        if (timeNow > lastInterval + updateInterval) {
            // Frames divided by the elapsed real time, truncated to an integer. For example, 31
            // frames in 0.52 s give 59.6, shown as 59.
            fps = (int)(frames / (timeNow - lastInterval));
            frames = 0;
            lastInterval = timeNow;
            if (sb.Length > 4)
            {
                sb.Remove(4, sb.Length - 4);
            }
            sb.Append(fps);
            if (TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager>.GetInstance().m_BattleStarted.Value)
            {
                // Incremental mean. With an average of 50 over 2 samples and a new sample of 56,
                // the result is (100 + 56) / 3 = 52.
                fpsavg = (fpsavg * nfpss + fps) / (1 + nfpss);
                nfpss++;
                iMinFps = Mathf.Min(fps, iMinFps);
                iMaxFps = Mathf.Max(fps, iMaxFps);
            }

            // The same sample goes to RemoteManager.FPS and to FXConfig.AddFPS on every interval,
            // whether or not a battle is running.
            TSingleton<selneRo.Project.Assets.Scripts.RemoteScript.RemoteManager>.GetInstance().FPS = fps;

            TSingleton<selneRo.DataManager.FXConfig.FXConfig>.GetInstance().AddFPS(fps);
            fpsLabel.text = sb.ToString();
            // The static Frame average is updated only while the battle is running and no team has
            // won.
            if (TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager>.GetInstance().WinTeam.Value == 0 && TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager>.GetInstance().m_BattleStarted.Value)
            {
                // Only every tenth sample counts: with the default 0.5 s interval, that is one
                // sample every 5 s. Integer division truncates, so sums of 590 over 10 samples
                // give 59.
                lastIndex++;
                if (lastIndex >= 10)
                {
                    lastIndex = 0;
                    sumFrame += fps;
                    sumFrameNum++;
                    Frame = sumFrame / sumFrameNum;
                }
            }

        }

        // If a heartbeat has gone unanswered for more than one second, the elapsed time is shown
        // as the delay, rounded down to 50 ms: 1.37 s becomes 1370 and then 1350. Observer mode
        // always shows 30. This repeats every frame until the reply arrives.
        if (waitPing)
        {
            float curTime = Time.time - lastSendTime;
            if (curTime > 1.0F)
            {
                if (!TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager>.GetInstance().m_bObserverMode) UpdateDelay(((int)(curTime * 1000) / 50) * 50, 0);
                else UpdateDelay((30), 0);
            }
        }

        // Escape opens a confirmation only when capitulation is active, the mode is
        // five-versus-five and not single-player, the platform supports the back key, no check-key
        // window is open and the battle has not ended.
        if (bCanCapitulate && 
            TSingleton<selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager>.GetInstance().TeamMode == selneRo.Project.Assets.Scripts.DataManager.Combat.CombatTeamMode.FiveVSFive
            && TSingleton<selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager>.GetInstance().PlayerNumberMode != selneRo.Project.Assets.Scripts.DataManager.Combat.CombatPlayerNumberMode.One
            && ThirdPtfMgr.Instance.IsSupportKeyBack1()
            && Input.GetKeyUp(KeyCode.Escape)
            && ThirdPtfMgr.Instance.GetCheckKeyWindowCount() == 0
            && !ThirdPtfMgr.Instance.bBattleEnd)
        {
            var prefabPath = selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["MessageCheckPanel"];
            UIManager.Instance.GetPanel<MessageCheckPanel>(prefabPath, true).ShowMessage(selneRo.GameLogic.UILogic.UIStringHelper.GetUIStringInfo(229), OnClickOK, null, MessageTipType.Default);
        }

        // A second check that does not depend on capitulation, for any combat model except
        // OnlyMian. If both conditions hold in the same frame, GetPanel and ShowMessage run twice.
        if (TSingleton<selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager>.GetInstance().comBatModel != selneRo.Project.Assets.Scripts.DataManager.Combat.CombatModel.OnlyMian 
            && ThirdPtfMgr.Instance.IsSupportKeyBack1()
            && Input.GetKeyUp(KeyCode.Escape)
            && ThirdPtfMgr.Instance.GetCheckKeyWindowCount() == 0
            && !ThirdPtfMgr.Instance.bBattleEnd)
        {
            var prefabPath = selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["MessageCheckPanel"];
            UIManager.Instance.GetPanel<MessageCheckPanel>(prefabPath, true).ShowMessage(selneRo.GameLogic.UILogic.UIStringHelper.GetUIStringInfo(229), OnClickOK, null, MessageTipType.Default);
        }
    }

    /// <summary>
    /// Confirmation handler. In multi-player modes it asks CapitulateSystem to propose a
    /// capitulation. In single-player mode it asks the PVE strategy to quit combat, but only if
    /// that strategy instance exists.
    /// </summary>
    void OnClickOK()
    {
        if (TSingleton<selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager>.GetInstance().PlayerNumberMode != selneRo.Project.Assets.Scripts.DataManager.Combat.CombatPlayerNumberMode.One)
            cybeZo.TSingleton<selneRo.GameLogic.Others.CapitulateSystem>.GetInstance().ReqProposeCapitulate();
        else
        {
            if (selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.GameStrategyPVE.GetInstance() != null)
                selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.GameStrategyPVE.GetInstance().RequestQuitCombat();
            
        }
    }

    /// <summary>
    /// Values above 3001 are clamped, so the label never shows more than 3001. The number of lit
    /// bars falls as the delay rises: with four sprites, delays of 30, 100, 150, 500 and 2000 light
    /// 4, 3, 2, 1 and 0 bars.
    /// </summary>
    public void UpdateDelay(int cur, int last) {
        if (cur > 3001) cur = 3001;
        label.text = string.Empty + cur;
		// The bounds are mixed: the first two bands use <= and the later ones use <. So 120 still
		// falls in the second band, while 200 falls in the fourth.
		if (cur <= 30) {
			for (int i = 0; i < signals.Length; i++)
			{
				signals[i].enabled = true;
				signals[i].color = color1;
			}
		}
		else if (cur <= 120)
		{
			for (int i = 0; i < signals.Length-1; i++)
			{
				signals[i].enabled = true;
				signals[i].color = color2;
			}
			for (int i = signals.Length - 1; i < signals.Length; i++)
			{
				signals[i].enabled = false;
			}
		}
		else if (cur < 200)
		{
			for (int i = 0; i < signals.Length-2; i++)
			{
				signals[i].enabled = true;
				signals[i].color = color3;
			}
			for (int i = signals.Length - 2; i < signals.Length; i++)
			{
				signals[i].enabled = false;
			}
		}
		else if (cur < 1000)
		{
			for (int i = 0; i < signals.Length-3; i++)
            {
				signals[i].enabled = true;
				signals[i].color = color4;
			}
			for (int i = signals.Length - 3; i < signals.Length; i++)
			{
				signals[i].enabled = false;
			}
		}
		else {
			// Only the last four sprites are switched off. Any earlier sprites keep their previous
			// state and colour.
			for (int i = signals.Length - 4; i < signals.Length; i++)
			{
				signals[i].enabled = false;
			}
		}
	}

	/// <summary>
	/// Records the send time with Time.time, which is scaled game time, unlike the real-time clock
	/// used for FPS.
	/// </summary>
	void OnSendCHeart(System.Object param) {
		waitPing = true;
        lastSendTime = Time.time;
	}
	void OnRevCHeart(System.Object param) {
		waitPing = false;
	}
    /// <summary>
    /// A connect timeout is forwarded to OnGameTimeOut only when no reconnect dialog is pending.
    /// </summary>
    void OnConnectTimeOut(System.Object param)
    {
        if (bReconnecting == false)
            OnGameTimeOut(null);
    }

	/// <summary>
	/// Running total, sample count and tenth-sample counter for the static Frame average kept in
	/// Update.
	/// </summary>
	int sumFrame;
	int sumFrameNum;
	int lastIndex;
    /// <summary>
    /// Does nothing while ZapyaAndroid reports a connection. Otherwise it raises the
    /// lost-connection dialog only when a winning team is set, the remote manager is not offline
    /// and no re-login is in progress.
    /// </summary>
    void OnGameTimeOut(System.Object param) {
        if (selneRo.Others.ZapyaAndroid.Instance.Conneted)
        {
            Debug.Log("SignalMono::OnGameTimeOut: ZapyaAndroid Conneted");
            return;
        }

        if (TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager>.GetInstance().WinTeam.Value > 0
            && !TSingleton<selneRo.Project.Assets.Scripts.RemoteScript.RemoteManager>.GetInstance().OffLine && !GameHallScene.ReLogin)
        {
            Debug.Log("OnGameTimeOut.....");
            bReconnecting = true;

            selneRo.GameLogic.UILogic.MessageCallBackParam ctparam = new selneRo.GameLogic.UILogic.MessageCallBackParam();
            ctparam.message = UIHelper.getString(selneRo.Project.Assets.Scripts.DataManager.UIStringManager.UIStringLanguage.LOST_CONNECT);
            ctparam.callback = OkCallBack;
            TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().RaiseUIEvent(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.RaiseDialog, ctparam);
        }
    }

    /// <summary>
    /// The combat-side timeout raises the same dialog, but only after everything has loaded, while
    /// no team has won, and when no re-login is in progress.
    /// </summary>
    void OnCombatTimeOut(object param)
    {
        if (TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager>.GetInstance().m_AllLoaded.Value
            && TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager>.GetInstance().WinTeam.Value == 0
            && !GameHallScene.ReLogin)
        {
            Debug.Log("OnCombatTimeOut.....");
            bReconnecting = true;

            selneRo.GameLogic.UILogic.MessageCallBackParam ctparam = new selneRo.GameLogic.UILogic.MessageCallBackParam();
            ctparam.message = UIHelper.getString(selneRo.Project.Assets.Scripts.DataManager.UIStringManager.UIStringLanguage.LOST_CONNECT);
            ctparam.callback = OkCallBack;
            TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().RaiseUIEvent(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.RaiseDialog, ctparam);
        }
    }
    
    /// <summary>
    /// Acts only when a winning team is set. StopAllCoroutines cancels a pending DelayHideLoading,
    /// so the recheck does not raise a timeout again after a successful reconnect.
    /// </summary>
    void _OnConnectGameSuccess(System.Object param)
    {
		if (TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager>.GetInstance().WinTeam.Value > 0) {
            if (UIManager.Instance.GetPanelWithType<LoadingGrayPanel>() != null) {
                UIManager.Instance.GetPanel<LoadingGrayPanel>(string.Empty,true).Hide();
                this.StopAllCoroutines();
            }

	        bReconnecting = false;
	        TSingleton<selneRo.Project.Assets.Scripts.RemoteScript.RemoteManager>.GetInstance().BWaitCHeart = false;
	        TSingleton<selneRo.Project.Assets.Scripts.RemoteScript.RemoteManager>.GetInstance().BWaitHeart = false;
		}
    }
    /// <summary>
    /// Like the game-server handler, but gated on full load, and it clears only the combat
    /// heartbeat wait flag.
    /// </summary>
    void _OnConnectCombatSuccess(System.Object param)
    {
        if (TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager>.GetInstance().m_AllLoaded.Value)
        {
            if (UIManager.Instance.GetPanelWithType<LoadingGrayPanel>() != null) {
                UIManager.Instance.GetPanel<LoadingGrayPanel>(string.Empty,true).Hide();
                this.StopAllCoroutines();
            }

            bReconnecting = false;
            TSingleton<selneRo.Project.Assets.Scripts.RemoteScript.RemoteManager>.GetInstance().BWaitCHeart = false;
        }
    }

    /// <summary>
    /// Chooses the reconnect path. With LBS it reconnects combat, and a negative result switches
    /// state to LBS loading and shuts the session down. If a game socket exists, the remote manager
    /// is disposed with auto-connect set. Otherwise it reconnects the game server. Voice is
    /// rejoined on the successful paths when voice is already joined.
    /// </summary>
    void OkCallBack()
    {
        if (selneRo.Others.ZapyaAndroid.Instance.isLBS())
        {
            int rv = TSingleton<selneRo.Project.Assets.Scripts.RemoteScript.RemoteManager>.GetInstance().ReConnectCombat();
            if (rv < 0)
            {
                if (TSingleton<selneRo.Project.Assets.Scripts.RemoteScript.RemoteManager>.GetInstance().OffLine)
                {
                    // to_view is set before ChangeState, so the loading state has its destination:
                    // the observer phase when offline, the game hall otherwise.
                    selneRo.Project.Assets.Scripts.GameStates.LoadingLevelConfig.to_view = selneRo.Project.Assets.Scripts.GameStates.GameState.OB_PHASE;
                } else
                {
                    selneRo.Project.Assets.Scripts.GameStates.LoadingLevelConfig.to_view = selneRo.Project.Assets.Scripts.GameStates.GameState.GAME_HALL;
                }

                TSingleton<selneRo.Project.UIScript.GameStateManager>.GetInstance().ChangeState(selneRo.Project.Assets.Scripts.GameStates.GameState.LBS_LOADING);
                TSingleton<selneRo.Project.Assets.Scripts.RemoteScript.RemoteManager>.GetInstance().DisposeCombatServer();
                selneRo.Others.ZapyaAndroid.Instance.Shutdown();
            }
            else if (VoiceMgr.HasJoined)
			{
				VoiceMgr mgr = VoiceMgr.GetInstance();
				string name = string.Empty;
				string pwd = string.Empty;
				// Created lazily and cached, so repeated reconnects reuse one delegate.
				if (voiceCallAD == null)
				{
					voiceCallAD = (errcode, parameters) =>
					{
						Debug.Log("SignalMono.OkCallBack() " + errcode + " params = " + parameters);
					};
				}
				mgr.Join(name, pwd, voiceCallAD);
			}
        }
        else if (TSingleton<selneRo.Project.Assets.Scripts.RemoteScript.RemoteManager>.GetInstance().gameSocket != null)
        {
            TSingleton<selneRo.Project.Assets.Scripts.RemoteScript.SocketExceptionMgr>.GetInstance().IsAutoConnectPublishServer = true;
            TSingleton<selneRo.Project.Assets.Scripts.RemoteScript.RemoteManager>.GetInstance().Dispose();
        }
		else {
			TSingleton<selneRo.Project.Assets.Scripts.RemoteScript.RemoteManager>.GetInstance().ReConnectGameServer();

			if (VoiceMgr.HasJoined)
			{
			   VoiceMgr mgr =  VoiceMgr.GetInstance();
				string name = string.Empty;
				string pwd = string.Empty;
				if (voiceReconnectCallAD == null)
				{
					voiceReconnectCallAD = (errcode, parameters) =>
					{
						Debug.Log("SignalMono.OkCallBack() 2" + errcode + " params = " + parameters);
					};
				}
				mgr.Join(name, pwd, voiceReconnectCallAD);
			}
		}
        
		// The loading panel and the five-second recheck run on every path, including a failed LBS
		// reconnect.
		UIManager.Instance.GetPanel<LoadingGrayPanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["LoadingGrayPanel"], true).Show();
        this.StartCoroutine(DelayHideLoading(5f));
	}

    /// <summary>
    /// After t seconds it hides the loading panel if present and raises the matching timeout again.
    /// If still not connected, the dialog returns and OkCallBack retries, forming a loop that only
    /// a success handler's StopAllCoroutines breaks.
    /// </summary>
    System.Collections.IEnumerator DelayHideLoading(float t)
    {
        yield return new WaitForSeconds(t);

        if (UIManager.Instance.GetPanelWithType<LoadingGrayPanel>())
        {
            UIManager.Instance.GetPanel<LoadingGrayPanel>(string.Empty, true).Hide();
        }

        // A set winner selects the game-server timeout. Otherwise the combat timeout runs, unless
        // the component is in observer mode while OB record playback is active.
        if (TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager>.GetInstance().WinTeam.Value > 0)
        {
            OnGameTimeOut(null);
        }
        else if (!TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager>.GetInstance().m_bObserverMode
            || !TSingleton<selneRo.Project.Assets.Scripts.OB.OBRecordSystem>.GetInstance().CheckMode(selneRo.Project.Assets.Scripts.OB.OBRecordSystem.eRecordMode.Play))
		{
            OnCombatTimeOut(null);
        }
    }

    /// <summary>
    /// On a game disconnect, voice is rejoined if it had been joined. No connection state is
    /// changed here.
    /// </summary>
    void OnDisconnect(System.Object param)
    {
		if (VoiceMgr.HasJoined)
		{
			VoiceMgr mgr = VoiceMgr.GetInstance();
			string name = string.Empty;
			string pwd = string.Empty;
			if (voiceDisconnectCallAD == null)
			{
				voiceDisconnectCallAD = (errcode, parameters) =>
				{
					Debug.Log("SignalMono.OkCallBack() 2" + errcode + " params = " + parameters);
				};
			}
			mgr.Join(name, pwd, voiceDisconnectCallAD);
		}
    }

    /// <summary>
    /// Mirrors Start, including the observer-mode check around the server-delay listener, so each
    /// handler added there is removed here.
    /// </summary>
    void OnDestroy()
    {
        if (!TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager>.GetInstance().m_bObserverMode)
        {
            TSingleton<selneRo.Project.Assets.Scripts.RemoteScript.RemoteManager>.GetInstance().ServerDelay.RemoveListener(UpdateDelay);
        }
        TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().RemoveEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.Combat_SendCHeart, OnSendCHeart);
        TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().RemoveEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.Combat_RevCHeart, OnRevCHeart);
        TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().RemoveEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.Combat_GameTimeOut, OnGameTimeOut);
        TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().RemoveEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.Combat_CombatTimeOut, OnCombatTimeOut);
        TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().RemoveEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.Combat_ServerConnolSuc, _OnConnectGameSuccess);
        TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().RemoveEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.Combat_BattleServerConnolSucc, _OnConnectCombatSuccess);
        TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().RemoveEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.GAME_CONNECT_TIMEOUT, OnConnectTimeOut);
        TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().RemoveEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.Request_GM, _OnRequestGM);
        TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().RemoveEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.Combat_ActiveCapitulated, OnNotifyActiveCapitulate);
        TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().RemoveEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.Combat_GameDisconnect, OnDisconnect);

        sGo = null;
    }

    /// <summary>
    /// Runs before Start, so the copied references and colours are in place when Start uses them.
    /// The enabled state is copied as well, and a disabled copy keeps Start and Update from running
    /// until the component is enabled.
    /// </summary>
    void Awake()
    {
        XDataSignalMono mono = GetComponent<XDataSignalMono>();
        if (mono != null)
        {
            this.enabled = mono.enabled;
            this.signals = mono.signals;
            this.color1 = mono.color1;
            this.color2 = mono.color2;
            this.color3 = mono.color3;
            this.color4 = mono.color4;
            this.label = mono.label;
            this.updateInterval = mono.updateInterval;
            this.fpsLabel = mono.fpsLabel;
        }
    }
}
