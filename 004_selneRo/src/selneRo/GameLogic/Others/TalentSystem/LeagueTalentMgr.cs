/*
 * Keeps league-match talent state per hero in its own table, apart from TalentSystem's, and fills
 * it from server messages that TalentSystem forwards. Callers save the active list with
 * PrepareResetTalent before sending a reset. OnResetTalent then either reads the new state or
 * restores the saved list, and listeners are told through the two events.
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace selneRo.GameLogic.Others.TalentSystem
{
    /// <summary>Talents used in league matches (kept apart from my own talents).</summary>
    public class LeagueTalentMgr
    {
        public event Action<int> onHeroTalentInfoChanged;
        public event Action<int> onResetTalentOK;

        private Dictionary<int, HeroTalentInfo> m_infos = new Dictionary<int, HeroTalentInfo>();

        /// <summary>
        /// On a miss it creates and stores an empty entry, so it never returns null, unlike
        /// TalentSystem.GetTalentInfoByHeroID.
        /// </summary>
        public HeroTalentInfo GetTalent(int heroID)
        {
            HeroTalentInfo info;
            if (!m_infos.TryGetValue(heroID, out info))
            {
                info = new HeroTalentInfo();
                info.heroID = heroID;
                m_infos[heroID] = info;
            }
            return info;
        }

        /// <summary>Keeps the active list so a refused reset can be undone.</summary>
        public void PrepareResetTalent(int heroID)
        {
            GetTalent(heroID).SyncActivedList(false);
        }

        public void RequestHeroTalent()
        {
            HallRequest.Send(TalentSystem.MSG_LEAGUE_TALENT, HallRequest.NewBody());
        }

        public void RequestResetHeroTalent(int costType, int heroID, List<int> talents)
        {
            JsonData body = HallRequest.NewBody();
            body["costType"] = costType;
            body["heroID"] = heroID;
            body["talents"] = TalentSystem.ToJsonArray(talents);
            // The league flag marks this reset; TalentSystem.OnResetTalent hands a reply to this
            // class when the reply's league field is true.
            body["league"] = true;
            HallRequest.Send(TalentSystem.MSG_RESET_TALENT, body);
        }

        /// <summary>
        /// TalentSystem's constructor registers this handler. Each hero raises its own change
        /// event, and no can-activate flag is refreshed here.
        /// </summary>
        public void OnLeagueTalent(JsonData data)
        {
            foreach (JsonData h in HallRequest.GetList(data, "heroes"))
            {
                int heroID = HallRequest.GetInt(h, "heroID");
                TalentSystem.ReadTalentInfo(GetTalent(heroID), h);
                _RaiseInfoChanged(heroID);
            }
        }

        /// <summary>The answer to a league reset: a refused reset brings the kept list back.</summary>
        public void OnResetTalent(JsonData data)
        {
            int heroID = HallRequest.GetInt(data, "heroID");
            bool ok = HallRequest.GetInt(data, "result") == 0;
            if (ok)
                TalentSystem.ReadTalentInfo(GetTalent(heroID), data);
            else
                GetTalent(heroID).SyncActivedList(true);
            // The change event fires on both outcomes and before onResetTalentOK, which fires only
            // on success.
            _RaiseInfoChanged(heroID);
            if (ok && onResetTalentOK != null)
                onResetTalentOK(heroID);
        }

        private void _RaiseInfoChanged(int heroID)
        {
            if (onHeroTalentInfoChanged != null)
                onHeroTalentInfoChanged(heroID);
        }
    }
}
