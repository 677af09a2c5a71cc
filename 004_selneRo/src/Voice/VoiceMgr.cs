/*
 * Manages voice chat through a single persistent component on the "BluetoothManager" object, which
 * wraps a YoumeHelper backend behind the IVoice interface. Callers run Init, then Join and Leave.
 * Each call stores its callback under an event-type key, and OnVoiceCallback runs that callback
 * when a JSON message of that type arrives. Most calls are ignored until the "vcb_init" message
 * sets the init flag. Mute choices are stored in PlayerPrefs, where 0 means muted. The UI helpers
 * flip microphone and speaker sprites, animate cooldowns and tips, and lower game audio while
 * voice is active. Per-user status events are folded into bitmasks, and Update pushes them to the
 * registered icons every 3 seconds.
 */
using UnityEngine;
using LitJson;
using System.Collections;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.GameLogic.Others;
using System.Collections.Generic;
using selneRo.GameLogic.GameHallLogic.RoomSystem;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using galvaTra.Audio;
using selneRo;
using cybeZo;
using System;

namespace Voice
{
	public class VoiceMgr : MonoBehaviour
	{
		/// <summary>
		/// Values of the "callbackType" field in native JSON messages, also used as keys of the
		/// callbacks dictionary.
		/// </summary>
		public const string VCB_INIT = "vcb_init";
		public const string VCB_UNINIT = "vcb_uninit";
		public const string VCB_JOIN = "vcb_join";
		public const string VCB_LEAVE = "vcb_leave";
		public const string VCB_MIC_SPEAKER_STATUS = "vcb_mic_speaker_status";

		/// <summary>
		/// PlayerPrefs keys where WeakVolume saves the volume settings it read before lowering
		/// audio, so RestoreVolume can put them back.
		/// </summary>
		public const string VV_AUDIO = "vv_audio";
		public const string VV_ACTOR = "vv_actor";
		public const string VV_SOUND = "vv_sound";

		public const string VBV_AUDIO = "vbv_audio";
		public const string VBV_SOUND = "vbv_sound";

		/// <summary>
		/// PlayerPrefs keys: the speaker and microphone entries hold 1 for open and 0 for muted;
		/// VS_TEACH counts the remaining hint displays.
		/// </summary>
		public const string VS_SPEAKER = "vs_speaker";
		public const string VS_MICROPHONE = "vs_microphone";
		public const string VS_TEACH = "vs_teach";
		public const string VS_ROOM_VOICE_OPEN = "vs_room_voice_open";

		public const float VOICE_CD_TIME = 1f;
		public const float VOICE_INIT_CD_TIME = 1f;

		public const float VOICE_TIP_TIME = 2f;

		/// <summary>
		/// Mode argument of UpdateMicrophoneButton and UpdateSpeakerButton.
		/// </summary>
		public const int VOICE_BUTTON_TOGGLE = 2;
		public const int VOICE_BUTTON_OPEN = 1;
		public const int VOICE_BUTTON_CLOSE = 0;

		/// <summary>
		/// Per-user status bitmask: value 16 is the microphone bit and value 1 is the speaker bit.
		/// Update shows an icon only for 17 (both bits) or 1 (speaker bit alone).
		/// </summary>
		public const int M0S0 = 0;
		public const int M1S0 = 16;
		public const int M0S1 = 1;
		public const int M1S1 = 17;

		/// <summary>
		/// Caps applied by WeakVolume: music is lowered to 0.2 and sound or actor volume to 0.5,
		/// and only when the setting is higher.
		/// </summary>
		public const float VOICE_DEFAULT_BG_VOLUME = 0.2f;
		public const float VOICE_DEFAULT_SND_VOLUME = 0.5f;

		private const string ANDROID_VOICE_HOST_CLASS = "com.dw.Unity.xGameBase";

		/// <summary>
		/// Set by Awake or lazily by GetInstance.
		/// </summary>
		public static VoiceMgr Instance;
		/// <summary>
		/// Static mirrors of backend state. HasInited is set by the init reply and HasJoined by the
		/// join and leave replies. OnApplicationPause and OnMicEvent check them.
		/// </summary>
		public static bool HasInited;
		public static bool HasJoined;
		public static bool HasStatusIconDisplayed; //是否正在显示麦克风开关

		/// <summary>
		/// Static and shared by every caller; Awake assigns it before any voice call can run.
		/// </summary>
		private static IVoice voiceImpl;

		/// <summary>
		/// These fields are flipped by the toggle methods, but the Get methods read PlayerPrefs
		/// instead of them.
		/// </summary>
		private  bool speakerMute;
		private  bool microphoneMute;
		/// <summary>
		/// Becomes true only when the VCB_INIT reply arrives, not inside Init, so calls made
		/// between Init and that reply return early.
		/// </summary>
		private  bool isInited;

		/// <summary>
		/// Holds one pending callback per event type, so a second Join made before the first reply
		/// replaces the first callback.
		/// </summary>
		private static Dictionary<string, VoiceCallback> callbacks;

