using System.Collections.Generic;
using LitJson;

namespace selneRo.GameLogic.Others.TalentSystem
{
    /// <summary>Talents used in league matches (kept apart from my own talents).</summary>
    public class LeagueTalentMgr
    {
        private Dictionary<int, HeroTalentInfo> m_infos = new Dictionary<int, HeroTalentInfo>();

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
            GetTalent(heroID).SyncActivedList(true);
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
            body["league"] = true;
            HallRequest.Send(TalentSystem.MSG_RESET_TALENT, body);
        }

        public void OnLeagueTalent(JsonData data)
        {
            foreach (JsonData h in HallRequest.GetList(data, "heroes"))
                TalentSystem.ReadTalentInfo(GetTalent(HallRequest.GetInt(h, "heroID")), h);
        }
    }
}
