/*
 * Stores a count direction, down by default, a display format, hours-minutes-seconds by default,
 * and a list of change callbacks. In Awake it binds its game object to CodeUpdateManager.
 */
using System.Collections.Generic;
using UnityEngine;

public class XDataUITimer : MonoBehaviour
{
    public enum TimeType
    {
        CountUp,//顺序
        CountDown,//倒序
    }
    public enum TimeFormat
    {
        Second,
        Minutes_Second,//分秒
        Hour_Minutes_Second//小时分秒
    }
    public TimeType CurrentTimeType = TimeType.CountDown;
    public TimeFormat CurrentTimeFormat = TimeFormat.Hour_Minutes_Second;
    public List<EventDelegate> onChanged = new List<EventDelegate>();

    void Awake ()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind (this.GetType ().Name, this.gameObject);
    }
}
