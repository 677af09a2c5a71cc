/*
 * Boots the offline hall scene. On the first Awake in asset-bundle or little-update mode it runs
 * an async chain: wait for dependency data, preload the config bundles, run the language step,
 * then load the data bundle for the current language. Only after that does it reach AwakeStart;
 * otherwise AwakeStart runs at once. AwakeStart does one-time global init, guarded by the static
 * m_bInit, then per-scene setup, registers mInstance, enters the hall state and applies saved
 * settings. The per-frame hooks drive the managers only once mInstance is set.
 */
using System.Collections;
using System.Text;
using AbMgr;
using selneRo.GameLogic.GameStrategy;
using selneRo.GameLogic.Others;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using LevelUtility = selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.UIScript;
using galvaTra.Audio;
using galvaTra.FX;
using cybeZo;
using UnityEngine;
using System;

public class OffLineHallScene : CHallSceneBase
{
	private const string m_PathluaFile = "Language/LanguageProcess";

	private const string m_luaFun = "sdkLanguageProcess";

	private static OffLineHallScene mInstance;

	/// <summary>
	/// Static, so it survives reloads of this scene; it is set at the end of AwakeStart's
	/// first-time block and also gates the startup sound in Update.
	/// </summary>
	public static bool m_bInit;

	/// <summary>
	/// Reset in Awake, so each instance starts background track 1001 once, on its first Update
	/// after init.
	/// </summary>
	private bool hasPlaySound;

	public static OffLineHallScene Instance
	{
		get
		{
			return mInstance;
		}
	}

	private void Awake()
	{
		Debug.Log("OffLineHallScene:Awake");

		FS.IS_TEACHLOAD = true;

		DevDebug.Log(new StringBuilder().Append("FS.IS_AB == ").Append(FS.IS_AB).ToString());

		SetIosDefualtQuality();

		UILabel.ChangeName = "SimHei";

		ServerInfoManager.GetInstance().Simple = false;

		// Later Awakes, or builds without bundle modes, skip the async chain and initialise
		// synchronously in this frame.
		if (!m_bInit && (FS.IS_AB || FS.IS_LitUpdate))
		{
			StartCoroutine(ABModePreLoad());
		}
		else
		{
			sdkLanguageProcess();
			AwakeStart();
		}

		hasPlaySound = false;
	}

	private void OnLoadDataResComplete(string str)
	{
		AwakeStart();
	}

	/// <summary>
	/// Yields one frame at a time for as long as inOk stays false, then requests the config preload
	/// with OnLoadConfigSuc as the callback.
	/// </summary>
	private IEnumerator ABModePreLoad()
	{
		while (!ABDependenceDataMgr.GetInstance().inOk)
		{
			yield return null;
		}
		AbResMgr.Instance().PreLoadConfigAb(OnLoadConfigSuc);
	}

	private void OnLoadConfigSuc(string str)
	{
		sdkLanguageProcess();
		// The language step runs before this request, which passes the current language name to
		// the data-bundle load.
		AbResMgr.Instance().LoadDataResAb(OnLoadDataResComplete, true, LanguageManager.GetInstance().GetCurLanguageName());
	}

	private void AwakeStart()
	{
		// Only the first AwakeStart per process runs this block; the audio delegate is added only
		// when the tagged object exists and lacks one.
		if (!m_bInit)
		{
			DevProfiler.G_Delegate_PssMem = Device.GetPssMem;

			GameObject soundController = GameObject.FindGameObjectWithTag("SoundController");
			
			if (soundController && soundController.GetComponent<AudioControllerDelegate>() == null)
			{
				soundController.AddComponent<AudioControllerDelegate>();
			}

			GameManager.GetInstance().InitGame();
			GameManager.GetInstance().InitData();
			GameStateManager.GetInstance();

			PlayerUIManager.UIManager.Instance.Init();
			ABDependenceDataMgr.GetInstance();
			UserData.GetInstance().ReadUserLocalData();

			m_bInit = true;
		}

		// Everything from here runs on every AwakeStart, including re-entries of the scene.
		TitleFont.InitTitleFont();
		
		// Needs an active object named bg_black, since Find returns null for missing or inactive
		// objects.
		GameObject.Find("bg_black").SetActive(false);

		// Set only here, so FixedUpdate, OnApplicationQuit and OnDestroy do nothing while the
		// bundle chain is still pending.
		mInstance = this;

		WeaponViewCamera.Create();

		GameStateManager.GetInstance().ChangeState(GameState.HallState);
		LanguageManager.GetInstance().ChannelId = ThirdPtfMgr.Instance.GetChannelType();

		_SystemSetting();
	}

