/*
 * Shows two on/off switches for video recording, a master switch and an automatic-recording
 * switch, and keeps their state in two system settings. On Awake it reads both settings, takes the
 * button objects from an XDataVideoRecordPanel on the same object when there is one, finds each
 * switch's clickable child, sliding knob, tween and "Green" background, and snaps the knobs to the
 * loaded state. Clicks flip the flags and animate the switches, and the flags are written back
 * only when the component is disabled. Turning the master switch off also turns automatic
 * recording off, and automatic recording can be turned on only while the master switch is on.
 */
using UnityEngine;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.GameLogic.Others;
using cybeZo;

public class VideoRecordPanel : NGUIBasePanel
{
    public bool bCanRecord { get; private set; }
    public bool bAutoRecord { get; private set; }

    //功能开启开关
    GameObject objCanRecordButton;
    //自动录制开关
    GameObject objAutoRecordButton;

    Transform canRecordSwitchTrans;
    GameObject canRecordSwitchButton_Bg;


    /// <summary>
    /// The knob's authored local position is taken as the "on" position, and "off" is this vector
    /// negated, e.g. (30, 0, 0) becomes (-30, 0, 0).
    /// </summary>
    Vector3 canRecordSwitichPos;

    UITweener canRecordButtonTween;
    /// <summary>
    /// Set false when SysServer.EnableRecord() reports recording unavailable, and then both click
    /// handlers do nothing, so the switches stay off.
    /// </summary>
    bool bCanClickButton = true;

    Transform autoRecordSwitchTrans;
    GameObject autoRecordSwitchButton_Bg;
    Vector3 autoRecordSwitichPos;
    UITweener autoRecordButtonTween;

    
    

    void Awake()
    {
        // Settings are read before Init so that InitData has the stored values to apply or
        // override.
        _ReadSetting();
        XDataVideoRecordPanel xPanel = this.GetComponent<XDataVideoRecordPanel>();
        if(xPanel != null)
        {
            // The enabled state is copied from the data component along with the two button
            // objects.
            this.enabled = xPanel.enabled;
            this.objCanRecordButton = xPanel.objCanRecordButton;
            this.objAutoRecordButton = xPanel.objAutoRecordButton;
        }
        Init();
    }

    void Init()
    {
        InitComponent();

        InitData();
    }

    void InitComponent()
    {
        Transform tf = null;

        // The clickable object is the child "SwitchButton", the knob is a second "SwitchButton"
        // nested under it, and "Green" is a child of the clickable object; a missing clickable
        // child or knob leaves the matching fields null, which the setters below check.
        if(this.objCanRecordButton != null)
        {
            tf = objCanRecordButton.transform.FindChild("SwitchButton");
            if (tf)
            {
                UIEventListener.Get(tf.gameObject).onClick = CanRecordButtonClick;
            }

            if (tf)
            {
                canRecordSwitchTrans = tf.FindChild("SwitchButton");
            }

            if (canRecordSwitchTrans)
            {
                canRecordSwitichPos = canRecordSwitchTrans.localPosition;
            }

            if (canRecordSwitchTrans)
            {
                canRecordButtonTween = canRecordSwitchTrans.GetComponent<UITweener>();
            }

            if (tf)
            {
                canRecordSwitchButton_Bg = tf.Find("Green").gameObject;
            }
        }

        if (this.objAutoRecordButton != null)
        {
            tf = objAutoRecordButton.transform.FindChild("SwitchButton");
            if (tf)
            {
                UIEventListener.Get(tf.gameObject).onClick = AutoRecordButtonClick;
            }

            if (tf)
            {
                autoRecordSwitchTrans = tf.FindChild("SwitchButton");
            }

            if (autoRecordSwitchTrans)
            {
                autoRecordSwitichPos = autoRecordSwitchTrans.localPosition;
            }

            if (autoRecordSwitchTrans)
            {
                autoRecordButtonTween = autoRecordSwitchTrans.GetComponent<UITweener>();
            }

            if (tf)
            {
                autoRecordSwitchButton_Bg = tf.Find("Green").gameObject;
            }
        }

    }

    void InitData()
    {
        // When recording is unavailable the loaded settings are forced off, so a later OnDisable
        // saves them as 0.
        if (SysServer.EnableRecord())
        {
            bCanClickButton = true;
        }
        else
        {
            bCanClickButton = false;
            bAutoRecord = false;
            bCanRecord = false;
        }


        // Uses the snapping setters rather than the tweens, so the panel opens already in the
        // stored state without animating.
        _SetAutoRecordSwitchUI(bAutoRecord);
        _SetCanRecordSwitchUI(bCanRecord);
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
        // Settings are persisted here rather than on each click, so both flags reach
        // SystemSettingManager together whenever the panel goes inactive.
        _SaveSetting();
    }


