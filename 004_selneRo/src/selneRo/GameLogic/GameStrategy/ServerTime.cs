using System;

namespace selneRo.GameLogic.GameStrategy
{
    /// <summary>
    /// The server's clock. Times from the server are seconds since minTime (1970-01-01 in the
    /// server's time zone, offsetTimeZone hours from UTC); CurServerTime runs on from the last
    /// time the server told, by the local clock.
    /// </summary>
    public static class ServerTime
    {
        public static int offsetTimeZone = (int)TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow).TotalHours;

        private static TimeSpan m_offset = TimeSpan.Zero;

        public static DateTime minTime
        {
            get { return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified).AddHours(offsetTimeZone); }
        }

        public static DateTime CurServerTime
        {
            get { return DateTime.UtcNow.AddHours(offsetTimeZone) + m_offset; }
        }

        public static DateTime GetServerTimeFromSeconds(long seconds)
        {
            return minTime.AddSeconds(seconds);
        }

        /// <summary>
        /// Takes the server's time (seconds since minTime) and its time zone.
        /// </summary>
        public static void SetServerTime(long seconds, int timeZone)
        {
            offsetTimeZone = timeZone;
            m_offset = GetServerTimeFromSeconds(seconds) - DateTime.UtcNow.AddHours(offsetTimeZone);
        }
    }
}
