/*
 * Turns Unix timestamps in seconds into display text. GetDayCount measures whole days between now
 * and the stamp. GetTimeLog shows an hour-and-minute clock when the count is under one, and
 * otherwise puts the day count into UIHelper.getString(248). GetTime converts the stamp to local
 * time and serves both.
 */
using System;

namespace selneRo.Project.Assets.GameScripts.UIScript.Helper
{
    /// <summary>
    /// Date Time Helper
    /// </summary>
    public class UIDateTimeHelper
    {
        /// <summary>
        /// 发送时间的显示
        /// </summary>
        /// <param name="iReceiveTime">接收到的数据</param>
        /// <returns></returns>
        public string GetTimeLog(long iReceiveTime)
        {
            string strTime = string.Empty;

            //今天的显示格式： 13:48
            if (GetDayCount(iReceiveTime) < 1)
            {
                //获取当前的日期
                DateTime dt = GetTime(iReceiveTime);
               
                // Only the minutes are padded, so 9:05 shows as "9:05" and 13:48 as "13:48".
                if(dt.Minute > 9)
                {
                    strTime = string.Format("{0}:{1}", dt.Hour, dt.Minute);
                }
                else
                {
                    strTime = string.Format("{0}:0{1}", dt.Hour, dt.Minute);
                }
            }
            else //显示的格式：几天前
            {
                strTime = string.Format(UIHelper.getString(248), GetDayCount(iReceiveTime));                 
            }

            return strTime;
        } 

        /// <summary>
        /// 处理时间显示
        /// </summary>
        /// <param name="timeStamp"></param>
        /// <returns></returns>
        public static DateTime GetTime(long timeStamp)
        {
            // The epoch is taken in UTC and the result is converted with the offset on the target date.
            DateTime dtStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // Appending seven zeros multiplies by ten million, which turns seconds into
            // 100-nanosecond ticks; 60 becomes 600000000 ticks, one minute.
            long lTime = long.Parse(timeStamp + "0000000");
            TimeSpan toNow = new TimeSpan(lTime);
            return dtStart.Add(toNow).ToLocalTime();
        }
        /// <summary>
        /// 获取和当前的时间差
        /// </summary>
        /// <param name="iReceiveTime"></param>
        /// <returns></returns>
        public static int GetDayCount(long iReceiveTime)
        {
            //起始时间
            DateTime dtStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            //当前时间
            DateTime dtNow = DateTime.Now;
            //和要发送的时间求差
            TimeSpan timeDiff = dtNow.ToUniversalTime() - dtStart;
            //天数
            double dDayCount = 0;
            //是否是昨天
            if (timeDiff.TotalSeconds > iReceiveTime)
            {
                // Elapsed seconds are divided by 86400, and one is added when the stamp's local
                // time of day is later than now's, since it then fell on an earlier calendar day.
                // At 08:00, a stamp from yesterday at 20:00 gives 0.5 + 1 = 1.5, so 1. A stamp
                // from today at 07:00 gives about 0.04, so 0.
                dDayCount = (timeDiff.TotalSeconds - iReceiveTime) / (24 * 60 * 60);

                //求得相差小时数
                if (GetTime(iReceiveTime).TimeOfDay > dtNow.TimeOfDay)
                {
                    dDayCount += 1;
                }
            }
            else
            {
                // Stamps that are not in the past give -1, which GetTimeLog still shows as a clock
                // time.
                dDayCount = -1;
            }
            
            return (int)dDayCount;
        }

        //------------------------------------Instance属性
        static private UIDateTimeHelper _instance = null;
        //获得单实例
        public static UIDateTimeHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new UIDateTimeHelper();
                }
                
                return _instance;
            }
        }
    }
}