    #region 按钮点击事件
    private void CanRecordButtonClick(GameObject go)
    {
        if (bCanClickButton)
        {
            // Example: with both switches on, a click here sets bCanRecord false, and the block
            // below also clears bAutoRecord and animates its switch off.
            bCanRecord = !bCanRecord;
            _SetCanRecordSwitchButtonInfo(bCanRecord);
            if (!bCanRecord)
            {
                bAutoRecord = false;
                _SetAutoRecordSwitchButtonInfo(bAutoRecord);
            }
        }
    }

    private void AutoRecordButtonClick(GameObject go)
    {
        if (bCanClickButton && bCanRecord)
        {
            bAutoRecord = !bAutoRecord;
            _SetAutoRecordSwitchButtonInfo(bAutoRecord);
            // PlayerPrefs.GetInt returns 0 for a missing key, so the message appears the first
            // time automatic recording is switched on, and the stored 1 stops it from appearing
            // again.
            if (PlayerPrefs.GetInt("FirstOpenAutoRecord") == 0 && bAutoRecord)
            {
                string messageInfo = UIHelper.getString(854);
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"]).ShowMessage(messageInfo, MessageTipType.Long);
                PlayerPrefs.SetInt("FirstOpenAutoRecord", 1);
                PlayerPrefs.Save();
            }
        }
    }
    #endregion

    #region 保存读取
    void _ReadSetting()
    {
        float canRecord = TSingleton<SystemSettingManager>.GetInstance().GetSettingValue(SettingDefine.CanRecordVideo);
        // Any stored value above zero counts as on; zero or a negative value counts as off.
        bCanRecord = (canRecord > 0) ? true : false;

        float autoRecord = TSingleton<SystemSettingManager>.GetInstance().GetSettingValue(SettingDefine.AutoRecordVideo);
        bAutoRecord = (autoRecord >0) ? true : false;
    }

    void _SaveSetting()
    {
        // Stored as 1 or 0 so that the "greater than zero" test in _ReadSetting reads it back
        // unchanged.
        float value = bCanRecord ? 1 : 0;
        TSingleton<SystemSettingManager>.GetInstance().SaveSetting(SettingDefine.CanRecordVideo, value);

        value = bAutoRecord ? 1 : 0;
        TSingleton<SystemSettingManager>.GetInstance().SaveSetting(SettingDefine.AutoRecordVideo, value);

        PlayerPrefs.Save();
    }
    #endregion

    #region 切换按钮
    void _SetCanRecordSwitchButtonInfo(bool bOpen)
    {
        if (canRecordButtonTween != null)
        {
            // Play(true) runs the tween forward and Play(false) runs it in reverse, so the knob
            // animates toward on or off.
            canRecordButtonTween.Play(bOpen);
        }


        if (canRecordSwitchButton_Bg != null)
        {
            NGUITools.SetActive(canRecordSwitchButton_Bg, bOpen);
        }
    }
    void _SetCanRecordSwitchUI(bool bOpen)
    {
        if (canRecordSwitchTrans != null)
        {
            // Multiplying by -1 mirrors the knob through its parent's origin on all three axes.
            canRecordSwitchTrans.localPosition = canRecordSwitichPos * (bOpen ? 1 : -1);
        }
        if (canRecordSwitchButton_Bg != null)
        {
            NGUITools.SetActive(canRecordSwitchButton_Bg, bOpen);
        }
    }

    #endregion


    #region 自动录制按钮
    void _SetAutoRecordSwitchButtonInfo(bool bOpen)
    {
        if (autoRecordButtonTween != null)
        {
            autoRecordButtonTween.Play(bOpen);
        }


        if (autoRecordSwitchButton_Bg != null)
        {
            NGUITools.SetActive(autoRecordSwitchButton_Bg, bOpen);
        }
    }

    void _SetAutoRecordSwitchUI(bool bOpen)
    {
        if (autoRecordSwitchTrans != null)
        {
            autoRecordSwitchTrans.localPosition = autoRecordSwitichPos * (bOpen ? 1 : -1);
        }
        if (autoRecordSwitchButton_Bg != null)
        {
            NGUITools.SetActive(autoRecordSwitchButton_Bg, bOpen);
        }
    }
    #endregion

}