		/// <summary>
		/// Both coroutines are started and stopped by name, so StopCoroutine with the same string
		/// finds them.
		/// </summary>
		private Coroutine microcdRoutine;
		private Coroutine speakercdRoutine;

		/// <summary>
		/// Cooldown sprites that MacroCD and SpeakerCD drive. The button update methods reassign
		/// them, so the last UI to call those methods owns the animation.
		/// </summary>
		private UISprite mMicrocd;
		private UISprite mSpeakercd;
		private bool mHasRoomId;

		/// <summary>
		/// The stored callback is called on each poll to look up the icon, so it may return null
		/// once the icon is gone.
		/// </summary>
		private Dictionary<string,MicStatusCallback> mMicCbDict;//记录每个用户在语音照片墙上对应的UISprite，以便根据其在语音中心的状态更新照片墙上的icon


		/// <summary>
		/// Values use the M?S? bitmask; registration starts each user at 0.
		/// </summary>
		private Dictionary<string, int> mMicStatusDict;//记录每个队员在语音中心的状态，每3秒钟轮询一次
		private float mMicIconUpdateTime = 0f;

		/// <summary>
		/// GetComponent is tried first. Otherwise AddComponent attaches a new component, and its
		/// Awake runs during that call and assigns Instance and voiceImpl before GetInstance
		/// returns.
		/// </summary>
		public static VoiceMgr GetInstance()
		{
			if (null == Instance)
			{
				GameObject bluetoothMgrGameObj = GameObject.Find("BluetoothManager").gameObject;
				Instance = bluetoothMgrGameObj.GetComponent<VoiceMgr>();
				if (null == Instance)
				{
					Instance = bluetoothMgrGameObj.AddComponent<VoiceMgr>();
				}
			}

			return Instance;
		}

		/// <summary>
		/// A second VoiceMgr destroys its whole GameObject. The first one attaches YoumeHelper if
		/// it is missing, builds the dictionaries, and survives scene loads.
		/// </summary>
		private void Awake()
		{
			if (Instance != null)
			{
				DestroyImmediate(gameObject);

			}
			else
			{
				Instance = this;
				GameObject bluetoothMgrGameObj = GameObject.Find("BluetoothManager").gameObject;
				if (null == bluetoothMgrGameObj.GetComponent<YoumeHelper>())
				{
					bluetoothMgrGameObj.AddComponent<YoumeHelper>();
				}
				voiceImpl = bluetoothMgrGameObj.GetComponent<YoumeHelper>();

				callbacks = new Dictionary<string, VoiceCallback>();

				mMicCbDict = new Dictionary<string,MicStatusCallback>();
				mMicStatusDict = new Dictionary<string, int>();

				DontDestroyOnLoad(gameObject);
			}
		}

		void Start()
		{
		
		}

		void OnDestroy()
		{
		
		}

		/// <summary>
		/// A non-null callback registers or replaces the entry and resets that user's status to 0.
		/// A null callback unregisters the user.
		/// </summary>
		public void RegisterMicEvent(string userid,MicStatusCallback getMicStatusIconFunc)
		{
			Debug.Log("RegisterMicEvent() userid = " + userid);
			if( null!=mMicCbDict && userid != null && mMicStatusDict != null)
			{
				if( getMicStatusIconFunc != null)
				{
					mMicCbDict[userid] = getMicStatusIconFunc;
					mMicStatusDict[userid] = 0;
				}
				else if( mMicCbDict.ContainsKey(userid))
				{
					mMicCbDict.Remove(userid);
					mMicStatusDict.Remove(userid);
				}
			}
		}

		/// <summary>
		/// Clearing HasStatusIconDisplayed also stops the icon polling in Update.
		/// </summary>
		public void ClearMicEvent()
		{
			Debug.Log("ClearMicEvent() ");
			if( null != mMicCbDict)
			{
				mMicCbDict.Clear();
			}

			if( null != mMicStatusDict)
			{
				mMicStatusDict.Clear();
			}

			HasStatusIconDisplayed = false;

		}
		public void SetUserId(int userid)
		{
			voiceImpl.SetUserId(userid);
		}


		/// <summary>
		/// The callback is stored before the native and backend init so that the "vcb_init" reply
		/// can find it. ResetStatus then writes 0 to both mute entries, so GetMicrophoneMute and
		/// GetSpeakerMute report muted once the init reply arrives.
		/// </summary>
		public void Init (int userid, VoiceCallback OnInited)
		{
			callbacks [VCB_INIT] = OnInited;
			NativeInit ();
			voiceImpl.Init (userid);
			ResetStatus ();
		}

		/// <summary>
		/// This does nothing before initialization. Otherwise it removes this component once the
		/// uninit callback has run, so later calls go through GetInstance again.
		/// </summary>
		public void Uninit (VoiceCallback OnUninited)
		{
			if (!isInited) {
				return;
			}
			// Both init flags drop immediately, so every gated call returns early even before the
			// uninit reply arrives.
			callbacks [VCB_UNINIT] = OnUninited;
			voiceImpl.Uninit ();
			isInited = false;
			HasInited = false;
		}

