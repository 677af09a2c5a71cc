using System;
using cybeZo;
using selneRo.GameLogic.GameStrategy;
using selneRo.GameLogic.UILogic;

namespace selneRo.GameLogic.Others
{
    /// <summary>
    /// The hall's clock: watches the server time while the hall runs and raises EVENT_HALL_DAYFRESH
    /// when the server's day turns, so the daily panels refresh.
    /// </summary>
    public class HallClockSystem : TSingleton<HallClockSystem>, IDisposable
    {
        private DateTime m_today = DateTime.MinValue;

        /// <summary>
        /// Called each fixed frame by the hall scene. The first call only notes the day.
        /// </summary>
        public void FixUpdate()
        {
            DateTime today = ServerTime.CurServerTime.Date;
            if (m_today == DateTime.MinValue)
            {
                m_today = today;
                return;
            }
            if (today != m_today)
            {
                m_today = today;
                UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EVENT_HALL_DAYFRESH, today);
            }
        }

        public void Dispose()
        {
            m_today = DateTime.MinValue;
        }
    }
}
