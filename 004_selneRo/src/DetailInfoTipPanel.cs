/*
 * Runs the in-battle detail panel, which can be toggled open and shut, shows the battle clock,
 * offers exit or surrender, and drives the screen-recording buttons. Show plays the open
 * animation. Hide plays the clip as a coroutine and only then calls base.Hide. The recording state
 * lives in LevelInfoManager.videoRecordState and is shared with the platform callbacks: a start
 * click sets PREPARE, Update polls SysServer.IsRecording to reach RECORD, and StopRecordSuc or
 * StartRecordFail set STOP or NONE. The AutoRecordVideo setting is read in Initialize and written
 * back in OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using cybeZo;
using UIUserDefineType = PlayerUIManager.UIManager;
using UIUserDefineDefine = selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager;
using UIApi = UIHelper;
using AppUIString = selneRo.GameLogic.UILogic.UIStringHelper;
using TimerFun = selneRo.Project.Assets.Scripts.Utility.TimerFun;
using LevelInfoManager= selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager;
using VideoRecordState = selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.VideoRecordState;
using GameStrategyPVE = selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.GameStrategyPVE;
using SystemSettingManager=selneRo.GameLogic.Others.SystemSettingManager;
using SettingDefine = selneRo.GameLogic.Others.SettingDefine;
using CombatMapMode = selneRo.Project.Assets.Scripts.DataManager.Combat.CombatMapMode;
using selneRo.Project.Helper;
using CombatDataRemoteManager=selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager;

public class DetailInfoTipPanel : NGUIBasePanel
{
    GameObject objBattleViewSetting;                //战斗视图设置
    private bool mIsShow = false;                   //表明面板是否显示中
    /// <summary>
    /// Set only when a swipe starts on a finger that belongs to neither joystick; On_SwipeEnd acts
    /// only while it is set.
    /// </summary>
    private bool mIsSwipe = false;
    private UILabel mBattleTimeLb;
    private GameObject mExitBtn;
    private GameObject mCapitulateBtn;
    private Animation mAnimation;
    private string mAnim;

    /// <summary>
    /// True when the CanRecordVideo setting is positive, and read again each time _ReadSetting
    /// runs.
    /// </summary>
    public bool bCanRecord { get; private set; }
    GameObject objRecordingButton = null;       // 录视频中
    GameObject objRecordStartButton = null;     //开始录制视频按钮
    GameObject objRecordPrepButton = null;      //准备录视频按钮
    bool bClickRecordStop = false;              //点击了停止录像按钮
    /// <summary>
    /// Turns true once recordTime reaches recordMinTime; until then RecordingButtonClick ignores
    /// clicks, and StopRecordSuc clears it again.
    /// </summary>
    bool bCanStopRecord = false;                //可以停止录制
    float recordTime = 0;                       //录制时间
    const int recordMinTime = 6;                //6s 开始录制至少的时间
    const int intervalmaxTime = 1;
    /// <summary>
    /// Loaded from AutoRecordVideo, cleared when the user stops a recording, and saved back in
    /// OnDestroy.
    /// </summary>
    bool bAutoRecord = false;
    protected override void Awake()
    {
        base.Awake();

        // The XData component carries the editor values, here the enabled flag and the animation
        // clip name; without it mAnim stays null.
        XDataDetailInfoTipPanel pHelper = GetComponent<XDataDetailInfoTipPanel>();
        if (null != pHelper)
        {
            enabled = pHelper.enabled;

            mAnim = pHelper.str_AnimationClipName;
        }
    }

    void Start()
    {

        // These are static events, so OnDestroy must remove both handlers or the events keep
        // calling a destroyed panel.
        EasyTouch.On_SwipeStart += On_SwipeStart;
        EasyTouch.On_SwipeEnd += On_SwipeEnd;
        PlayerUIManager.UIManager.Instance.AddPanel(this.GetType().ToString(), this);
    }

    void Update()
    {
        // The timer grows every frame but is reset only while PREPARE, so SysServer.IsRecording is
        // polled at most once a second; at 60 fps that is about every 60 frames.
        intervalTime += Time.deltaTime;
        if (TSingleton<LevelInfoManager>.GetInstance().videoRecordState == VideoRecordState.PREPARE
            && intervalTime >= 1f)
        {
            intervalTime = 0;
            if (SysServer.IsRecording())
            {
                TSingleton<LevelInfoManager>.GetInstance().videoRecordState = VideoRecordState.RECORD;
                SetRecordButtonState(TSingleton<LevelInfoManager>.GetInstance().videoRecordState);
            }
        }
        // The count runs only in RECORD and stops at the minimum, so with recordMinTime 6 the stop
        // button answers after about 6 s of recording.
        if (TSingleton<LevelInfoManager>.GetInstance().videoRecordState == VideoRecordState.RECORD && recordTime < recordMinTime)
        {
            recordTime += Time.deltaTime;
        }
        if (recordTime >= recordMinTime && !bCanStopRecord)
        {
            bCanStopRecord = true;
        }

        // The back key toggles the panel like the switch button, but only while ThirdPtfMgr has
        // this instance registered, which Show does and Hide resets.
        if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
        {
            OnClickSwitch(null);
        }
    }

    protected override void OnDestroy()
    {
        EasyTouch.On_SwipeStart -= On_SwipeStart;
        EasyTouch.On_SwipeEnd -= On_SwipeEnd;

        TSingleton<LevelInfoManager>.GetInstance().m_BattleTime.RemoveListener(OnBattleTimeUpdate);
        // Persists bAutoRecord so that stopping a recording, which clears it, carries over to
        // later battles.
        _SaveSetting();
        if (ThirdPtfMgr.Instance != null)
        {
            ThirdPtfMgr.Instance.OnStopRecordSuc -= StopRecordSuc;
            ThirdPtfMgr.Instance.OnStartRecordFail -= StartRecordFail;
        }

        base.OnDestroy();
    }
    float intervalTime=0f;
    #region override
    public override void Show()
    {
        // Cancels a pending hide, so reopening during the hide animation does not end with
        // ResetWhenHide hiding the panel again.
        StopCoroutine("PlayHideAnimation");
        base.Show();
        ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);
        mIsShow = true;
        InitWhenShow();
    }
    void InitWhenShow()
    {
        // The UI particle camera stays off while the panel is open; ResetWhenHide turns it back
        // on.
        BattleViewManager.SetActiveUIParticleCamera(false);
        if (mAnimation)
        {
            if (mAnimation.isPlaying)
            {
                mAnimation.Stop();
            }
            UIAnimationHelper.Instance.PlayAnimation(mAnimation, mAnim, true, 1f);
        }

        // Refreshed on every show because the shared record state can change while the panel is
        // hidden.
        SetRecordButtonState(TSingleton<LevelInfoManager>.GetInstance().videoRecordState);
    }


    /// <summary>
    /// Returns at once and clears mIsShow right away, so the next toggle shows the panel even while
    /// the hide animation is still running.
    /// </summary>
    public override bool Hide()
    {
        // Unity cannot start a coroutine on an inactive object, so an already inactive panel only
        // has its flags reset.
        if (gameObject.activeSelf)
        {
            StartCoroutine("PlayHideAnimation");
        }
        mIsShow = false;
        ThirdPtfMgr.Instance.ResetKeyCheckOnly(GetInstanceID(), gameObject.name);
        return true;
    }

    void ResetWhenHide()
    {
        // Stops the hide coroutine that called this, along with any other coroutine on the panel.
        StopAllCoroutines();
        BattleViewManager.SetActiveUIParticleCamera(true);
        base.Hide();
    }
    IEnumerator PlayHideAnimation()
    {
        if (mAnimation)
        {
            if (mAnimation.isPlaying)
            {
                mAnimation.Stop();
            }
            UIAnimationHelper.Instance.PlayAnimation(mAnimation, mAnim, false, 1f);
            // Waits the clip's full length so base.Hide runs only after the closing animation has
            // played.
            float fAnimDuration = mAnimation[mAnim].length;
            yield return new WaitForSeconds(fAnimDuration);
        }
        ResetWhenHide();
    }

    /// <summary>
    /// The controls must be found before InitData sets the record buttons and before the timer
    /// listener can write the time label.
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();
        _ReadSetting();
        InitComponent();
        InitData();
        TSingleton<LevelInfoManager>.GetInstance().m_BattleTime.AddListener(OnBattleTimeUpdate);
    }
    #endregion
    #region InitUI
    void InitComponent()
    {
        mBattleTimeLb = this.GetComponent<UILabel>("Time");
        //声明控件
        mExitBtn = GetObj("Button_Exit");
        mCapitulateBtn = GetObj("Button_GiveUp");
        // Adventure maps get an exit button with a confirm step; other modes hide it and show
        // surrender, except in observer mode, where both are hidden.
        if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.Adventure)
        {
            NGUITools.SetActive(mExitBtn, true);
            if (mExitBtn)
                UIEventListener.Get(mExitBtn).onClick = OnClickExit;
            NGUITools.SetActive(mCapitulateBtn, false);
        }
        else
        {
            if (TSingleton<LevelInfoManager>.GetInstance().m_bObserverMode)
            {
                NGUITools.SetActive(mExitBtn, false);
                NGUITools.SetActive(mCapitulateBtn, false);
            }
            else
            {
                NGUITools.SetActive(mExitBtn, false);
                NGUITools.SetActive(mCapitulateBtn, true);
            }
        }

        // The return button and the switch button share one toggle handler.
        GameObject objReturn =  GetObj("Btn_Return");//返回按钮
        if (objReturn)
            UIEventListener.Get(objReturn).onClick = OnClickSwitch;

        //返回按钮(隐藏自身)
        GameObject objSwitch = GetObj("Button_Switch");
        if (objSwitch)
            UIEventListener.Get(objSwitch).onClick = OnClickSwitch;

        Transform tmp99 = this.transform;
        // Only Rec_2 (recording) and Rec_3 (start) get click handlers; Rec_1 only marks the
        // PREPARE state.
        Transform tmpRec = tmp99.FindChild("Rec_2");
        if (tmpRec != null)
        {
            objRecordingButton = tmpRec.gameObject;
        }
        tmpRec = tmp99.FindChild("Rec_1");
        if (tmpRec != null)
        {
            objRecordPrepButton = tmpRec.gameObject;
        }
        tmpRec = tmp99.FindChild("Rec_3");
        if (tmpRec != null)
        {
            objRecordStartButton = tmpRec.gameObject;
        }
        if (objRecordingButton)
        {
            UIEventListener.Get(objRecordingButton).onClick = RecordingButtonClick;
        }
        if (objRecordStartButton)
        {
            UIEventListener.Get(objRecordStartButton).onClick = RecordStartButtonClick;
        }

        tmpRec = tmp99.FindChild("Button_Setting");
        if (tmpRec != null)
        {
            objBattleViewSetting = tmpRec.gameObject;
        }
        if (objBattleViewSetting)
        {
            // Observers get no battle view settings button.
            if(TSingleton<LevelInfoManager>.GetInstance().m_bObserverMode)
            {
                objBattleViewSetting.SetActive(false);
            }
            else
            {
                UIEventListener.Get(objBattleViewSetting).onClick = BattleViewSettingClick;
            }
        }

        // This is the legacy Animation component on the same object, used by Show and
        // PlayHideAnimation.
        mAnimation = animation;
    }
    
    void InitData()
    {
        if (ThirdPtfMgr.Instance != null)
        {
            ThirdPtfMgr.Instance.OnStopRecordSuc += StopRecordSuc;
            ThirdPtfMgr.Instance.OnStartRecordFail += StartRecordFail;
        }

        _ReadSetting();

        // A platform without recording forces NONE, and SetRecordButtonState then hides all three
        // record buttons.
        if (!SysServer.EnableRecord())
        {
            TSingleton<LevelInfoManager>.GetInstance().videoRecordState = VideoRecordState.NONE;
        }

        SetRecordButtonState(TSingleton<LevelInfoManager>.GetInstance().videoRecordState);

    }
    #endregion
    #region Action
    //切换
    void OnClickSwitch(GameObject go)
    {
        SetState(!mIsShow);
        return;
    }

    // 退出战场
    void OnClickExit(GameObject go)
    {   
        // The confirm dialog routes OK to OnClickOK (quit) and Cancel to OnClickCancel.
        PlayerUIManager.UIManager.Instance.GetPanel<MessageCheckPanel>(UIUserDefineDefine.UIDefine["MessageCheckPanel"], true)
           .ShowMessage(AppUIString.GetUIStringInfo(229), OnClickOK, OnClickCancel, MessageTipType.Default);

        // Both joysticks stay off while the dialog is open; only OnClickCancel turns them back on.
        EasyJoystickNGUI.Instance("0").enabled = false;
        EasyJoystickNGUI.Instance("1").enabled = false;
    }

    void OnClickOK()
    {
        if (GameStrategyPVE.GetInstance())
        {
            GameStrategyPVE.GetInstance().RequestQuitCombat();
        }
        Hide();
    }

    void OnClickCancel()
    {
        EasyJoystickNGUI.Instance("0").enabled = true;
        EasyJoystickNGUI.Instance("1").enabled = true;
    }
    /// <summary>
    /// 战斗视图设置
    /// </summary>
    /// <param name="go"></param>
    void BattleViewSettingClick(GameObject go)
    {
        // The panel hides itself before it opens the settings panel.
        Hide();
        UIUserDefineType.Instance.GetPanel<BattleViewSettingPanel>(UIUserDefineDefine.UIDefine["SettingPanel"],true).Show();
    }
    void SetState(bool bActived)
    {
        if (bActived)
        {
            Show();
        }
        else
        {
            Hide();
        }
    }
    //当手势滑动开始时
    void On_SwipeStart( Gesture gesture )
    {
        // Swipes from a finger that is driving either joystick are ignored.
        if(gesture.fingerIndex != EasyJoystickNGUI.Instance("0").joystickIndex && gesture.fingerIndex != EasyJoystickNGUI.Instance("1").joystickIndex ) {
            mIsSwipe = true;
        }
    }


    void On_SwipeEnd( Gesture gesture )
    {
        if(mIsSwipe == true) {
            mIsSwipe = false;
            // If NGUI already used the gesture as a drag, the flag is cleared and the panel stays
            // open.
            if(UICamera.UsedDrag) {
                UICamera.UsedDrag = false;
                return;
            }
            // Only an upward swipe longer than 100 hides the panel: a length of 150 hides it, and
            // 80 does not.
            if(gesture.swipeLength > 100 && gesture.swipe == EasyTouch.SwipeType.Up) {
                Hide();
            }
        }
    }

    void OnBattleTimeUpdate(int iCur, int iLast)
    {
        // The label shows the time run: iCur is what is left of a fixed 7200 seconds, two hours,
        // e.g. iCur 7110 shows 90 s, and iCur past 7200 gives a negative leftTime.
        int totalTime = 60 * 120;
        int leftTime = totalTime - iCur;
        if (mBattleTimeLb)
        {
            // Seconds are scaled to milliseconds for the stopwatch format, e.g. 90 becomes 90000.
            mBattleTimeLb.text = TimerFun.getStopwatchString(leftTime * 1000);
        }
    }
    /// <summary>
    /// 读取一些设置内容
    /// </summary>
    private void _ReadSetting()
    {
        float autoRecordVideo = TSingleton<SystemSettingManager>.GetInstance().GetSettingValue(SettingDefine.AutoRecordVideo);
        // Any positive stored value means on; zero or a negative value means off.
        bAutoRecord = autoRecordVideo > 0 ? true : false;
        float recordVideo = TSingleton<SystemSettingManager>.GetInstance().GetSettingValue(SettingDefine.CanRecordVideo);
        bCanRecord = recordVideo > 0 ? true : false;
    }

    /// <summary>
    /// 保存一些设置内容
    /// </summary>
    private void _SaveSetting()
    {
        // Stored as 1 or 0; PlayerPrefs.Save writes the preferences out right away.
        float setValue = bAutoRecord ? 1 : 0;
        TSingleton<SystemSettingManager>.GetInstance().SaveSetting(SettingDefine.AutoRecordVideo, setValue);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 录像中按钮事件（如果超过setMinTime就会停止录制，否则不会停止）
    /// </summary>
    /// <param name="go"></param>
    void RecordingButtonClick(GameObject go)
    {
        // Clicks made before the minimum recording time has passed do nothing.
        if (!bCanStopRecord)
        {
            return;
        }
        // bClickRecordStop blocks repeat stop requests until StopRecordSuc clears it.
        if (!bClickRecordStop)
        {
            bClickRecordStop = true;
            SysServer.StopRecord();
            bAutoRecord = false;
        }
    }

    /// <summary>
    /// 启动录像
    /// </summary>
    /// <param name="go"></param>
    void RecordStartButtonClick(GameObject go)
    {
        if (!SysServer.EnableRecord())
            return;

        // When Device.getDiskFreeSpace reports less than 1024, string 853 is shown and the buttons
        // are set back to the current state.
        if (Device.getDiskFreeSpace() < 1024)
        {
            string content = UIApi.getString(853);//存储空间不足,请清理后再操作
            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIUserDefineDefine.UIDefine["MessageOKPanel"], true).ShowMessage(content, MessageTipType.Long);
            SetRecordButtonState(TSingleton<LevelInfoManager>.GetInstance().videoRecordState);
            return;
        }
        SysServer.StartRecord();
        // The state stays PREPARE until Update sees SysServer.IsRecording return true.
        TSingleton<LevelInfoManager>.GetInstance().videoRecordState = VideoRecordState.PREPARE;
        SetRecordButtonState(TSingleton<LevelInfoManager>.GetInstance().videoRecordState);
    }
    /// <summary>
    /// 设置录像相关按钮状态
    /// </summary>
    /// <param name="state"></param>
    void SetRecordButtonState(VideoRecordState state)
    {
        // Each button is visible only in its own state: RECORD, STOP or PREPARE. NONE hides all
        // three.
        if (objRecordingButton)
        {
            objRecordingButton.SetActive(state == VideoRecordState.RECORD);
        }
        if (objRecordStartButton)
        {
            objRecordStartButton.SetActive(state == VideoRecordState.STOP);
        }
        if (objRecordPrepButton)
        {
            objRecordPrepButton.SetActive(state == VideoRecordState.PREPARE);
        }
    }
    /// <summary>
    /// 停止录像成功
    /// </summary>
    /// <param name="param"></param>
    void StopRecordSuc(string param)
    {
        // Resets the counters so the next recording must again run the minimum time; a recording
        // that exists is then passed to ShareRecord.
        TSingleton<LevelInfoManager>.GetInstance().videoRecordState = VideoRecordState.STOP;
        SetRecordButtonState(TSingleton<LevelInfoManager>.GetInstance().videoRecordState);
        bClickRecordStop = false;
        bCanStopRecord = false;
        recordTime = 0;
        if (SysServer.ExistRecord())
        {
            SysServer.ShareRecord();
        }
    }

    void StartRecordFail(string param)
    {
        // With NONE, no record button is shown, so recording cannot be restarted from this panel
        // until the shared state changes.
        TSingleton<LevelInfoManager>.GetInstance().videoRecordState = VideoRecordState.NONE;
        SetRecordButtonState(TSingleton<LevelInfoManager>.GetInstance().videoRecordState);
        string content = UIApi.getString(855);
        PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIUserDefineDefine.UIDefine["MessageOKPanel"], true).ShowMessage(content, MessageTipType.Long);
    }
    #endregion
}