	private void Start()
	{
		Debug.Log("OffLineHallScene:Start");
	}

	private void OnLevelWasLoaded()
	{
		// Hall targets wait for the UI root before switching, DevState switches at once, and any
		// other target is ignored here.
		if (LoadingLevelConfig.to_view == GameState.HallState)
		{
			StartCoroutine(WaitChangeState());
		}
		else if (LoadingLevelConfig.to_view == GameState.DevState)
		{
			GameStateManager.GetInstance().ChangeState(LoadingLevelConfig.to_view);
		}
	}

	private IEnumerator WaitChangeState()
	{
		while (!GameObject.Find("UI Root (2D)"))
		{
			yield return null;
		}
		GameStateManager.GetInstance().ChangeState(LoadingLevelConfig.to_view);
	}

	private void FixedUpdate()
	{
		// Skipped until AwakeStart has registered the instance.
		if (mInstance == null)
		{
			return;
		}
		GameStateManager.GetInstance().Update();
		GameManager.GetInstance().FixedUpdate();
		UIEventManager.Instance.Update(Time.time);
	}

	private void OnClickExit()
	{
		Application.Quit();
	}

	private void Update()
	{
		if (m_bInit && !hasPlaySound)
		{
			hasPlaySound = true;
			AudioController.GetInstance().PlayBackSound(1001);
		}
	}

	private void OnApplicationQuit()
	{
		if (!(mInstance == null))
		{
			GameStateManager.GetInstance().Dispose();
			GameManager.GetInstance().Dispose();
		}
	}

	private void OnApplicationPause(bool paused)
	{
	}

	private void OnDestroy()
	{
		if (mInstance == null)
		{
			return;
		}
		
		DragPanelItemCreator.Instance.Dispose();
	}

	private void _SystemSetting()
	{
		SystemSettingManager.GetInstance().ReadSetting();
		// MusicVolume feeds SoundVolume, while SoundVolume feeds both ActorVolume and AudioVolume.
		float settingValue = SystemSettingManager.GetInstance().GetSettingValue(SettingDefine.MusicVolume);
		AudioController.GetInstance().SoundVolume = settingValue;
		float settingValue2 = SystemSettingManager.GetInstance().GetSettingValue(SettingDefine.SoundVolume);
		AudioController.GetInstance().ActorVolume = settingValue2;
		AudioController.GetInstance().AudioVolume = settingValue2;
		float settingValue3 = SystemSettingManager.GetInstance().GetSettingValue(SettingDefine.VibrancySwitch);
		// A stored 1 turns vibration on and 0 turns it off; any positive value counts as on.
		bool isVibrate = settingValue3 > 0f;
		UIHelper.isVibrate = isVibrate;
		LevelUtility.DefaultSettingDefine.SystemDefaultSetting();
		// Float settings are truncated to int before the enum cast, e.g. 2.0 gives quality value
		// 2.
		EffectQuality effectQuality = (EffectQuality)((int)SystemSettingManager.GetInstance().GetSettingValue(SettingDefine.EffectQuality));
		QualityManager.GetInstance().QualitySetter = effectQuality;
		EffectQuality sceneQuality = (EffectQuality)((int)SystemSettingManager.GetInstance().GetSettingValue(SettingDefine.SceneQuality));
		QualityManager.GetInstance().QualityScene = sceneQuality;
		EffectQuality modelQuality = (EffectQuality)((int)SystemSettingManager.GetInstance().GetSettingValue(SettingDefine.ModelQuality));
		QualityManager.GetInstance().QualityModel = modelQuality;
		string version = Device.getVersion();
		// Dots are stripped, so "1.2.3" becomes "123" and then 123; if parsing fails, TryParse
		// leaves version2 at 0.
		version = version.Replace(".", string.Empty);
		int version2 = 0;
		int.TryParse(version, out version2);
		ServerInfoManager.GetInstance().ClientVersion = version2;
	}
}
