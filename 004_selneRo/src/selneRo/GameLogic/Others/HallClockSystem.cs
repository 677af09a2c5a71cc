using System;
using cybeZo;
using selneRo.GameLogic.GameStrategy;
using selneRo.GameLogic.UILogic;

namespace selneRo.GameLogic.Others
{
    /// <summary>
    /// The hall's clock, driven from the hall scene each fixed frame: when the server's day turns,
    /// EVENT_HALL_DAYFRESH is raised so that the daily screens refresh.
    /// </summary>
    public class HallClockSystem : TSingleton<HallClockSystem>, IDisposable
    {
        private DateTime m_lastDay = DateTime.MinValue;

        public void FixUpdate()
        {
            DateTime today = ServerTime.CurServerTime.Date;
            if (m_lastDay == DateTime.MinValue)
            {
                m_lastDay = today;
                return;
            }
            if (today != m_lastDay)
            {
                m_lastDay = today;
                TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EVENT_HALL_DAYFRESH, today);
            }
        }

        public void Dispose()
        {
            m_lastDay = DateTime.MinValue;
        }
    }
}
