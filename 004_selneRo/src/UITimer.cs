/*
 * Counts whole seconds up or down in a coroutine and exposes the value as hours, minutes, seconds
 * and formatted strings. Setting startTime recomputes those parts and runs the onChanged delegates
 * when the value changes and the component is active. Timer(time) enables the component, sets the
 * value, and restarts the coroutine only if the GameObject is active in the hierarchy. Awake
 * copies settings from an XDataUITimer on the same object when one exists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 计时器+倒计时器 
/// 组件
/// </summary>
public class UITimer : MonoBehaviour
{
    /// <summary>
    /// 计时格式
    /// </summary>
    public enum TimeFormat
    {
        Second,
        Minutes_Second,
        Hour_Minutes_Second
    };

    /// <summary>
    /// 计时类型
    /// </summary>
    public enum TimeType
    {
        CountUp,        // 顺序计时
        CountDown,      // 倒计时
    }

    private int mStartTime;
    private bool bStart = false;

    public TimeType CurrentTimeType = TimeType.CountDown;
    public TimeFormat CurrentTimeFormat = TimeFormat.Hour_Minutes_Second;
    public List<EventDelegate> onChanged = new List<EventDelegate>();

    public int hour { get; private set; }
    public int minute { get; private set; }
    public int second { get; private set; }
    
    private void Disable()
    {
        enabled = false;
    }
    public int startTime
    {
        get
        {
            return mStartTime;
        }
        set
        {
            // Assigning the current value neither recomputes nor fires onChanged, so Timer with an
            // unchanged time raises no event.
            if (mStartTime != value)
            {
                mStartTime = value;

                _DealTime(startTime);

                if (NGUITools.GetActive(this) && EventDelegate.IsValid(onChanged))
                {
                    EventDelegate.Execute(onChanged);
                }
            }
        }
    }

    //取得当前的计时数值
    public string timeString
    {
        get
        {
            return ToTimeString(CurrentTimeFormat);
        }
    }

    //开始倒计时
    public void Timer(int time)
    {
        enabled = true;
        // Cleared here so the check below always passes. StopAllCoroutines keeps a single loop
        // running.
        bStart = false;
        startTime = time;

        if (gameObject.activeInHierarchy)
        {
            StopAllCoroutines();
            if (!bStart)
            {
                StartCoroutine("_Timer");
                bStart = true;
            }
        }
    }

    IEnumerator _Timer()
    {
        // enabled is checked after each one-second wait, so disabling stops the loop at its next
        // tick.
        while (enabled)
        {
            // Counting down stops on reaching zero; counting up runs until the component
            // is disabled.
            if (startTime > 0 || (CurrentTimeType == TimeType.CountUp && startTime >= 0))
            {
                // The wait comes before the change, so the first change happens one second after
                // Timer.
                yield return new WaitForSeconds(1);
                if (CurrentTimeType == TimeType.CountDown)
                {
                    startTime -= 1;
                }
                else if (CurrentTimeType == TimeType.CountUp)
                {
                    startTime += 1;
                }
            }
            else
            {
                break;
            }
        }
    }

    /// <summary>
    /// 将取得的数据转换成指定格式
    /// </summary>
    /// <param name="timeFormat"></param>
    public string ToTimeString(TimeFormat timeFormat)
    {
        string str = string.Empty;
        if (timeFormat == TimeFormat.Minutes_Second)
        {
            if (hour > 0)
            {
                // Hours are folded into minutes. Example: 3725 s gives "62:05".
                str = string.Format("{0}:{1}", hour * 60 + minute, second.ToString("D2"));
            }
            else
            {
                str = string.Format("{0}:{1}", minute.ToString("D2"), second.ToString("D2"));
            }
        }
        else if (timeFormat == TimeFormat.Hour_Minutes_Second)
        {
            // Example: 3725 s gives "01:02:05".
            str = string.Format("{0}:{1}:{2}", hour.ToString("D2"), minute.ToString("D2"), second.ToString("D2"));
        }
        else if (timeFormat == TimeFormat.Second)
        {
            str = startTime.ToString();
        }

        return str;
    }

    private void _DealTime(int time)
    {
        // Example: 3725 gives hour 1, minute (3725 - 3600) / 60 = 2 and second 5.
        hour = time / 3600;
        minute = (time - hour * 3600) / 60;
        second = time - hour * 3600 - minute * 60;
    }


    /// <summary>
    /// 为响应timer完成后的通知，
    /// 在Timer的GameObject上添加XDataUITimer
    /// </summary>
    void Awake()
    {
        XDataUITimer datatimer = GetComponent<XDataUITimer>();
        if (null != datatimer)
        {
            enabled = datatimer.enabled;
            // Converted by underlying value, so the XDataUITimer enums must list their members in
            // the same order.
            CurrentTimeType = (TimeType)datatimer.CurrentTimeType;
            CurrentTimeFormat = (TimeFormat)datatimer.CurrentTimeFormat;
            onChanged = datatimer.onChanged;
        }
    }
}
