using System;
using selneRo.GameLogic.GameStrategy;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.GameLogic.Others.MonthCardSystem
{
    /// <summary>The month card services I have and when each ends, as the server says.</summary>
    public class MonthCardSystem : TSingleton<MonthCardSystem>, IDisposable
    {
        public const int MSG_MONTH_CARD = 7201;

        /// <summary>Texture name of the win card.</summary>
        public string baseWinCardTexName = "wincard";

        private Dictionary<MonthCardServiceType, DateTime> m_endTimes = new Dictionary<MonthCardServiceType, DateTime>();

        public MonthCardSystem()
        {
            HallRequest.Listen(MSG_MONTH_CARD, OnMonthCard);
        }

        public void Dispose()
        {
            HallRequest.Unlisten(MSG_MONTH_CARD, OnMonthCard);
            m_endTimes.Clear();
        }

        /// <summary>Time left on the service; zero when I do not have it.</summary>
        public TimeSpan GetRemainingTime(MonthCardServiceType type)
        {
            DateTime end;
            if (!m_endTimes.TryGetValue(type, out end))
                return TimeSpan.Zero;
            TimeSpan left = end - ServerTime.CurServerTime;
            return left.Ticks > 0 ? left : TimeSpan.Zero;
        }

        public void OnMonthCard(JsonData data)
        {
            foreach (JsonData one in HallRequest.GetList(data, "list"))
            {
                MonthCardServiceType type = (MonthCardServiceType)HallRequest.GetInt(one, "type");
                m_endTimes[type] = ServerTime.GetServerTimeFromSeconds(HallRequest.GetLong(one, "endTime"));
            }
        }
    }
}