		public void UseMobileNetwork (bool use)
		{
			if (!isInited) {
				return;
			}
			voiceImpl.UseMobileNetwork (use);
		}

		public void SetCallback ()
		{
			if (!isInited) {
				return;
			}
			voiceImpl.SetCallback ();
		}

		public void Join (string roomId, string userid, VoiceCallback OnJoined)
		{
			if (!isInited) {
				return;
			}
			// A null or empty user id falls back to the local character id.
			if (userid == null || userid.Equals (string.Empty)) {
				userid = "" + UserData.GetInstance ().charId;
			}

			// An empty room id is replaced by the team's character ids joined with "_". For
			// example, ids 101, 102 and 103 give "101_102_103". A null room id is passed through
			// unchanged. If the team info is unavailable or the team is empty, the method returns
			// before storing OnJoined, so no join callback ever fires.
			if(roomId != null && roomId.Length <= 0)
			{
				CombatTeamInfo teamInfo = null;
				if(!CombatDataRemoteManager.GetInstance().GetTeamInfo(LevelInfoManager.GetInstance().PlayerTeamID, out teamInfo)) return;

				if(teamInfo.teamCharList.Count <= 0) return;

				CombatCharInfo combatCharInfo = null;
				for(int i=0;i<teamInfo.teamCharList.Count;i++)
				{
					combatCharInfo = teamInfo.teamCharList[i];
					roomId = roomId + combatCharInfo.charId + "";

					if(i != teamInfo.teamCharList.Count-1) roomId += "_";
				}
				Debug.Log("VoiceMgr.Join() roomId = " + roomId);
			}

			// These locals shadow the fields and hold the stored PlayerPrefs state. Audio is
			// lowered if either channel is open.
			bool microphoneMute = GetInstance().GetMicrophoneMute();
			bool speakerMute = GetInstance().GetSpeakerMute();
			if( !microphoneMute || !speakerMute)
			{
				WeakVolume();
			}

			callbacks [VCB_JOIN] = OnJoined;
			voiceImpl.Join (roomId, userid);
		}

		public void Leave (string roomId, VoiceCallback OnLeft)
		{
			if (!isInited) {
				return;
			}
			// The room id is derived the same way as in Join, so leaving with an empty id targets
			// the same team room.
			if(roomId != null && roomId.Length <= 0)
			{
				CombatTeamInfo teamInfo = null;
				if(!CombatDataRemoteManager.GetInstance().GetTeamInfo(LevelInfoManager.GetInstance().PlayerTeamID, out teamInfo)) return;

				if(teamInfo.teamCharList.Count <= 0) return;

				CombatCharInfo combatCharInfo = null;
				for(int i=0;i<teamInfo.teamCharList.Count;i++)
				{
					combatCharInfo = teamInfo.teamCharList[i];
					roomId = roomId + combatCharInfo.charId + "";
					
					if(i != teamInfo.teamCharList.Count-1) roomId += "_";
				}

				Debug.Log("VoiceMgr.Leave() roomId = " + roomId);
			}

			//开启战斗中系统音效类型的声音
			RestoreVolume();

			callbacks [VCB_LEAVE] = OnLeft;
			voiceImpl.Leave (roomId);
		}

		/// <summary>
		/// The saved values come from the settings manager, not from the current AudioController
		/// volumes. The sound setting is saved under both VV_AUDIO and VV_ACTOR. For example, with
		/// music 0.8 and sound 0.3, SoundVolume becomes 0.2 and the other two volumes are left
		/// unchanged.
		/// </summary>
		public void WeakVolume()
		{
			cybeZo.TSingleton<SystemSettingManager>.GetInstance().ReadSetting();
			float soundMgr = cybeZo.TSingleton<SystemSettingManager>.GetInstance().GetSettingValue(SettingDefine.MusicVolume);
			float actorMgr = cybeZo.TSingleton<SystemSettingManager>.GetInstance().GetSettingValue(SettingDefine.SoundVolume);
			Debug.Log("VoiceMgr.WeakVolume() = " + TSingleton<AudioController>.GetInstance().SoundVolume + "," 
			          + TSingleton<AudioController>.GetInstance().AudioVolume + ", " 
			          + TSingleton<AudioController>.GetInstance().ActorVolume);

			PlayerPrefs.SetFloat (VV_SOUND, soundMgr);
			PlayerPrefs.SetFloat (VV_AUDIO, actorMgr);
			PlayerPrefs.SetFloat (VV_ACTOR, actorMgr);

			if (soundMgr > VOICE_DEFAULT_BG_VOLUME)
				TSingleton<AudioController>.GetInstance().SoundVolume = VOICE_DEFAULT_BG_VOLUME;
			if (actorMgr > VOICE_DEFAULT_SND_VOLUME)
			{
				TSingleton<AudioController>.GetInstance().AudioVolume = VOICE_DEFAULT_SND_VOLUME;
				TSingleton<AudioController>.GetInstance().ActorVolume = VOICE_DEFAULT_SND_VOLUME;
			}
			
				Debug.Log("VoiceMgr.WeakVolume()2 = " + TSingleton<AudioController>.GetInstance().SoundVolume + "," 
			          + TSingleton<AudioController>.GetInstance().AudioVolume + ", " 
			          + TSingleton<AudioController>.GetInstance().ActorVolume);
		}

