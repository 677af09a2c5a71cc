/*
 * Caches, for each hero ID, a ranked player list and the local player's own ranking entry, both
 * filled from one hall message. A request for a hero whose list is already cached is answered at
 * once from the cache by raising the change event, so callers handle cached and fresh data the
 * same way. Dispose unsubscribes and empties both caches.
 */
using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using selneRo.GameLogic.Others;

namespace selneRo.GameLogic.Others.Rank
{
    /// <summary>Hero fight rankings: the best players of a hero, and my own line for it.</summary>
    public class HeroFightSystem : TSingleton<HeroFightSystem>, IDisposable
    {
        public const int MSG_HERO_KING_LIST = 8301;

        public event Action<int> onHeroKingListChanged;
        public event Action<int> onMyHeroInfoChanged;

        /// <summary>
        /// The key is the hero ID, and each answer replaces the whole list for its hero.
        /// </summary>
        private Dictionary<int, List<HeroFightInfo>> m_lists = new Dictionary<int, List<HeroFightInfo>>();
        private Dictionary<int, HeroFightInfo> m_mine = new Dictionary<int, HeroFightInfo>();

        public HeroFightSystem()
        {
            HallRequest.Listen(MSG_HERO_KING_LIST, OnHeroKingList);
        }

        public void Dispose()
        {
            HallRequest.Unlisten(MSG_HERO_KING_LIST, OnHeroKingList);
            m_lists.Clear();
            m_mine.Clear();
        }

        public List<HeroFightInfo> GetHeroKingList(int heroID)
        {
            List<HeroFightInfo> list;
            // A fresh empty list is returned for unknown heroes. It is not stored, so changing it
            // has no effect on the cache.
            return m_lists.TryGetValue(heroID, out list) ? list : new List<HeroFightInfo>();
        }

        public HeroFightInfo GetMyHeroInfo(int heroID)
        {
            HeroFightInfo info;
            // This is null until an answer containing "mine" has arrived for this hero.
            return m_mine.TryGetValue(heroID, out info) ? info : null;
        }

        /// <summary>Asks unless the list is held already (bReset asks anyway).</summary>
        public void RequestHeroKingList(int heroID, bool bReset)
        {
            // On a cache hit the listeners fire synchronously and no message is sent.
            if (!bReset && m_lists.ContainsKey(heroID))
            {
                if (onHeroKingListChanged != null)
                    onHeroKingListChanged(heroID);
                return;
            }
            JsonData body = HallRequest.NewBody();
            body["heroID"] = heroID;
            HallRequest.Send(MSG_HERO_KING_LIST, body);
        }

        public void OnHeroKingList(JsonData data)
        {
            int heroID = HallRequest.GetInt(data, "heroID");
            List<HeroFightInfo> list = new List<HeroFightInfo>();
            foreach (JsonData one in HallRequest.GetList(data, "list"))
                list.Add(_Read(one));
            // Entries are sorted by ascending rank, whatever order the server sent them in.
            list.Sort((a, b) => a.rank.CompareTo(b.rank));
            m_lists[heroID] = list;
            if (onHeroKingListChanged != null)
                onHeroKingListChanged(heroID);
            // If "mine" is absent, any earlier entry for this hero is kept and onMyHeroInfoChanged
            // is not raised.
            if (data.ContainsKey("mine"))
            {
                m_mine[heroID] = _Read(data["mine"]);
                if (onMyHeroInfoChanged != null)
                    onMyHeroInfoChanged(heroID);
            }
        }

        private static HeroFightInfo _Read(JsonData d)
        {
            HeroFightInfo info = new HeroFightInfo();
            info.rank = HallRequest.GetInt(d, "rank");
            info.serverID = HallRequest.GetInt(d, "serverID");
            info.charName = HallRequest.GetString(d, "name");
            info.charIconID = HallRequest.GetInt(d, "icon");
            info.charFrameID = HallRequest.GetInt(d, "frame");
            info.fight = HallRequest.GetInt(d, "fight");
            info.winCount = HallRequest.GetInt(d, "win");
            // The KDA arrives multiplied by 100 as an int. For example, 235 becomes 2.35f.
            info.KDA = HallRequest.GetInt(d, "kda100") / 100f;
            return info;
        }
    }
}
