using System;
using System.Text;
using selneRo.GameLogic.GameStrategy;

namespace selneRo.GameLogic.Helper
{
    /// <summary>
    /// Time helpers for the screens. Server times count seconds from MinTime (the server clock's
    /// 1970-01-01); a time equal to MinTime stands for "not set".
    /// </summary>
    public static class TimeHelper
    {
        public static DateTime MinTime
        {
            get { return ServerTime.minTime; }
        }

        public static DateTime GetTimeFromSeconds(long seconds)
        {
            return ServerTime.GetServerTimeFromSeconds(seconds);
        }

        /// <summary>
        /// True when time lies in [begin, end]; an unset end (MinTime or no ticks) has no limit.
        /// </summary>
        public static bool IsInTime(DateTime time, DateTime begin, DateTime end)
        {
            if (time < begin)
            {
                return false;
            }
            return end.Ticks == 0 || end == MinTime || time <= end;
        }

        public static bool IsSameDay(DateTime a, DateTime b)
        {
            return a.Date == b.Date;
        }

        public static DateTime MaxDateTime(DateTime a, DateTime b)
        {
            return a > b ? a : b;
        }

        public static DateTime MinDateTime(DateTime a, DateTime b)
        {
            return a < b ? a : b;
        }

        /// <summary>
        /// Milliseconds written as the units the format names, e.g. "m-s" gives "01:05" for 65000
        /// and "h-m-s" gives "00:01:05". The first unit carries the whole rest.
        /// </summary>
        public static string TimeToString(double milliseconds, string format)
        {
            long rest = (long)(Math.Max(0, milliseconds) / 1000);
            string[] units = format.Split('-');
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < units.Length; ++i)
            {
                long size = units[i] == "h" ? 3600 : units[i] == "m" ? 60 : 1;
                long value = rest / size;
                rest -= value * size;
                if (i > 0)
                {
                    sb.Append(':');
                }
                sb.Append(value.ToString("00"));
            }
            return sb.ToString();
        }
    }
}