		/// <summary>
		/// When nothing has been saved yet, the current settings act as the fallback values.
		/// </summary>
		public void RestoreVolume()
		{
			if(GetInstance().IsInConference())
			{
				cybeZo.TSingleton<SystemSettingManager>.GetInstance().ReadSetting();
				float soundMgr = cybeZo.TSingleton<SystemSettingManager>.GetInstance().GetSettingValue(SettingDefine.MusicVolume);
				float actorMgr = cybeZo.TSingleton<SystemSettingManager>.GetInstance().GetSettingValue(SettingDefine.SoundVolume);


				TSingleton<AudioController>.GetInstance().SoundVolume = PlayerPrefs.GetFloat (VV_SOUND, soundMgr);
				TSingleton<AudioController>.GetInstance().AudioVolume = PlayerPrefs.GetFloat (VV_AUDIO, actorMgr);
				TSingleton<AudioController>.GetInstance().ActorVolume = PlayerPrefs.GetFloat (VV_ACTOR, actorMgr);
				
				Debug.Log("VoiceMgr.RestoreVolume() 2 = " + TSingleton<AudioController>.GetInstance().SoundVolume + "," 
				          + TSingleton<AudioController>.GetInstance().AudioVolume + ", " 
				          + TSingleton<AudioController>.GetInstance().ActorVolume);
			}
		}

		/// <summary>
		/// The method flips the field, not the stored preference, and returns the new mute state.
		/// It returns false when not initialized.
		/// </summary>
		public bool ToogleMicrophoneMute ()
		{

			if (!isInited) {
				return false;
			}

			microphoneMute = !microphoneMute;
			voiceImpl.SetMicrophoneMute (microphoneMute);
			PlayerPrefs.SetInt (VS_MICROPHONE, microphoneMute ? 0 : 1);

			return microphoneMute;
		}

		/// <summary>
		/// The method returns the requested state, but it also returns false when not initialized,
		/// so false alone does not prove the microphone is open.
		/// </summary>
		public bool SetMicrophoneMute (bool mute)
		{
			if (!isInited) {
				return false;
			}
			microphoneMute = mute;
			voiceImpl.SetMicrophoneMute (mute);
			PlayerPrefs.SetInt (VS_MICROPHONE, mute ? 0 : 1);

			return mute;
		}

		public bool ToogleSpeakerMute ()
		{
			if (!isInited) {
				return false;
			}
			speakerMute = !speakerMute;
			voiceImpl.SetSpeakerMute (speakerMute);
			PlayerPrefs.SetInt (VS_SPEAKER, speakerMute ? 0 : 1);

			return speakerMute;
		}

		public bool SetSpeakerMute (bool mute)
		{
			if (!isInited) {
				return false;
			}
			speakerMute = mute;
			voiceImpl.SetSpeakerMute (mute);
			PlayerPrefs.SetInt (VS_SPEAKER, mute ? 0 : 1);
			return mute;
		}

		/// <summary>
		/// A missing key reads as 0, which means muted. Before init the method reports unmuted.
		/// </summary>
		public bool GetMicrophoneMute ()
		{
			
			if (!isInited) {
				return false;
			}
			int micmute = PlayerPrefs.GetInt (VS_MICROPHONE, 0);
			return  micmute == 0 ? true : false;
		}

		public bool GetSpeakerMute ()
		{
			
			if (!isInited) {
				return false;
			}
			int speakmute = PlayerPrefs.GetInt (VS_SPEAKER, 0);
			return  speakmute == 0 ? true : false;
		}

		/// <summary>
		/// A missing key means room voice is off.
		/// </summary>
		public  bool GetRoomVoiceOpen()
		{
			if (!isInited) {
				return false;
			}
			int mode = PlayerPrefs.GetInt (VS_ROOM_VOICE_OPEN, 0);
			return  mode == 1 ? true : false;
		}

		public  void SetRoomVoiceOpen(bool roomVoiceOpen)
		{			
			if (!isInited) {
				return;
			}
			PlayerPrefs.SetInt (VS_ROOM_VOICE_OPEN, roomVoiceOpen ? 1 : 0);
		}

		public bool IsInConference ()
		{
			if (!isInited) {
				return false;
			}
			
			return voiceImpl.IsInConference ();
		}

