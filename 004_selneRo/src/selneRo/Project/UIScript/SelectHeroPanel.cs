/*
 * Drives the hero selection screen shown before a match. It reveals its content once the
 * match-wait panel finishes, then reacts to selection, confirmation, countdown, exit and socket
 * events raised through UILogicManager, and either starts the battle or returns to the hall.
 * Alongside this it runs an optional screen-recording flow whose state lives in
 * LevelInfoManager.videoRecordState and moves through NONE, VIDEOREADY, VIDEOPREP and VIDEOSTART,
 * with one record button shown per state. Awake copies scene references and Initialize wires
 * components, data and listeners once, while Show and Hide run on every open and close. Event
 * listeners live from Initialize until OnDestroy, so handlers can fire while the panel is hidden.
 */
namespace selneRo.Project.UIScript
{
    using AbMgr;
    using GameLogic.UILogic;
    using PlayerUIManager;
    using UnityEngine;
    using System.Collections;
    using System;
    using System.Collections.Generic;
    using selneRo.GameLogic.GameHallLogic.SelectHero;
    using selneRo.GameLogic.Others;
    using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
    using selneRo.Project.Assets.Scripts.RemoteScript;
    using GameState = Project.Assets.Scripts.GameStates.GameState;
    using selneRo.Project.Assets.Scripts.OB;

    /// <summary>
    /// The record and auto-record flags persist through SystemSettingManager: they are read in
    /// Awake and on each show, and written back in Hide and OnDestroy.
    /// </summary>
    public class SelectHeroPanel : NGUIBasePanel
    {
        /// <summary>
        /// Root of all visible content; it is kept inactive from Show until the MatchWaitPanel wait
        /// completes, so nothing is shown or re-initialised early.
        /// </summary>
        public GameObject objHideRoot;
		//movie
		public GameObject objReturnBtn;
        public GameObject objQuitPlayVideoBtn;
        public ChooseInscriptionPage GemPag;
        public ChooseChatMessage chatMessage;

        /// <summary>
        /// Lead time in seconds, subtracted from the final countdown length in _PlayStartSound;
        /// with a final count of 10 and a value of 3, the sound plays 7 seconds after the countdown
        /// restarts.
        /// </summary>
        public float playSoundTime;

        /// <summary>
        /// Seconds a recording must run before the stop button responds; Update accumulates
        /// recordTime toward this value only while the state is VIDEOSTART.
        /// </summary>
        private const int recordMinTime = 6;
        private GameObject objRecordingButton;
        private GameObject objRecordStartButton;
        private GameObject objRecordPrepButton;
        /// <summary>
        /// Taken from the CanRecordVideo setting and forced false in InitData when SysServer
        /// reports that recording is not enabled; when false, the record state is reset to NONE and
        /// every record button is hidden.
        /// </summary>
        public bool bCanRecord { get; private set; }
        /// <summary>
        /// Taken from the AutoRecordVideo setting and cleared by StopRecordSuc after a recording
        /// ends; _SaveSetting writes back that cleared value.
        /// </summary>
        public bool bAutoRecord { get; private set; }
        /// <summary>
        /// Set on the first accepted stop click and cleared in StopRecordSuc, so repeated taps
        /// issue a single SysServer.StopRecord while the stop is pending.
        /// </summary>
        private bool bClickRecordStop = false;
        /// <summary>
        /// Becomes true once recordTime reaches recordMinTime; RecordingButtonClick ignores clicks
        /// until then.
        /// </summary>
        private bool bCanStopRecord = false;
        private float recordTime = 0;

        /// <summary>
        /// Stays false from InitData until _OnSelectedHeroSuccess; in the Double combat model, a
        /// manual record click made before then only moves the state to VIDEOPREP without starting
        /// capture.
        /// </summary>
        private bool PVECanRecord = false;

        //------------------------------------------------
        private const int intervalmaxTime = 1;
        /// <summary>
        /// True once selection is confirmed by either success event. OnTimeChanged and
        /// _OnConnectCombatSuccess act on an expired countdown only when this is set, and the
        /// offline start path clears it so the battle starts once.
        /// </summary>
        private bool selectedHero = false;
        /// <summary>
        /// Seconds since the last recording poll in Update; reset to zero each time a poll runs.
        /// </summary>
        private float intervalTime = 0;
        //------------------------------
        static float VOICE_CD_TIME = 1.5f;
        //语音
        private Transform mCachedTrans;
        /// <summary>
        /// Microphone and speaker sprites, their "Speed" overlays and their labels, found under
        /// RightPanel in InitComponent and handed to VoiceMgr; they stay null in PVG record mode or
        /// when the macro node is absent.
        /// </summary>
        private UISprite maro;
        private UISprite marocd;
        private UISprite maroclbg;
        private UILabel marocl;
        private UISprite speaker;
        private UISprite speakercd;
        private UISprite speakerlbg;
        private UILabel speakerl;

        //--------------------------
        private bool selectHeroTimeOut = false;

        /// <summary>
        /// Prevents stacked reconnect prompts: it is set when a disconnect prompt is raised, and
        /// cleared either by a successful combat connect or by DelayHideLoading, which then re-runs
        /// the disconnect check.
        /// </summary>
        private bool bReconnecting = false;

