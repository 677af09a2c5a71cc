/*
 * Drives a three-button in-game video recording indicator from a record state shared through
 * LevelInfoManager. Awake reads the saved record and auto-record flags, binds the button children,
 * and may start recording at once. Update then polls SysServer once per second while the state is
 * READY, moving it to RECORDING once the system confirms, and counts recording time toward a
 * minimum before a stop click is accepted. Stop success and start failure arrive as ThirdPtfMgr
 * callbacks that move the state to END or UNABLE. Each state change is mirrored to the buttons
 * through SetRecordButtonState, and both flags are written back to settings on destroy.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.OB;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo;
using selneRo.Project.Assets.Scripts.DataManager;
using PlayerUIManager;
using selneRo.GameLogic.Others;
using cybeZo;

public class RecordVideoButton : MonoBehaviour 
{

	/// <summary>
	/// Seconds of recording counted in Update before bCanStopRecord is set and the recording button
	/// starts accepting a stop click.
	/// </summary>
	private const int recordMinTime = 6;//首次录制不能小于时间
	/// <summary>
	/// Seconds between IsRecording polls while the state is READY.
	/// </summary>
	private const int intervalmaxTime = 1;//录制等待倒计时
	public float playSoundTime = 0f;
	void Awake()
	{
		// When the optional data component is present its enabled flag is copied, which stops
		// Update from running but does not skip Init below.
		XDataRecordVideoButton _Data = GetComponent<XDataRecordVideoButton>();
		if (_Data != null) 
		{
			enabled = _Data.enabled;
		}
		Init ();
	}
	// Update is called once per frame
	void Update () 
	{
		// intervalTime keeps growing in every state, so the first READY frame after a long wait
		// polls at once.
		intervalTime  += Time.deltaTime;
		if (TSingleton<LevelInfoManager>.GetInstance().videoRecordState == VideoRecordState.RECORD_READY && intervalTime >= intervalmaxTime )
		{
			intervalTime = 0f;
			// Recording counts as begun only when the system reports it; until then the prep
			// button stays shown.
			if(SysServer.IsRecording())
			{
				TSingleton<LevelInfoManager>.GetInstance().videoRecordState = VideoRecordState.RECORD_RECORDING;
				SetRecordButtonState(TSingleton<LevelInfoManager>.GetInstance().videoRecordState);
			}

		}

		// recordTime stops growing once it reaches the minimum, so it serves only as the gate for
		// bCanStopRecord.
		if (TSingleton<LevelInfoManager>.GetInstance().videoRecordState == VideoRecordState.RECORD_RECORDING && recordTime < recordMinTime) {
			recordTime += Time.deltaTime;
		}
		if (recordTime >= recordMinTime && !bCanStopRecord)
		{
			bCanStopRecord = true;
		}
	}
	/// <summary>
	/// 当前回自动录制
	/// </summary>
	public bool bAutoRecord
	{
		get;
		private set;
	}
	/// <summary>
	/// 是否能录制视频
	/// </summary>
	public bool bCanRecord
	{
		get;
		private set;
	}
	private GameObject objRecordingButton = null;
	private GameObject objRecordStartButton = null;
	private GameObject objRecordPrepButton = null;
	
	/// <summary>
	/// 已经点击录制结束
	/// </summary>
	bool bClickRecordStop = false;
	/// <summary>
	/// 能否结束录制，满足最小录制时间
	/// </summary>
	bool bCanStopRecord = false;
	float recordTime = 0f;
	/// <summary>
	/// 系统状态间隔判断
	/// </summary>
	float intervalTime = 0f;
	/// <summary>
	/// 初始化
	/// </summary>
	void Init()
	{
		_ReadSetting();
		InitCommponent ();
		InitData ();
		
	}
	/// <summary>
	/// 初始化关联绑定组件相关显示界面元素
	/// </summary>
	void InitCommponent()
	{
		// Each child is optional; a missing one leaves its field null, and both the click binding
		// and SetRecordButtonState skip it. Rec_1 gets no click handler.
		Transform trans = transform;

		Transform child = trans.FindChild("Top/Anchor/Record/Rec_2");
		if (child != null)
		{
			objRecordingButton = child.gameObject;
		}
		child = trans.FindChild("Top/Anchor/Record/Rec_1");
		if (child != null)
		{
			objRecordPrepButton = child.gameObject;
		}
		child = trans.FindChild("Top/Anchor/Record/Rec_3");
		if (child != null)
		{
			objRecordStartButton = child.gameObject;
		}

		if (objRecordingButton)
		{
			UIEventListener.Get(objRecordingButton).onClick = new UIEventListener.VoidDelegate(RecordingButtonClick);
		}
		if (objRecordStartButton)
		{
			UIEventListener.Get(objRecordStartButton).onClick = new UIEventListener.VoidDelegate(RecordStartButtonClick);
		}
	}
	/// <summary>
	/// 初始化数据
	/// </summary>
	void InitData()
	{

		// In replay mode the buttons are hidden and no platform callbacks are registered.
		if ( TSingleton<OBRecordSystem>.GetInstance().CheckMode(OBRecordSystem.eRecordMode.REPLAY) )// 回放模式不需要处理
		{
			TSingleton<LevelInfoManager>.GetInstance().videoRecordState = VideoRecordState.RECORD_UNABLE;

			SetRecordButtonState(TSingleton<LevelInfoManager>.GetInstance().videoRecordState);
			return;
		}

		//添加事件注册
		if (ThirdPtfMgr.Instance != null) {
			ThirdPtfMgr.Instance.OnStopRecordSuc = StopRecordSuc;
			ThirdPtfMgr.Instance.OnStartRecordFail = StartRecordFail;
		}



		//初始检测是否支持录制功能
		if (!SysServer.EnableRecord ()) {
			//不支持录制功能强制关闭设置
			bCanRecord = false;
		} 
		

		//检测是否开启自动自动录制视频
		if (bAutoRecord) 
		{
			// Auto-record needs both flags, and bCanRecord already reflects the system support
			// check above, so an unsupported device never starts here.
			if(bCanRecord)
			{
				//检测本地能使用的存储空间.
				if (Device.getDiskFreeSpace () < 1024.0f) {
					// With too little free space auto-record is turned off, and because the flag
					// is saved on destroy it stays off for later sessions; the state is left as
					// LevelInfoManager already held it.
					string msg = UIHelper.getString(853);			
					PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel> (UIPrefabManager.UIDefine["MessageCheckPanel"], true).ShowMessage (msg, MessageTipType.Long);
					
					bAutoRecord = false;
					SetRecordButtonState(TSingleton<LevelInfoManager>.GetInstance().videoRecordState);
					return;
				}

				//首次进来直接开始录制
				SysServer.StartRecord ();

				// READY shows the prep button; Update moves it to RECORDING once SysServer
				// confirms.
				TSingleton<LevelInfoManager>.GetInstance().videoRecordState = VideoRecordState.RECORD_READY;
			}


		}

		// Recording that is disabled or unsupported overrides whatever state was set, hiding all
		// three buttons.
		if(!bCanRecord)
		{
			TSingleton<LevelInfoManager>.GetInstance().videoRecordState = VideoRecordState.RECORD_UNABLE;
		}
		SetRecordButtonState(TSingleton<LevelInfoManager>.GetInstance().videoRecordState);
		
	}

	/// <summary>
	/// 销毁后，保存配置文件
	/// </summary>
	void OnDestroy()
	{
		_SaveSetting ();
	}
	
	/// <summary>
	/// 读取相关配置数据
	/// </summary>
	void _ReadSetting()
	{
		float auto = 0f;
		auto = TSingleton<SystemSettingManager>.GetInstance().GetSettingValue (SettingDefine.CanRecordVideo);
		// Any stored value above zero counts as on; zero or negative counts as off.
		bCanRecord = auto > 0 ? true : false;

		auto = TSingleton<SystemSettingManager>.GetInstance().GetSettingValue (SettingDefine.AutoRecordVideo);
		bAutoRecord = auto > 0 ? true : false;
	}

	/// <summary>
	/// 保存相关配置数据
	/// </summary>
	void _SaveSetting()
	{

		// Stored as 1 or 0 so that the greater-than-zero test in _ReadSetting reads them back
		// unchanged.
		float temp = bAutoRecord ? 1:0;
		TSingleton<SystemSettingManager>.GetInstance().SaveSetting(SettingDefine.AutoRecordVideo,temp );
		PlayerPrefs.Save();

		temp = bCanRecord? 1:0;
		TSingleton<SystemSettingManager>.GetInstance().SaveSetting(SettingDefine.CanRecordVideo,temp );
	}

	/// <summary>
	/// 视频录制中按钮回调
	/// </summary>
	/// <param name="go">Go.</param>
	void RecordingButtonClick(GameObject go)
	{
		//是否能结束录制
		if (!bCanStopRecord) {//不满足最小时间更新直接返回
			// Clicks during the first recordMinTime seconds of recording are ignored.
			return;		
		}
		if (!bClickRecordStop) {//已经点击后不在处理
			// Latched so repeated clicks send only one stop request; StopRecordSuc clears it.
			bClickRecordStop =  true;
			SysServer.StopRecord();// 发送结束录制消息
		}	
	}
	/// <summary>
	/// 视频录制开始回调
	/// </summary>
	/// <param name="go">Go.</param>
	void RecordStartButtonClick(GameObject go)
	{
		//检测本地能使用的存储空间.
		if (Device.getDiskFreeSpace() < 1024.0f) {
			// Low space falls back to UNABLE, which hides every button including the start one, so
			// no retry is offered from here.
			string msg = UIHelper.getString(853);			
			PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel> (UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage (msg, MessageTipType.Long);
			
			//录制状态初始化从不录制开始初始化
			TSingleton<LevelInfoManager>.GetInstance().videoRecordState = VideoRecordState.RECORD_UNABLE;
			
			SetRecordButtonState(TSingleton<LevelInfoManager>.GetInstance().videoRecordState);
			return;
		}

		SysServer.StartRecord ();

		TSingleton<LevelInfoManager>.GetInstance().videoRecordState = VideoRecordState.RECORD_READY;
		SetRecordButtonState(TSingleton<LevelInfoManager>.GetInstance().videoRecordState);
	}
	/// <summary>
	/// 设置视频录制提示按钮
	/// </summary>
	/// <param name="state">State.</param>
	void SetRecordButtonState(VideoRecordState state)
	{
		// At most one button is visible at a time: RECORDING shows Rec_2, END shows the start
		// button Rec_3, READY shows Rec_1, and UNABLE or any other state hides all three.
		if (objRecordingButton) {
			objRecordingButton.SetActive(state == VideoRecordState.RECORD_RECORDING);
		}
		if (objRecordStartButton) {
			objRecordStartButton.SetActive(state == VideoRecordState.RECORD_END);
		}
		if (objRecordPrepButton) {
			objRecordPrepButton.SetActive(state == VideoRecordState.RECORD_READY);
		}
	}

	/// <summary>
	/// 停止录制成功回调
	/// </summary>
	/// <param name="param">Parameter.</param>
	void StopRecordSuc(string param)
	{
		
		// END brings back the start button so the player can record again.
		TSingleton<LevelInfoManager>.GetInstance().videoRecordState = VideoRecordState.RECORD_END;
		SetRecordButtonState(TSingleton<LevelInfoManager>.GetInstance().videoRecordState);

		bClickRecordStop = false;

		// Clearing bAutoRecord means the saved setting turns auto-record off after a finished
		// recording.
		bAutoRecord = false;
		recordTime = 0f;
		//录制完成回调播放是否弹出分享对话框
		if (SysServer.ExistRecord())
		{
			SysServer.ShareRecord();
		}
	}

	/// <summary>
	/// 开始录制失败
	/// </summary>
	/// <param name="param">Parameter.</param>
	void StartRecordFail(string param)
	{
		// A failed start hides all buttons and shows a message panel.
		TSingleton<LevelInfoManager>.GetInstance().videoRecordState = VideoRecordState.RECORD_UNABLE;
		SetRecordButtonState(TSingleton<LevelInfoManager>.GetInstance().videoRecordState);

		//开启录制视频录制失败检测、有权限却录制失败
		string msg = UIHelper.getString(855);
		PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel> (UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage (msg, MessageTipType.Long);
	}

}