		/// <summary>
		/// When not in a conference, the method joins and optimistically shows both buttons open
		/// with a one-second cooldown. The room id comes from the current room, or stays empty so
		/// that Join derives the team room. The join tip appears whatever errcode the reply
		/// carries.
		/// </summary>
		public void OnClickMicro (UISprite maro, UISprite marocd, UISprite speaker, UISprite speakercd, bool hasRoomId, string userid = "")
		{
			Debug.Log ("VoiceMgr.OnClickMicro");

			if (!GetInstance().IsInConference()) {

				GetInstance().Join(hasRoomId == false ? string.Empty : ("" + cybeZo.TSingleton<RoomSystem>.GetInstance().CurrentRoom.RoomInfo.RoomID), userid, (int errcode, string  parameters) => {
				Debug.Log ("VoiceMgr.onClickMacro() join callback" + errcode + " params = " + parameters);
				showTip (maro, "成功加入我方语音房间", VOICE_TIP_TIME);
				});

				UpdateMicrophoneButton(VOICE_BUTTON_OPEN, 
				                       maro, marocd, speaker, speakercd, VOICE_CD_TIME);

				UpdateSpeakerButton(VOICE_BUTTON_OPEN, 
				                    maro, marocd, speaker, speakercd, VOICE_CD_TIME);
				
				
				// Restarting by name prevents two animations from running on the same cooldown
				// sprite when clicks repeat.
				StopCoroutine ("MacroCD");
				microcdRoutine = StartCoroutine ("MacroCD", VOICE_CD_TIME);
				StopCoroutine ("SpeakerCD");
				speakercdRoutine = StartCoroutine ("SpeakerCD", VOICE_CD_TIME);
			} else {

				UpdateMicrophoneButton(VOICE_BUTTON_TOGGLE,
				                       maro, marocd, speaker, speakercd, VOICE_CD_TIME);
				
				// The sprite names are the button state. Game audio is restored only when both
				// buttons show their "_d" (off) sprites after the toggle.
				if( (maro.spriteName == "micro_d") && (speaker.spriteName == "speaker_d"))
				{
					RestoreVolume();
				}
				else
				{
					WeakVolume();
				}
			}

		}

		/// <summary>
		/// The buttons are rebuilt from the stored mute state. When both channels are stored muted,
		/// the join reply re-applies both mutes and the teach hint may show. After the buttons are
		/// set, setting HasStatusIconDisplayed starts the polling in Update.
		/// </summary>
		public void InitVoice (UISprite maro, UISprite marocd, UISprite speaker, UISprite speakercd, bool hasRoomId, string userid = "")
		{
			Debug.Log ("VoiceMgr.InitVoice()");

			mSpeakercd = speakercd;
			mMicrocd = marocd;
			mHasRoomId = hasRoomId;
			if (userid == null || userid.Equals (string.Empty)) {
				userid = "" + UserData.GetInstance ().charId;
			}

			bool microphoneMute = GetInstance().GetMicrophoneMute();
			bool speakerMute = GetInstance().GetSpeakerMute();

			if( microphoneMute && speakerMute)
			{
				if (!GetInstance().IsInConference())
				{
					GetInstance().Join(hasRoomId == false ? string.Empty : ("" + cybeZo.TSingleton<RoomSystem>.GetInstance().CurrentRoom.RoomInfo.RoomID), userid, (int errcode, string parameters) => 
					                   {
						Debug.Log("VoiceMgr.InitVoice() 1 join callback" + errcode + " params = " + parameters);
						GetInstance().SetMicrophoneMute(true);
						GetInstance().SetSpeakerMute(true);
					});
				}

				checkTeach(maro);
			}
			else
			{
				if (!GetInstance().IsInConference())
				{
					GetInstance().Join(hasRoomId == false ? string.Empty : ("" + cybeZo.TSingleton<RoomSystem>.GetInstance().CurrentRoom.RoomInfo.RoomID), userid, (int errcode, string parameters) => 
					{
						Debug.Log("VoiceMgr.InitVoice() 2 join callback" + errcode + " params = " + parameters);

						showTip(maro, "成功加入我方语音房间", VOICE_TIP_TIME);
					});

				}
			}
			
			GetInstance().UpdateMicrophoneButton(microphoneMute ? VOICE_BUTTON_CLOSE : VOICE_BUTTON_OPEN, 
			                       maro, marocd, speaker, speakercd, VOICE_CD_TIME);
			
			GetInstance().UpdateSpeakerButton(speakerMute ? VOICE_BUTTON_CLOSE : VOICE_BUTTON_OPEN,
			                    maro, marocd, speaker, speakercd, VOICE_CD_TIME);


			HasStatusIconDisplayed = true;
		}

		/// <summary>
		/// Calls a static Java method through JNI, which only works on Android. The using block
		/// disposes the Java class handle.
		/// </summary>
		private static  void CallNativeFunction (string c, string apiName, params object[] args)
		{
			Debug.Log ("VoiceMgr.CallNativeFunction " + apiName + " calling...");
			using (AndroidJavaClass jc = new AndroidJavaClass (c))
			{
				jc.CallStatic (apiName, args);
			}
		}

		public  void NativeInit ()
		{
			Debug.Log ("VoiceMgr.NativeInit() ");
			CallNativeFunction(ANDROID_VOICE_HOST_CLASS, "initVoiceJni");
		}