        /// <summary>
        /// Registers this instance for back-key handling, which Update checks and Hide resets. The
        /// content stays hidden until UIHelper.WaitPanel for MatchWaitPanel calls _Show. In the
        /// Single combat model this also starts the combat heartbeat loop, which ends only when the
        /// panel's coroutines are stopped.
        /// </summary>
        public override void Show()
        {
            ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), this.gameObject.name);
            objHideRoot.SetActive(false);
            base.Show();
            this.StartCoroutine(UIHelper.WaitPanel<MatchWaitPanel>(_Show));

            //检查是否断线
            if (cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager>.GetInstance().comBatModel == selneRo.Project.Assets.Scripts.DataManager.Combat.CombatModel.Single)
            {
                this.StartCoroutine(SendCombatHeart(cybeZo.TSingleton<selneRo.Project.Assets.Scripts.RemoteScript.RemoteManager>.GetInstance().HEARTNEEDTIME));
            }
        }

        /// <summary>
        /// Second stage of Show: the content becomes visible, then settings are re-read and the
        /// return button, record state, inscription page and chat are reset for this opening.
        /// </summary>
        private void _Show()
        {
            objHideRoot.SetActive(true);
            InitWhenShow();
        }

        /// <summary>
        /// Settings are re-read first because InitData decides auto-record from bCanRecord and
        /// bAutoRecord.
        /// </summary>
        private void InitWhenShow()
        {
            //read setting
            _ReadSetting();
            InitReturnButton();
            InitData();
            if (GemPag != null)
            {
                GemPag.Show();
            }

            if (this.chatMessage != null)
            {
                this.chatMessage.Show();
            }
        }

        /// <summary>
        /// Clears pending resource loads, drops back-key registration and stops every coroutine on
        /// this panel, which ends the heartbeat, any pending DelayCheckStart and the start-sound
        /// timer. The avatar panel opened on confirmation is hidden as well, and the record
        /// settings are saved before the base hide runs.
        /// </summary>
        public override bool Hide()
        {
            AbResMgr.Instance().ClearResLoadTask(true);
            ThirdPtfMgr.Instance.ResetKeyCheckOnly(GetInstanceID(), gameObject.name);
            StopAllCoroutines();
            SelectHeroAvatarPanel heroAvatarPanel = PlayerUIManager.UIManager.Instance.GetPanelWithType<SelectHeroAvatarPanel>();
            if (heroAvatarPanel != null)
            {
                heroAvatarPanel.Hide();
            }
            _SaveSetting();
            return base.Hide();
        }

        void Update()
        {
            // Accumulates every frame regardless of state, but the value is only consumed while
            // the state is VIDEOPREP.
            intervalTime += Time.deltaTime;

            // Recording has been requested but may not have begun, so SysServer.IsRecording is
            // polled at most once per intervalmaxTime seconds; when it reports true, the state and
            // buttons switch to VIDEOSTART.
            if (cybeZo.TSingleton<LevelInfoManager>.GetInstance().videoRecordState == VideoRecordState.VIDEOPREP)
            {
                if (intervalTime >= intervalmaxTime)
                {
                    intervalTime = 0;
                    if (SysServer.IsRecording())
                    {
                        cybeZo.TSingleton<LevelInfoManager>.GetInstance().videoRecordState = VideoRecordState.VIDEOSTART;
                        SetRecordButtonState(cybeZo.TSingleton<LevelInfoManager>.GetInstance().videoRecordState);
                    }
                }
            }
            // Recording time accumulates only up to recordMinTime; for example, at 0.02 seconds
            // per frame it takes 300 frames in VIDEOSTART to reach 6 and unlock the stop button.
            if (cybeZo.TSingleton<LevelInfoManager>.GetInstance().videoRecordState == VideoRecordState.VIDEOSTART)
            {
                if (recordTime < recordMinTime)
                    recordTime += Time.deltaTime;
            }
            if (recordTime >= recordMinTime && !bCanStopRecord)
                bCanStopRecord = true;

            // Escape opens the same leave confirmation as the return button, but only while
            // back-key handling is active for this instance and the combat model is not Single.
            if (ThirdPtfMgr.Instance.IsSupportKeyBack(this.GetInstanceID()))
            {
                if (Input.GetKeyUp(KeyCode.Escape))
                {
                    if (cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager>.GetInstance().comBatModel != selneRo.Project.Assets.Scripts.DataManager.Combat.CombatModel.Single)
                    {
                        this.OnClickReturn(null);
                    }
                }
            }
        }

        /// <summary>
        /// Copies serialized references from an XDataSelectHeroPanel on the same object before
        /// base.Awake runs, adding a ChooseInscriptionPage or ChooseChatMessage component where the
        /// referenced objects lack one. Settings are read here so the record flags are valid before
        /// any initialisation.
        /// </summary>
        protected override void Awake()
        {
            var mData = GetComponent<XDataSelectHeroPanel>();
            _ReadSetting();
            if (mData != null)
            {
                enabled = mData.enabled;
				//movie
                this.objHideRoot = mData.objHideRoot;
                objQuitPlayVideoBtn = mData.objQuitPlayVideoBtn;
                objReturnBtn = mData.objReturnBtn;
              
                this.GemPag = mData.GemPag.gameObject.GetComponent<ChooseInscriptionPage>();
                this.playSoundTime = mData.playSoundTime;
                if (this.GemPag == null)
                {
                    this.GemPag = mData.GemPag.gameObject.AddComponent<ChooseInscriptionPage>();
                }
                this.chatMessage = mData.chatMessage.GetComponent<ChooseChatMessage>();
                if (this.chatMessage == null)
                {
                    this.chatMessage = mData.chatMessage.gameObject.AddComponent<ChooseChatMessage>();
                }
            }
            base.Awake();
        }

        /// <summary>
        /// The order matters: InitComponent finds the record buttons and voice widgets that
        /// InitData (through SetRecordButtonState) and InitButtonEvent then use, and listeners are
        /// attached last.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            InitComponent();
            InitData();
            InitButtonEvent();
            InitListeners();
            ExtraInit();
        }

        private void InitComponent()
        {
            mCachedTrans = this.transform;
            objHideRoot.SetActive(false);

            // Buttons are looked up by fixed child paths: Rec_2 shows while recording, Rec_1 while
            // preparing and Rec_3 when ready to start. Any button not found stays null and is
            // skipped by later null checks.
            Transform rec_bt_cache = mCachedTrans.FindChild("HideRoot/Right/Rec_2");

            if (rec_bt_cache != null)
            {
                objRecordingButton = rec_bt_cache.gameObject;
            }
            rec_bt_cache = mCachedTrans.FindChild("HideRoot/Right/Rec_1");
            if (rec_bt_cache != null)
            {
                objRecordPrepButton = rec_bt_cache.gameObject;
            }
            rec_bt_cache = mCachedTrans.FindChild("HideRoot/Right/Rec_3");
            if (rec_bt_cache != null)
            {
                objRecordStartButton = rec_bt_cache.gameObject;
            }

            // Voice widgets are skipped entirely in PVG record mode.
            if (!OBRecordSystem.GetInstance().CheckMode(OBRecordSystem.eRecordMode.PVG))
            {
                //语音处理
                if (this.transform.Find("HideRoot/Right/RightPanel/macro") != null)
                {
                    maro = this.transform.Find("HideRoot/Right/RightPanel/macro").GetComponent<UISprite>();
                    marocd = this.transform.Find("HideRoot/Right/RightPanel/macro/Speed").GetComponent<UISprite>();
                    maroclbg = this.transform.Find("HideRoot/Right/RightPanel/macro/LabelBg").GetComponent<UISprite>();
                    marocl = this.transform.Find("HideRoot/Right/RightPanel/macro/Label").GetComponent<UILabel>();
                    speaker = this.transform.Find("HideRoot/Right/RightPanel/speaker").GetComponent<UISprite>();
                    speakercd = this.transform.Find("HideRoot/Right/RightPanel/speaker/Speed").GetComponent<UISprite>();
                    speakerlbg = this.transform.Find("HideRoot/Right/RightPanel/speaker/LabelBg").GetComponent<UISprite>();
                    speakerl = this.transform.Find("HideRoot/Right/RightPanel/speaker/Label").GetComponent<UILabel>();

                    UIEventListener.Get(maro.gameObject).onClick = OnClickMacro;
                    UIEventListener.Get(speaker.gameObject).onClick = OnClickSpeaker;

                    // Voice requires VoiceMgr to be initialised and either YuYinOpen or room voice
                    // to be on; otherwise both the microphone and speaker buttons are hidden.
                    if (Voice.VoiceMgr.HasInited && ((selneRo.Project.Assets.Scripts.DataManager.UserData.GetInstance().YuYinOpen) || Voice.VoiceMgr.GetInstance().GetRoomVoiceOpen()))
                    {
                        Voice.VoiceMgr.GetInstance().InitVoice(maro, marocd, speaker, speakercd, false, string.Empty);
                    }
                    else
                    {
                        maro.gameObject.SetActive(false);
                        speaker.gameObject.SetActive(false);
                    } 
                }
            }
        }

        /// <summary>
        /// Record buttons may be absent, so their handlers are attached only when they were found;
        /// the prep button gets no click handler.
        /// </summary>
        private void InitButtonEvent()
        {
            UIEventListener.Get(objReturnBtn).onClick = OnClickReturn;
            UIEventListener.Get(objQuitPlayVideoBtn).onClick = OnClickQuitPlayvideo;
            if(objRecordingButton)
            UIEventListener.Get(objRecordingButton).onClick = RecordingButtonClick;
            if(objRecordStartButton)
            UIEventListener.Get(objRecordStartButton).onClick = RecordStartButtonClick;
        }

		/// <summary>
		/// Leaving playback ends the OB record system session and changes the game state to
		/// TOPMEUN.
		/// </summary>
		private void OnClickQuitPlayvideo(GameObject go)
        {
            OBRecordSystem.GetInstance().End();
			GameStateManager.GetInstance().ChangeState(selneRo.Project.Assets.Scripts.GameStates.GameState.TOPMEUN);
		}
        

        /// <summary>
        /// Countdown changes arrive from SelectHeroSystem.TimeMgr.CurTime and the rest arrive as
        /// UILogicManager events. Each subscription has a matching removal in RemoveListeners, and
        /// the two methods must be changed together.
        /// </summary>
        private void InitListeners()
        {
            InitSelfConfirmStateListener();
            UILogicManager.GetInstance().AddEventListener(GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.ConfirmChooseHeroSuccessed, _OnSelectedHeroSuccess);

            UILogicManager.GetInstance().AddEventListener(GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.NotifyConfirmSelectHeroResult, _OnNotifyConfirmSelectHeroResult);
            UILogicManager.GetInstance().AddEventListener(GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.NotifyGroupExitMatch, _OnNotifyGroupExitMatch);
            UILogicManager.GetInstance().AddEventListener(GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.NotifyPlayerStatus, _OnNotifyPlayerStatus);
            cybeZo.TSingleton<SelectHeroSystem>.GetInstance().TimeMgr.CurTime.AddListener(OnTimeChanged);
            InitDisconnectEvent();
        }

        /// <summary>
        /// Called only from OnDestroy, so handlers remain attached while the panel is hidden.
        /// </summary>
        private void RemoveListeners()
        {
            RemoveSelfConfirmStateListener();
            UILogicManager.GetInstance().RemoveEventListener(GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.ConfirmChooseHeroSuccessed, _OnSelectedHeroSuccess);

            UILogicManager.GetInstance().RemoveEventListener(GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.NotifyConfirmSelectHeroResult, _OnNotifyConfirmSelectHeroResult);
            UILogicManager.GetInstance().RemoveEventListener(GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.NotifyGroupExitMatch, _OnNotifyGroupExitMatch);
            UILogicManager.GetInstance().RemoveEventListener(GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.NotifyPlayerStatus, _OnNotifyPlayerStatus);
            cybeZo.TSingleton<SelectHeroSystem>.GetInstance().TimeMgr.CurTime.RemoveListener(OnTimeChanged);
            RemoveDisconnectEvent();
        }

        private void ExtraInit()
        {
        }

        protected override void OnDestroy()
        {
            RemoveListeners();
            // Settings are saved here as well as in Hide.
            _SaveSetting();
            base.OnDestroy();
        }

        //------------------------------------------------------------------------------
        private void InitData()
        {
            // Runs from Initialize and on every show. It clears the selection flag, points the
            // platform's stop-success and start-fail callbacks at this panel, and settles the
            // initial record state.
            selectedHero = false;
            if(ThirdPtfMgr.Instance != null)
            {
                ThirdPtfMgr.Instance.OnStopRecordSuc = this.StopRecordSuc;
                ThirdPtfMgr.Instance.OnStartRecordFail = this.StartRecordFail;
            }
            if (!SysServer.EnableRecord())
                bCanRecord = false;
            PVECanRecord = false;
                
                // Auto-record runs only when both flags hold. If Device.getDiskFreeSpace reports
                // less than 1024, message 853 is shown, auto-record is switched off and the
                // current state is kept.
                if (bAutoRecord && bCanRecord)
                {
                    if (Device.getDiskFreeSpace() < 1024)
                    {
                        var str = UIHelper.getString(853);
                        PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(str, MessageTipType.Long);
                        bAutoRecord = false;
                        SetRecordButtonState(cybeZo.TSingleton<LevelInfoManager>.GetInstance().videoRecordState);
                        return;
                    }

                    // Enters VIDEOPREP. Outside the Double model, capture starts now; in Double it
                    // starts in _OnSelectedHeroSuccess, which starts recording when the state is
                    // still VIDEOPREP.
                    cybeZo.TSingleton<LevelInfoManager>.GetInstance().videoRecordState = VideoRecordState.VIDEOPREP;
                    if (cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager>.GetInstance().comBatModel != selneRo.Project.Assets.Scripts.DataManager.Combat.CombatModel.Double)
                    {
                        SysServer.StartRecord();
                    }
                }
            // When recording is disabled the state always ends as NONE, which hides all three
            // record buttons.
            if (!bCanRecord)
            {
                cybeZo.TSingleton<LevelInfoManager>.GetInstance().videoRecordState = VideoRecordState.NONE;
            }
            SetRecordButtonState(cybeZo.TSingleton<LevelInfoManager>.GetInstance().videoRecordState);
        }

        private void InitSelfConfirmStateListener()
        {
            // Watches ConfirmState of seat 0 of TeamType.OURS; if that seat info is null, no
            // listener is attached.
            var selfInfo = cybeZo.TSingleton<SelectHeroSystem>.GetInstance().PlayerSelectMgr.GetSeatInfo(TeamType.OURS, 0);
            if (selfInfo != null)
            {
                selfInfo.ConfirmState.AddListener(OnSelfConfirmStateChanged);
            }
        }

        private void RemoveSelfConfirmStateListener()
        {
            var selfInfo = cybeZo.TSingleton<SelectHeroSystem>.GetInstance().PlayerSelectMgr.GetSeatInfo(TeamType.OURS, 0);
            if (selfInfo != null)
            {
                selfInfo.ConfirmState.RemoveListener(OnSelfConfirmStateChanged);
            }
        }

        /// <summary>
        /// Ignored in observer mode, and only a change to confirmed has any effect. For
        /// AttackConquer maps, the avatar panel is opened from _OnNotifyConfirmSelectHeroResult
        /// instead.
        /// </summary>
        private void OnSelfConfirmStateChanged(bool cur, bool last)
        {
            if (cybeZo.TSingleton<LevelInfoManager>.GetInstance().m_bObserverMode)
            {
                return;
            }
            var bConfirmed = cur;
            if (bConfirmed && cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager>.GetInstance().MapMode != selneRo.Project.Assets.Scripts.DataManager.Combat.CombatMapMode.AttackConquer)
            {
                // selectedheroList must have an entry by confirmation time, or the index throws.
                PlayerUIManager.UIManager.Instance.GetPanel<SelectHeroAvatarPanel>(Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["SelectHeroAvatarPanel"], true).Show(cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.UserData>.GetInstance().selectedheroList[0]);
                ShowReturnButton(false);
            }
        }

        private void InitReturnButton()
        {
            // The return button is shown only in the Double combat model; in PVG record mode the
            // quit-video button replaces the record start button and the inscription page.
            if (cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager>.GetInstance().comBatModel == selneRo.Project.Assets.Scripts.DataManager.Combat.CombatModel.Double)
            {
                ShowReturnButton(true);
            }
            else
            {
                ShowReturnButton(false);
            }

            ShowQuitPlayVideo(cybeZo.TSingleton<OBRecordSystem>.GetInstance().CheckMode(OBRecordSystem.eRecordMode.PVG));

            // Voice is re-initialised on each show under the same conditions used in
            // InitComponent.
            if (!OBRecordSystem.GetInstance().CheckMode(OBRecordSystem.eRecordMode.PVG) && Voice.VoiceMgr.HasInited && (selneRo.Project.Assets.Scripts.DataManager.UserData.GetInstance().YuYinOpen || Voice.VoiceMgr.GetInstance().GetRoomVoiceOpen()))
            {
                Voice.VoiceMgr.GetInstance().InitVoice(maro, marocd, speaker, speakercd, false, string.Empty);
            }
        }

        private void OnClickReturn(GameObject go)
        {
            // Shows a confirmation dialog; ExitPage runs only if the user accepts it.
            PlayerUIManager.UIManager.Instance.GetPanel<MessageCheckPanel>(Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["MessageCheckPanel"], true).ShowMessage(UIHelper.getString(421), ExitPage, MessageTipType.Default);
            
        }

        private void ShowReturnButton(bool show)
        {
            if(objReturnBtn)
            {
                objReturnBtn.SetActive(show);
            }
        }


        private void ShowQuitPlayVideo(bool show)
        {
            objRecordStartButton.SetActive(!show);
            GemPag.gameObject.SetActive(!show);
            objQuitPlayVideoBtn.SetActive(show);
        }

        /// <summary>
        /// Listener for the select-hero countdown; nothing happens until the time goes below zero
        /// after a selection has been confirmed.
        /// </summary>
        private void OnTimeChanged(float cur, float last)
        {
            if (cur < 0 && selectedHero)
            {
                // Offline, only the Double combat model builds the lineup locally; offline in
                // other models, nothing happens here.
                if (cybeZo.TSingleton<RemoteManager>.GetInstance().OffLine)
                {
                    // Candidate hero ids for the second seat.
                    int[] list = new int[] { 202, 203, 205, 206, 208, 209, 210, 211, 212, 214, 215, 217, 301, 302, 304, 305, 410, 411, 412, 413, 414, 415, 416, 417, 418, 419, 420, 421, 422, 423, 424, 425, 426, 427, 430, 433, 444, 429, 449, 450, 443, 459, 434, 437, 438, 480, 483, 445 };
                    if (cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager>.GetInstance().comBatModel == selneRo.Project.Assets.Scripts.DataManager.Combat.CombatModel.Double &&
                    cybeZo.TSingleton<RemoteManager>.GetInstance().OffLine)
                    {
                        // Picks a hero id from the list at a random index, for use in seat 1.
                        int index = UnityEngine.Random.Range(0, list.Length-1);
                        index = list[index];

                        List<selneRo.Project.Assets.Scripts.DataManager.Char.CharHeroData> heroDatas = new List<selneRo.Project.Assets.Scripts.DataManager.Char.CharHeroData>();
                        int maxHeroCount = 2;
                        // Builds two entries. Entry i = 0 is filled from UserData: charId, the
                        // first selected hero, its skin and the current combat weapon. Entry i = 1
                        // gets posId 1, charId 2, level 1, the random hero and that hero's default
                        // skin.
                        for (int i = 0; i < maxHeroCount; i++)
                        {
                            int posId = i;
                            int heroId = index;
                            int charId = (i + 1);
                            int level = 1;
                            int skinId = 0;
                            int weaponId = 0;

                            if (i == 0)
                            {
                                charId = cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.UserData>.GetInstance().charId;
                                heroId = cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.UserData>.GetInstance().selectedheroList[0];
                                skinId = cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.UserData>.GetInstance().selectedheroListskin[0];
                                weaponId = cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.UserData>.GetInstance().WeaponData.CurCombatSelectWeaponID;
                                // The combat weapon choice is consumed here and reset to 0, and
                                // the hero's skin and weapon are then saved.
                                cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.UserData>.GetInstance().WeaponData.CurCombatSelectWeaponID = 0;
                                cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.UserDataSaveMgr>.GetInstance().SaveHeroSelectSkin(heroId, skinId);
                                cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.UserDataSaveMgr>.GetInstance().SaveHeroSelectWeapon(heroId, weaponId);
                            }
                            else
                            {
                                skinId = cybeZo.TSingleton<selneRo.DataManager.HeroSkins.HeroSkinsDataManager>.GetInstance().GetHeroDefaultSkinID(heroId);
                            }

                            // A weapon id of 0 falls back to WeaponHelper.GetHeroLevelWeaponID;
                            // for seat 1 this always happens, because weaponId starts at 0.
                            if (weaponId == 0)
                            {
                                weaponId = selneRo.DataManager.WeaponData.WeaponHelper.GetHeroLevelWeaponID(heroId);
                            }
                            selneRo.Project.Assets.Scripts.DataManager.Char.CharHeroData heroData=new selneRo.Project.Assets.Scripts.DataManager.Char.CharHeroData(heroId, posId, level, skinId);
                            heroData.hero_charID = charId;
                            heroData.useWeaponID = weaponId;
                            heroDatas.Add(heroData);
                        }

                        // Each entry is applied to the combat char with the matching hero_charID;
                        // ids with no combat char are skipped.
                        for (int i = 0; i < heroDatas.Count; i++)
                        {
                            var combatChar = cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager>.GetInstance().GetCombatChar(heroDatas[i].hero_charID);
                            if (combatChar != null)
                            {
                                combatChar.setHeroInfo(heroDatas[i]);
                            }
                        }

                        // Zeroes rankParam, triggers the battle start and clears selectedHero so
                        // that later negative ticks do not start the battle again.
                        cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager>.GetInstance().rankParam = 0;
                        cybeZo.TSingleton<SelectHeroSystem>.GetInstance().OnServerNotifyStartBattle();
                        heroDatas = null;
                        selectedHero = false;
                    }
                }
                else if (cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager>.GetInstance().comBatModel == selneRo.Project.Assets.Scripts.DataManager.Combat.CombatModel.Double
                    || cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager>.GetInstance().TeamMode == selneRo.Project.Assets.Scripts.DataManager.Combat.CombatTeamMode.CLASS_3V3V3V3)
                {
                    // Online, both branches mark the timeout and start DelayCheckStart by name, so
                    // StopAllCoroutines in Hide can cancel it before the 3-second wait ends.
                    selectHeroTimeOut = true;
                    this.StartCoroutine("DelayCheckStart");
                }
                else
                {
                    selectHeroTimeOut = true;
                    this.StartCoroutine("DelayCheckStart");
                }
            }
        }

        /// <summary>
        /// Waits 5 seconds, then runs the same exit as an accepted return.
        /// </summary>
        IEnumerator DelayExitPage()
        {
            yield return new WaitForSeconds(5);
            ExitPage();
        }

        /// <summary>
        /// Waits 3 seconds, then raises TestSelectHeroSuccessed with no payload; this is also
        /// scheduled from _OnConnectCombatSuccess.
        /// </summary>
        IEnumerator DelayCheckStart()
        {
            yield return new WaitForSeconds(3);
            cybeZo.TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.TestSelectHeroSuccessed, null);
        }

        private void _OnNotifyGroupExitMatch(object param)
        {
            Debug.Log("_OnNotifyGroupExitMatch");
            if (GameStateManager.GetInstance().CurrentState == GameState.SELECTHERO)
            {
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(1044), MessageTipType.Default);
                GameStateManager.GetInstance().ChangeState(GameState.GAMEHALL);
                cybeZo.TSingleton<RemoteManager>.GetInstance().DisposeCombatServer();
            }
        }

        private void _OnNotifyPlayerStatus(object param)
        {
            // param must be a boxed int, or the cast throws; only status 0 acts, returning to the
            // hall from SELECTHERO.
            int pStatus = (int)param;
            if (pStatus == 0)//退出当前选英雄界面
            {
                Debug.Log("ExitSelectHero");
                if (GameStateManager.GetInstance().CurrentState == GameState.SELECTHERO)
                {
                    GameStateManager.GetInstance().ChangeState(GameState.GAMEHALL);
                    cybeZo.TSingleton<RemoteManager>.GetInstance().DisposeCombatServer();
                }
            }
        }

        private void InitDisconnectEvent()
        {
            UILogicManager.GetInstance().AddEventListener(GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.DISCONNECT_SOCKET_ERR1, _OnNotifySocketDisconnect);
            UILogicManager.GetInstance().AddEventListener(GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.DISCONNECT_SOCKET_ERR2, _OnNotifySocketDisconnect);
            UILogicManager.GetInstance().AddEventListener(GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.CONNECT_COMBAT_SUCCESS, _OnConnectCombatSuccess);
            UILogicManager.GetInstance().AddEventListener(GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.DISCONNECT_SOCKET_ERR3, _OnNotifySocketDisconnect);
        }

        private void RemoveDisconnectEvent()
        {
            UILogicManager.GetInstance().RemoveEventListener(GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.DISCONNECT_SOCKET_ERR1, _OnNotifySocketDisconnect);
            UILogicManager.GetInstance().RemoveEventListener(GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.DISCONNECT_SOCKET_ERR2, _OnNotifySocketDisconnect);
            UILogicManager.GetInstance().RemoveEventListener(GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.CONNECT_COMBAT_SUCCESS, _OnConnectCombatSuccess);
            UILogicManager.GetInstance().RemoveEventListener(GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.DISCONNECT_SOCKET_ERR3, _OnNotifySocketDisconnect);
        }

        /// <summary>
        /// All three socket error events share this handler. It acts only while the panel is active
        /// and the state is not InGame, and bReconnecting ensures a single MESSAGE_OK_CALLBACK
        /// prompt until that attempt resolves.
        /// </summary>
        private void _OnNotifySocketDisconnect(object param)
        {
            if (IsActive)
            {
                if (GameStateManager.GetInstance().CurrentState != GameState.InGame)
                {
                    Debug.Log("..........._OnNotifySocketDisconnect");
                    if (!bReconnecting)
                    {
                        bReconnecting = true;
                        GameLogic.UILogic.MessageCallBackParam callBack = new GameLogic.UILogic.MessageCallBackParam();
                        callBack.message = UIHelper.getString((int)text_id.NET_ERROR_TIPS);
                        callBack.callback = OkCallBack;
                        cybeZo.TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.MESSAGE_OK_CALLBACK, callBack);
                    }
                }
            }
        }

        /// <summary>
        /// Runs after the prompt is accepted: it disposes and reconnects the remote manager, shows
        /// the loading panel and, after 3 seconds, lets DelayHideLoading decide whether to prompt
        /// again.
        /// </summary>
        private void OkCallBack()
        {
            cybeZo.TSingleton<RemoteManager>.GetInstance().Dispose();
            cybeZo.TSingleton<RemoteManager>.GetInstance().ReConnectGameServer();
            PlayerUIManager.UIManager.Instance.GetPanel<LoadingPanel>(Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["LoadingPanel"], true).Show();
            var co=StartCoroutine(DelayHideLoading(3.0f));
        }

        System.Collections.IEnumerator DelayHideLoading(float t)
        {
            yield return new WaitForSeconds(t);
            PlayerUIManager.UIManager.Instance.GetPanel<LoadingPanel>(string.Empty, true).Hide();
            // If the flag is still set after the wait, no CONNECT_COMBAT_SUCCESS has arrived, so
            // the flag is cleared and the disconnect check runs again, raising a new prompt if the
            // panel is still active.
            if (bReconnecting)
            {
                bReconnecting = false;
                this._OnNotifySocketDisconnect(null);
            }
        }


        void OnApplicationPause(bool paused)
        {
            // On resume (paused is false), asks BanSelHeroSystem to refresh.
            if (!paused)
            {
                cybeZo.TSingleton<BanSelHeroSystem>.GetInstance().RequestRefresh();
            }
        }

        private void _OnConnectCombatSuccess(object param)
        {
            // On a successful combat connect, hides any loading panel, refreshes, ends the
            // reconnect cycle and clears BWaitCHeart. If the countdown has already reached zero
            // with a confirmed selection, the start check is scheduled again: with CurTime.Value
            // at 0 and selectedHero true, DelayCheckStart fires after 3 seconds.
            if (PlayerUIManager.UIManager.Instance.GetPanelWithType<LoadingPanel>() != null)
            {
                PlayerUIManager.UIManager.Instance.GetPanel<LoadingPanel>(string.Empty, true).Hide();
            }
            Debug.Log("_OnConnectCombatSuccess............");
            cybeZo.TSingleton<BanSelHeroSystem>.GetInstance().RequestRefresh();
            bReconnecting = false;
            cybeZo.TSingleton<RemoteManager>.GetInstance().BWaitCHeart = false;
            if (cybeZo.TSingleton<SelectHeroSystem>.GetInstance().TimeMgr.CurTime.Value <= 0 && selectedHero)
            {
                this.StartCoroutine("DelayCheckStart");
            }
        }

        private void _OnSelectedHeroSuccess(object param)
        {
            // Restarts the start-sound timer. When recording is allowed, capture starts if
            // auto-record is on or a manual request is waiting in VIDEOPREP. It then permits
            // manual recording in the Double model and marks the hero as selected.
            _OnFinalCountDownStart();
            if (bCanRecord)
            {
                if (bAutoRecord || cybeZo.TSingleton<LevelInfoManager>.GetInstance().videoRecordState == VideoRecordState.VIDEOPREP)
                {
                    SysServer.StartRecord();
                }
            }
            PVECanRecord = true;
            selectedHero = true;
        }

        private void _OnNotifyConfirmSelectHeroResult(System.Object param)
        {
            // Restarts the sound timer and sets the selection flag in the same way; on
            // AttackConquer maps it also opens the avatar panel and hides the return button, which
            // OnSelfConfirmStateChanged skips for that map mode.
            _OnFinalCountDownStart();
            selectedHero = true;
            if (cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager>.GetInstance().MapMode == selneRo.Project.Assets.Scripts.DataManager.Combat.CombatMapMode.AttackConquer)
            {
                PlayerUIManager.UIManager.Instance.GetPanel<SelectHeroAvatarPanel>(Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["SelectHeroAvatarPanel"], true).Show(cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.UserData>.GetInstance().selectedheroList[0]);
                ShowReturnButton(false);
            }
        }

        private void _OnFinalCountDownStart()
        {
            // Stopping by name before starting by name keeps a single start-sound timer running
            // even when both success events arrive.
            StopCoroutine("_PlayStartSound");
            StartCoroutine("_PlayStartSound");
        }

        System.Collections.IEnumerator _PlayStartSound()
        {
            // The delay is FinalCountTime minus playSoundTime, for example 10 - 3 = 7 seconds; any
            // current sound is stopped before sound 1103 plays.
            yield return new WaitForSeconds(cybeZo.TSingleton<SelectHeroSystem>.GetInstance().TimeMgr.FinalCountTime - playSoundTime);
            galvaTra.Audio.AudioController.GetInstance().StopAudioSound();
            galvaTra.Audio.AudioController.GetInstance().PlayAudio(1103);
        }
        //----------------------------------------------------------------------------------------------

        private void _ReadSetting()
        {
            // Settings are stored as floats, and any value above 0 counts as on.
            float bInt = cybeZo.TSingleton<SystemSettingManager>.GetInstance().GetSettingValue(SettingDefine.CanRecordVideo);
            bCanRecord = (bInt > 0) ? true : false;

            float bInt2 = cybeZo.TSingleton<SystemSettingManager>.GetInstance().GetSettingValue(SettingDefine.AutoRecordVideo);
            bAutoRecord = (bInt2 > 0) ? true : false;
        }

        private void _SaveSetting()
        {
            // Writes both flags back as 1 or 0.
            float value = (bAutoRecord) ? 1 : 0;
            cybeZo.TSingleton<SystemSettingManager>.GetInstance().SaveSetting(SettingDefine.AutoRecordVideo, value);
            PlayerPrefs.Save();
            float value1 = (bCanRecord) ? 1 : 0;
            cybeZo.TSingleton<SystemSettingManager>.GetInstance().SaveSetting(SettingDefine.CanRecordVideo, value1);
        }

        private void RecordingButtonClick(GameObject go)
        {
            // Stop requests are ignored until the minimum recording time has passed, and while a
            // previous stop is still pending.
            if (!bCanStopRecord)
                return;

            if (!bClickRecordStop)
            {
                bClickRecordStop = true;
                SysServer.StopRecord();
            }
        }

        private void RecordStartButtonClick(GameObject go)
        {
            // When disk space is low, message 853 is shown and the buttons are refreshed without
            // changing state. Otherwise the state becomes VIDEOPREP; in the Double model before
            // selection success, capture waits for _OnSelectedHeroSuccess.
            if (Device.getDiskFreeSpace() < 1024)
            {
                var str = UIHelper.getString(853);
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(str, MessageTipType.Long);
                SetRecordButtonState(cybeZo.TSingleton<LevelInfoManager>.GetInstance().videoRecordState);
                return;
            }
            cybeZo.TSingleton<LevelInfoManager>.GetInstance().videoRecordState = VideoRecordState.VIDEOPREP;
            SetRecordButtonState(cybeZo.TSingleton<LevelInfoManager>.GetInstance().videoRecordState);

            if (cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager>.GetInstance().comBatModel == selneRo.Project.Assets.Scripts.DataManager.Combat.CombatModel.Double && !PVECanRecord)
            {
                return;
            }
            SysServer.StartRecord();
        }

        private void SetRecordButtonState(VideoRecordState state)
        {
            // Each button matches one state: Rec_2 for VIDEOSTART, Rec_3 for VIDEOREADY and Rec_1
            // for VIDEOPREP; NONE hides all three.
            if (objRecordingButton)
            {
                objRecordingButton.SetActive(state == VideoRecordState.VIDEOSTART);
            }
            if (objRecordStartButton)
            {
                objRecordStartButton.SetActive(state == VideoRecordState.VIDEOREADY);
            }

            if (objRecordPrepButton)
            {
                objRecordPrepButton.SetActive(state == VideoRecordState.VIDEOPREP);
            }
        }

        private void StopRecordSuc(string param)
        {
            // Platform callback after a stop succeeds: the state returns to VIDEOREADY, the stop
            // guard, auto-record flag and timer are reset, and any existing recording is shared.
            cybeZo.TSingleton<LevelInfoManager>.GetInstance().videoRecordState = VideoRecordState.VIDEOREADY;
            SetRecordButtonState(cybeZo.TSingleton<LevelInfoManager>.GetInstance().videoRecordState);
            bClickRecordStop = false;
            bAutoRecord = false;
            recordTime = 0;
            if (SysServer.ExistRecord())
                SysServer.ShareRecord();
        }

        private void StartRecordFail(string param)
        {
            // Platform callback when starting fails: the state becomes NONE, which hides every
            // record button, and message 855 is shown.
            cybeZo.TSingleton<LevelInfoManager>.GetInstance().videoRecordState = VideoRecordState.NONE;
            SetRecordButtonState(cybeZo.TSingleton<LevelInfoManager>.GetInstance().videoRecordState);
            var str = UIHelper.getString(855);
            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(str, MessageTipType.Long);
        }

        /// <summary>
        /// 语音处理
        /// </summary>
        /// <param name="go"></param>
        private void OnClickMacro(GameObject go)
        {
            Debug.Log("SelectHeroPanel.OnClickMacro");
            // Passes the four voice widgets to VoiceMgr, which applies the microphone toggle to
            // them.
            Voice.VoiceMgr.GetInstance().OnClickMicro(maro, marocd, speaker, speakercd, false, string.Empty);
        }

        private void OnClickSpeaker(GameObject go)
        {
            Debug.Log("SelectHeroPanel.OnClickSpeaker");
            Voice.VoiceMgr.GetInstance().OnClickSpeaker(maro, marocd, speaker, speakercd, false);
        }

        private void ExitPage()
        {
            // Leaves selection: the record state returns to VIDEOREADY, SelectHeroSystem quits the
            // selection and the combat data is disposed.
            cybeZo.TSingleton<LevelInfoManager>.GetInstance().videoRecordState = VideoRecordState.VIDEOREADY;
            cybeZo.TSingleton<SelectHeroSystem>.GetInstance().QuitSelectHero();
            cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager>.GetInstance().Dispose();
        }

        IEnumerator SendCombatHeart(float fTime)
        {
            // Requests the combat server time every fTime seconds, using HEARTNEEDTIME as passed
            // from Show; the loop never exits by itself and stops only with the panel's
            // coroutines.
            while (true)
            {
                yield return new WaitForSeconds(fTime);
                cybeZo.TSingleton<RemoteManager>.GetInstance().GetCombatServerTime();
            }
        }
    }
}
