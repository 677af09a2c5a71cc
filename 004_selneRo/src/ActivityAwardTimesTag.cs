/*
 * Shows a time-limited double-reward tag: a button that is visible only while the valid double
 * activity has type TIMELIMIT, and a label with the whole days left. Awake copies the wired
 * references from the data component and hooks the click. It subscribes to the double manager's
 * config event and requests the config. OnEnable and each config reply rebuild the display through
 * InitShow, which refreshes mDoubleActivityParam, the field every other method reads. OnDestroy
 * drops the subscription so the manager keeps no handler for a destroyed tag.
 */
using UnityEngine;
using PlayerUIManager;
using System;
using selneRo.GameLogic;
using selneRo.GameLogic.UILogic;
using selneRo.DataManager;
using selneRo.Project.UIScript;
using selneRo.GameLogic.Others.Config.ConfigDefine;
using selneRo.GameLogic.Others.PackageSystem;
using selneRo.GameLogic.GameStrategy;
using selneRo.GameLogic.Helper;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;

public class ActivityAwardTimesTag : MonoBehaviour
{
    private UILabel mDaysLabel;
    private GameObject mBtn;

    private bool mIsShow;

    private DoubleActivityParam mDoubleActivityParam;

    void Awake()
    {
        XDataActivityAwardTimesTag data = GetComponent<XDataActivityAwardTimesTag>();
        if (data != null)
        {
            // A disabled data component leaves this script disabled, so OnEnable waits until it is
            // enabled.
            enabled = data.enabled;
            mDaysLabel = data.days;
            mBtn = data.btn;
        }

        Init();
    }

    private void Init() 
    {
        if (mBtn)
        {
            UIEventListener.Get(mBtn).onClick = OnClickTips;
        }
        AddListener();

        PackageSystem.GetInstance().doubleMgr.RequestConfig();
    }

    private void AddListener()
    {
        PackageSystem.GetInstance().doubleMgr.onReceiveConfig += OnReceiveConfig;
    }

    private void RemoveListener()
    {
        PackageSystem.GetInstance().doubleMgr.onReceiveConfig -= OnReceiveConfig;
    }

    void OnEnable() 
    {
        InitShow();
    }

    void OnDestroy()
    {
        RemoveListener();
    }

    private void InitShow()
    {
        mDoubleActivityParam = PackageSystem.GetInstance().doubleMgr.GetValidActivity();
        // mIsShow must be set here before RemainDayCount runs, because the day count depends on
        // it.
        mIsShow = IsShow();

        UITools.SetActive(mBtn, mIsShow);

        if (mDaysLabel)
        {
            mDaysLabel.text = RemainDayCount().ToString();
        }
    }

    private void OnClickTips(GameObject go)
    {
        // String 601 is a format pattern that takes the remaining time, and the activity's
        // description string follows on a new line.
        string message = string.Format(UIStringHelper.GetUIStringInfo(601), GetDetailRemainTime());
        message += "\n" + UIStringHelper.GetUIStringInfo(mDoubleActivityParam.descID);
        PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(message, MessageTipType.Long);
    }

    private void OnReceiveConfig()
    {
        InitShow();
    }

    private bool IsShow()
    {
        return mDoubleActivityParam.type == ConfigType.TIMELIMIT;
    }

    private int RemainDayCount()
    {
        if (mIsShow)
        {
            // Partial days round up: 2.25 days left shows 3, and 0.1 days shows 1.
            return (int)Math.Ceiling((mDoubleActivityParam.endTime - ServerTime.CurServerTime).TotalDays);
        }
        return 0;
    }

    private string GetDetailRemainTime()
    {
        string time = string.Empty;
        TimeSpan timeSpan = mDoubleActivityParam.endTime - ServerTime.CurServerTime;
        int day = timeSpan.Days;
        // Only non-zero parts are appended, each followed by its UI string. For example, 1 day, 0
        // hours and 30 minutes gives "1", string 282, "30", string 284, and under a minute gives
        // an empty string.
        if (day > 0)
        {
            time += day + UIStringHelper.GetUIStringInfo(282);
        }
        int hour = timeSpan.Hours;
        if (hour > 0)
        {
            time += hour + UIStringHelper.GetUIStringInfo(283);
        }
        int minute = timeSpan.Minutes;
        if (minute > 0)
        {
            time += minute + UIStringHelper.GetUIStringInfo(284);
        }

        return time;
    }
}