		/// <summary>
		/// Mirrors OnClickMicro but toggles the speaker. It passes an empty user id, so Join falls
		/// back to the local character id.
		/// </summary>
		public  void OnClickSpeaker (UISprite maro, UISprite marocd, UISprite speaker, UISprite speakercd, bool hasRoomId)
		{
			Debug.Log ("VoiceMgr.OnClickSpeaker");
			if (!GetInstance().IsInConference()) {

				GetInstance().Join(hasRoomId == false ? string.Empty : ("" + cybeZo.TSingleton<RoomSystem>.GetInstance().CurrentRoom.RoomInfo.RoomID), string.Empty, (int errcode, string  parameters) => 
				{
					Debug.Log ("VoiceMgr.onClickSpeaker() join callback" + errcode + " params = " + parameters);

					showTip(speaker, "成功加入我方语音房间", VOICE_TIP_TIME);
				});

				UpdateMicrophoneButton(VOICE_BUTTON_OPEN, 
				                       maro, marocd, speaker, speakercd, VOICE_CD_TIME);
				
				UpdateSpeakerButton(VOICE_BUTTON_OPEN, 
				                    maro, marocd, speaker, speakercd, VOICE_CD_TIME);
				
				
				StopCoroutine ("MacroCD");
				microcdRoutine = StartCoroutine ("MacroCD", VOICE_CD_TIME);
				StopCoroutine ("SpeakerCD");
				speakercdRoutine = StartCoroutine ("SpeakerCD", VOICE_CD_TIME);
			} else {
				UpdateSpeakerButton(VOICE_BUTTON_TOGGLE,
				                    maro, marocd, speaker, speakercd, VOICE_CD_TIME);
				if( (maro.spriteName == "micro_d") && (speaker.spriteName == "speaker_d"))
				{
					RestoreVolume();
				}
				else
				{
					WeakVolume();
				}
			}
		}


		/*
		mode : 0 micro_d
		1 micro
		2 toggle
		*/
		public void UpdateMicrophoneButton (int mode, UISprite maro, UISprite marocd, UISprite speaker, UISprite speakercd,  float cd = VOICE_CD_TIME)
		{
			mMicrocd = marocd;
			
			if (mode == VOICE_BUTTON_TOGGLE) {
				if (marocd.fillAmount == 0) {
					if (maro.spriteName == "micro") {
						maro.spriteName = "micro_d";
						GetInstance().SetMicrophoneMute(true);
						showTip(maro, "已关闭麦克风", VOICE_TIP_TIME);
					} else {
						maro.spriteName = "micro";

						GetInstance().SetMicrophoneMute(false);
						showTip(maro, "已开启麦克风", VOICE_TIP_TIME);

						UpdateSpeakerButton(VOICE_BUTTON_OPEN,
						                    maro, marocd, speaker, speakercd, VOICE_CD_TIME);

					}
				}
			} else if (mode == VOICE_BUTTON_OPEN){
				if (maro.spriteName == "micro_d") {
					maro.spriteName = "micro";
					GetInstance().SetMicrophoneMute(false);
				}
			} else if (mode == VOICE_BUTTON_CLOSE)
			{
				if  (maro.spriteName == "micro")
				{
					maro.spriteName = "micro_d";
					GetInstance().SetMicrophoneMute(true);
				}
			}
		}

		/*
		mode : 0 speaker_d
		1 speaker
		2 toggle
		*/
		public void UpdateSpeakerButton (int mode, UISprite maro, UISprite marocd, UISprite speaker, UISprite speakercd,  float cd = VOICE_CD_TIME)
		{
			mSpeakercd = speakercd;
			if (mode == VOICE_BUTTON_TOGGLE) {
				if (speakercd.fillAmount == 0) {
					if (speaker.spriteName == "speaker") {
						speaker.spriteName = "speaker_d";
						GetInstance().SetSpeakerMute(true);
						UpdateMicrophoneButton(VOICE_BUTTON_CLOSE, maro, marocd, speaker, speakercd, VOICE_CD_TIME);
						showTip(speaker, "已关闭扬声器", VOICE_TIP_TIME);
					} else {
						speaker.spriteName = "speaker";
						GetInstance().SetSpeakerMute(false);
						showTip(speaker, "已开启扬声器", VOICE_TIP_TIME);
					}
				}
			} else if (mode == VOICE_BUTTON_OPEN){
				if (speaker.spriteName == "speaker_d") 
				{
					speaker.spriteName = "speaker";
					GetInstance().SetSpeakerMute(false);
				}
			} else if (mode == VOICE_BUTTON_CLOSE)
			{
				if (speaker.spriteName == "speaker") 
				{
					speaker.spriteName = "speaker_d";
					GetInstance().SetSpeakerMute(true);
				}
			}
		}

		/// <summary>
		/// The root sprite must have children named "LabelBg" and "Label".
		/// </summary>
		public void showTip (UISprite root, string txt, float time, float delay = 0f)
		{
			UISprite bg = root.transform.FindChild ("LabelBg").GetComponent<UISprite> ();
			UILabel lbl = root.transform.FindChild ("Label").GetComponent<UILabel> ();
			StartCoroutine (PlayTipAnim (bg, lbl, txt, time, delay));
		}

