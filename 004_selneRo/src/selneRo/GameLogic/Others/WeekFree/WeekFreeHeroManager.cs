/*
 * Caches this week's free hero ids and their end time from a single server message. The cache
 * counts as stale before the first reply and again once server time reaches the end time.
 */
using System;
using selneRo.GameLogic.GameStrategy;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.GameLogic.Others.WeekFree
{
    /// <summary>This week's free heroes and when the week ends.</summary>
    public class WeekFreeHeroManager : TSingleton<WeekFreeHeroManager>, IDisposable
    {
        public const int MSG_WEEK_FREE_HERO = 8401;

        private List<int> m_heroes = new List<int>();
        private DateTime m_endTime;
        private bool m_received;

        public WeekFreeHeroManager()
        {
            HallRequest.Listen(MSG_WEEK_FREE_HERO, OnWeekFreeHero);
        }

        public void Dispose()
        {
            HallRequest.Unlisten(MSG_WEEK_FREE_HERO, OnWeekFreeHero);
            m_heroes.Clear();
        }

        /// <summary>Nothing received yet, or the free week is over.</summary>
        public bool NeedUpdateWeekFreeHero
        {
            // Using >= makes the end instant itself count as over.
            get { return !m_received || ServerTime.CurServerTime >= m_endTime; }
        }

        public bool IsWeekFreeHero(int heroID)
        {
            // A stale cache answers false even for a hero in the old list.
            return !NeedUpdateWeekFreeHero && m_heroes.Contains(heroID);
        }

        public DateTime FreeEndTime()
        {
            // Holds the default DateTime until the first reply arrives.
            return m_endTime;
        }

        public void RequestWeekFreeHero()
        {
            HallRequest.Send(MSG_WEEK_FREE_HERO, HallRequest.NewBody());
        }

        public void OnWeekFreeHero(JsonData data)
        {
            m_heroes = HallRequest.GetList(data, "heroes").ConvertAll(j => (int)j);
            // endTime arrives in seconds and is turned into server time by ServerTime.
            m_endTime = ServerTime.GetServerTimeFromSeconds(HallRequest.GetLong(data, "endTime"));
            m_received = true;
        }
    }
}