		/// <summary>
		/// A missing VS_TEACH key reads as 0, so no hint shows. Otherwise the hint appears after a
		/// two-second delay and the count drops by one.
		/// </summary>
		public void checkTeach (UISprite root)
		{
			int teachCount = PlayerPrefs.GetInt(VS_TEACH);
			if (0 < teachCount)
			{
				showTip (root, "点此开启语音通话", VOICE_TIP_TIME, VOICE_TIP_TIME);
				PlayerPrefs.SetInt(VS_TEACH, teachCount-1);
			}
		}

		/// <summary>
		/// 9999 marks a missing key, so the hint count of 3 is seeded only on the first init and
		/// later inits keep the remaining count.
		/// </summary>
		private void ResetStatus()
		{
			PlayerPrefs.SetInt (VS_SPEAKER, 0);
			PlayerPrefs.SetInt (VS_MICROPHONE, 0);
			
			int teachCount = PlayerPrefs.GetInt(VS_TEACH, 9999);
			if (9999 == teachCount)
			{
				PlayerPrefs.SetInt (VS_TEACH, 3);
			}
		}

		/*
		 * 语音冷却动画效果
		 */
		IEnumerator MacroCD (float cd)
		{
			// The fill runs in 20 steps of cd/20 seconds. With cd = 1, it falls from 1.0 to 0.95,
			// 0.90 and so on, reaching 0 after 1 second. A fill of 0 unlocks toggle mode in the
			// button update methods.
			int step = 20;
			mMicrocd.fillAmount = 1.0f;
			while(step-- > 0)
			{
				yield return new WaitForSeconds (cd/20);
				mMicrocd.fillAmount = step/20.0f;
			}
			mMicrocd.fillAmount = 0f;
		}
		
		IEnumerator SpeakerCD (float cd)
		{
			int step = 20;
			mSpeakercd.fillAmount = 1.0f;
			while(step-- > 0)
			{
				yield return new WaitForSeconds (cd/20);
				mSpeakercd.fillAmount = step/20.0f;
			}
			mSpeakercd.fillAmount = 0f;
		}	

		/// <summary>
		/// The bg sprite must have a child named "LabelBg_1". Both backgrounds and the label are
		/// shown for the given time and then hidden, and the text is cleared.
		/// </summary>
		IEnumerator PlayTipAnim (UISprite bg, UILabel lbl, string txt, float time, float delay)
		{
			if (0 < delay)
			{
				yield return new WaitForSeconds (delay);	
			}

			UISprite bg2 = bg.transform.FindChild ("LabelBg_1").GetComponent<UISprite>();
			bg.enabled = true;
			bg2.enabled = true;
			lbl.text = txt;
			lbl.enabled = true;
			yield return new WaitForSeconds (time);
			bg.enabled = false;
			bg2.enabled = false;
			lbl.text = string.Empty;
			lbl.enabled = false;
		}

		/// <summary>
		/// Builds the same three-field shape that OnVoiceCallback parses.
		/// </summary>
		public static string createJsonStr (string callbackType, int code, string data)
		{
			JsonData jsondata = new JsonData ();
			
			jsondata ["callbackType"] = callbackType;
			jsondata ["code"] = code;
			jsondata ["data"] = data;

			return jsondata.ToJson ();
		}

		/// <summary>
		/// Acts only while initialized and joined. For each channel stored as open, the backend is
		/// muted on pause and unmuted on resume. Channels stored as muted stay untouched, and
		/// neither the fields nor PlayerPrefs change.
		/// </summary>
		void OnApplicationPause (bool pauseStatus)  
	    {  
			Debug.Log("VoiceMgr.OnApplicationPause " + pauseStatus + " " + HasInited + " " + HasJoined);
			if( !HasInited || !HasJoined)
			{
				return;
			}

			bool microphoneMute = GetInstance().GetMicrophoneMute();
			bool speakerMute = GetInstance().GetSpeakerMute();

			Debug.Log("VoiceMgr.OnApplicationPause " + microphoneMute + " " + speakerMute);

			if( !microphoneMute)
			voiceImpl.SetMicrophoneMute(pauseStatus == true ? true : microphoneMute);
			if( !speakerMute)
			voiceImpl.SetSpeakerMute(pauseStatus == true ? true : speakerMute);
		}

		void OnApplicationFocus(bool focusStatus)
		{
			Debug.Log("VoiceMgr.OnApplicationFocus " + focusStatus);

		}

		/// <summary>
		/// Events are ignored unless joined and registered for that user. Statuses 0 and 2 set the
		/// microphone and speaker bits. Status 1 keeps only the speaker bit and status 3 keeps only
		/// the microphone bit. Any other status clears both. For example, 0 then 2 gives 17, and a
		/// later 1 gives 1.
		/// </summary>
		void OnMicEvent(string userid, int status)
		{
			Debug.Log("OnMicEvent() " + userid + " status = " + status);

			if( !HasJoined)
			{
				return;
			}
			if( null != mMicCbDict && userid != null)
			{
				Debug.Log("OnMicEvent() 2");

				if( mMicCbDict.ContainsKey(userid))
				{
					int oldStatus = mMicStatusDict[userid];
					switch(status)
					{
					case 0:
						oldStatus |= M1S0;
						break;
					case 1:
						oldStatus &= M0S1;
						break;
					case 2:
						oldStatus |= M0S1;
						break;
					case 3:
						oldStatus &= M1S0;
						break;
					default:
						oldStatus = M0S0;
						break;
					}
					mMicStatusDict[userid] = oldStatus;
				}
			}

		}

		public  void OnVoiceCallback (string jsonstr)
		{
			Debug.Log ("VoiceMgr - OnVoiceCallback message: jsonstr=" + jsonstr);

			// The code field is read as an int and the data field as a string for every event
			// type.
			JsonData jsonData = JsonMapper.ToObject (jsonstr);
			string callbackType = (string)jsonData ["callbackType"];
			int code = (int)jsonData ["code"];
			JsonData dataObj = jsonData ["data"];

			Debug.Log("VoiceMgr - OnVoiceCallback message: callback=" + callbackType + " code " + code + " data " + dataObj);

			switch (callbackType) 
			{
			case VCB_INIT:
				
				// The flags are set before the user callback runs, so the callback can already use
				// the gated methods.
				isInited = true;
				HasInited = true;
				
				if (callbacks.ContainsKey (callbackType)) {
					callbacks [callbackType] ( code, (string)dataObj);
				}

				break;
				
			case VCB_UNINIT:
				
				if (callbacks.ContainsKey (callbackType)) {
					callbacks [callbackType] ( code, (string)dataObj);
				}
				// Only this component is removed. Unity's null check on a destroyed object then
				// sends GetInstance down the re-adding path.
				Destroy (gameObject.GetComponent<VoiceMgr> ());
				
				
				break;
				
			case VCB_JOIN:
				
				if (callbacks.ContainsKey (callbackType)) {
					callbacks [callbackType] ( code, (string)dataObj);
				}
				HasJoined = true;
				
				
				break;
				
			case VCB_LEAVE:
				
				if (callbacks.ContainsKey (callbackType)) {
					callbacks [callbackType] ( code, (string)dataObj);
				}
				
				
				HasJoined = false;
				
				
				break;
			case VCB_MIC_SPEAKER_STATUS:
				{
					Debug.Log("VoiceMgr.OnVoiceCallback() VCB_MIC_SPEAKER_STATUS " + dataObj);
					string jsonString = (string)dataObj;
					// The data has the form "userId_status", so "1234_2" gives user "1234" with
					// status 2. Any string that does not split into exactly two parts is ignored.
					string[] json1 = jsonString.Split ('_');
					if (json1 == null || json1.Length != 2)
						return;

					Debug.Log("VoiceMgr.OnVoiceCallback() VCB_MIC_SPEAKER_STATUS 2");
					string userId = json1[0];
					int status = int.Parse(json1[1]);

					OnMicEvent(userId, status);
				}
				break;
			}
		}

		/// <summary>
		/// The empty room id makes Leave derive the team room from the current team.
		/// </summary>
		public void OnCombatTimeOut (object param)
		{
			VoiceMgr.GetInstance ().Leave (string.Empty, (int errcode, string parameters) => {
				Debug.Log ("OnCombatTimeout() callback" + errcode + " params = " + parameters);
			});
		}

		void Update()
		{
			// Runs about every 3 seconds, resetting the timer each time, and only after InitVoice
			// has marked the icons as displayed.
			if( HasStatusIconDisplayed )
			{
				

				mMicIconUpdateTime+=Time.deltaTime;
				if( mMicIconUpdateTime >= 3)
				{
					mMicIconUpdateTime = 0f;
					// The keys are copied into a list so that the dictionary can be indexed by
					// position during the loop.
					List<string> keys = new List<string>(mMicStatusDict.Keys);

					for( int i=0;i<mMicStatusDict.Count;i++)
					{
						string userid = keys[i];
						int status = mMicStatusDict[userid];

						// The local user's own entry is forced to 0, so their own icon is always
						// hidden.
						if( userid.Equals(UserData.GetInstance().charId + ""))
						{
							status = 0;
						}
						if( mMicCbDict[userid] != null)
						{
							UISprite icon = mMicCbDict[userid](userid);
							Debug.Log("VoiceMgr.Update() icon = " + icon + " status = " + status);
							if( null != icon)
							{
								// 17 shows "micro_using" and 1 shows "speaker_using". Every other
								// value hides the icon, including 16 (microphone bit without
								// speaker bit).
								switch(status)
								{
									case M1S1:
									icon.spriteName = "micro_using";
									icon.gameObject.SetActive(true);
									break;
									case M0S1:
									icon.spriteName = "speaker_using";
									icon.gameObject.SetActive(true);
									break;
								default:
									icon.gameObject.SetActive(false);
									break;
								}
							}
						}

					}
				}
			}
		}

	}
}
