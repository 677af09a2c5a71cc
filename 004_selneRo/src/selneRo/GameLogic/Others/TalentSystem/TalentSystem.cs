/*
 * Keeps, per hero, the active talents and talent-stone count that the hall server reports, plus
 * each hero's star level, and sends the activate and reset requests. Replies arrive through the
 * handlers registered in the constructor. Each handler updates the table, raises the per-hero
 * change listeners and recomputes hasCanActiveTalentNotifier. League talent messages go straight
 * to leagueTalentMgr, and reset replies are split on a league field. A paid reset is staged
 * locally by PreResetHeroTalent and then confirmed or rolled back by OnResetTalent.
 */
using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using selneRo.DataManager.Talent;
using UnityEngine.Events;

namespace selneRo.GameLogic.Others.TalentSystem
{
    /// <summary>
    /// Hero talents: each hero's active talents, talent stones and stars as the server sends them,
    /// and the activate and reset requests (a talent turns on only with the server's answer).
    /// </summary>
    public class TalentSystem : TSingleton<TalentSystem>, IDisposable
    {
        public enum ActiveTalentCostType
        {
            TalentStone = 0,
            Crystal = 1,
        }

        public const int MSG_PLAYER_TALENT = 6901;
        public const int MSG_ACTIVE_TALENT = 6902;
        public const int MSG_RESET_TALENT = 6903;
        public const int MSG_HERO_STAR = 6904;
        public const int MSG_LEAGUE_TALENT = 6905;

        /// <summary>
        /// The field initializer runs before the constructor body, so this object exists when its
        /// handler is registered.
        /// </summary>
        public LeagueTalentMgr leagueTalentMgr = new LeagueTalentMgr();
        /// <summary>
        /// True while at least one hero's entry reports couldActive. _RefreshCanActive recomputes
        /// it after every player-talent, activate and reset reply.
        /// </summary>
        public TSimpleNotifier<bool> hasCanActiveTalentNotifier = new TSimpleNotifier<bool>();

        private Dictionary<int, HeroTalentInfo> m_infos = new Dictionary<int, HeroTalentInfo>();
        private Dictionary<int, int> m_heroStars = new Dictionary<int, int>();
        private UnityAction<int> m_heroStarChanged;
        private UnityAction<int> m_talentInfoChanged;

        public TalentSystem()
        {
            HallRequest.Listen(MSG_PLAYER_TALENT, OnPlayerTalent);
            HallRequest.Listen(MSG_ACTIVE_TALENT, OnActiveTalent);
            HallRequest.Listen(MSG_RESET_TALENT, OnResetTalent);
            HallRequest.Listen(MSG_HERO_STAR, OnHeroStar);
            HallRequest.Listen(MSG_LEAGUE_TALENT, leagueTalentMgr.OnLeagueTalent);
        }

        public void Dispose()
        {
            HallRequest.Unlisten(MSG_PLAYER_TALENT, OnPlayerTalent);
            HallRequest.Unlisten(MSG_ACTIVE_TALENT, OnActiveTalent);
            HallRequest.Unlisten(MSG_RESET_TALENT, OnResetTalent);
            HallRequest.Unlisten(MSG_HERO_STAR, OnHeroStar);
            HallRequest.Unlisten(MSG_LEAGUE_TALENT, leagueTalentMgr.OnLeagueTalent);
            m_infos.Clear();
            m_heroStars.Clear();
        }

        public void AddHeroStarChangedListener(UnityAction<int> l) { m_heroStarChanged += l; }
        public void RemoveHeroStarChangedListener(UnityAction<int> l) { m_heroStarChanged -= l; }
        public void AddPlayerHeroTalentInfoChangeListener(UnityAction<int> l) { m_talentInfoChanged += l; }
        public void RemovePlayerHeroTalentInfoChangeListener(UnityAction<int> l) { m_talentInfoChanged -= l; }

        /// <summary>Null while the server has sent nothing for the hero.</summary>
        public HeroTalentInfo GetTalentInfoByHeroID(int heroID)
        {
            HeroTalentInfo info;
            return m_infos.TryGetValue(heroID, out info) ? info : null;
        }

        public int GetHeroStarLevel(int heroID)
        {
            int stars;
            // A hero that has had no star message reads as 0 stars.
            return m_heroStars.TryGetValue(heroID, out stars) ? stars : 0;
        }

        public bool CheckIsActived(int heroID, int talentID)
        {
            HeroTalentInfo info = GetTalentInfoByHeroID(heroID);
            return info != null && info.ActivedTalentList.Contains(talentID);
        }

        /// <summary>Cost of a reset: the base cost for each star the hero has (at least once).</summary>
        public int ResetTalentConsume(int baseCost, int heroStars)
        {
            // Zero or negative stars count as one star: baseCost 20 with 0 stars costs 20, and
            // with 3 stars costs 60.
            return baseCost * Math.Max(1, heroStars);
        }

        /// <summary>A paid reset begins: the hero's talents go off and their stones come back for the player to
        /// choose anew, the active list and stones kept so a reset left unfinished or refused can be undone.</summary>
        public void PreResetHeroTalent(int heroID)
        {
            HeroTalentInfo info = GetTalentInfoByHeroID(heroID);
            if (info == null)
                return;
            // The active list is saved before it is cleared below; reversing the order would save
            // an empty list, and a refusal could not bring the talents back.
            info.SyncActivedList(false);
            foreach (int talentID in info.ActivedTalentList)
                info.TalentStoneTotalCount += TSingleton<TalentDataManager>.GetInstance().GetDepleteCountByTalentID(talentID);
            info.ActivedTalentList.Clear();
            _RaiseInfoChanged(heroID);
        }

        public void RequestPlayerTalentInfo()
        {
            HallRequest.Send(MSG_PLAYER_TALENT, HallRequest.NewBody());
        }

        public void RequestActiveTalent(int heroID, int talentID, byte costType)
        {
            JsonData body = HallRequest.NewBody();
            body["heroID"] = heroID;
            body["talentID"] = talentID;
            // costType is a byte, and ActiveTalentCostType's values 0 and 1 fit in it.
            body["costType"] = costType;
            HallRequest.Send(MSG_ACTIVE_TALENT, body);
        }


        public void OnPlayerTalent(JsonData data)
        {
            foreach (JsonData h in HallRequest.GetList(data, "heroes"))
            {
                int heroID = HallRequest.GetInt(h, "heroID");
                ReadTalentInfo(_GetOrAdd(heroID), h);
                // Stars are written only when the hero entry carries them; otherwise the stored
                // level stays.
                if (h.ContainsKey("stars"))
                    m_heroStars[heroID] = HallRequest.GetInt(h, "stars");
                _RaiseInfoChanged(heroID);
            }
            // The flag is recomputed once after every hero has been read, not once per hero.
            _RefreshCanActive();
        }

        /// <summary>The server turned the talent on and took its cost.</summary>
        public void OnActiveTalent(JsonData data)
        {
            // A refused activation changes nothing and raises no event, so a screen waiting for
            // the answer hears nothing on failure.
            if (HallRequest.GetInt(data, "result") != 0)
                return;
            int heroID = HallRequest.GetInt(data, "heroID");
            HeroTalentInfo info = _GetOrAdd(heroID);
            info.AddActivedTalentID(HallRequest.GetInt(data, "talentID"));
            // The cost named in the reply, not a locally computed one, is what comes off the stone
            // count.
            info.DepleteTalentStone(HallRequest.GetInt(data, "cost"));
            _RaiseInfoChanged(heroID);
            _RefreshCanActive();
        }

        /// <summary>A reset: the talents listed stay on; a refused reset brings the kept list back.</summary>
        public void OnResetTalent(JsonData data)
        {
            // A league reply goes only to leagueTalentMgr; the player table, the listeners and the
            // can-activate flag are left untouched.
            if (HallRequest.GetBool(data, "league"))
            {
                leagueTalentMgr.OnResetTalent(data);
                return;
            }
            int heroID = HallRequest.GetInt(data, "heroID");
            HeroTalentInfo info = _GetOrAdd(heroID);
            if (HallRequest.GetInt(data, "result") != 0)
                info.SyncActivedList(true);
            else
                ReadTalentInfo(info, data);
            _RaiseInfoChanged(heroID);
            _RefreshCanActive();
        }

        public void OnHeroStar(JsonData data)
        {
            int heroID = HallRequest.GetInt(data, "heroID");
            m_heroStars[heroID] = HallRequest.GetInt(data, "stars");
            if (m_heroStarChanged != null)
                m_heroStarChanged(heroID);
        }

        public static void ReadTalentInfo(HeroTalentInfo info, JsonData d)
        {
            // Stones pass the current count as the fallback. Talents are replaced by a new list
            // only when the key is present, so a reply without it keeps the old list.
            info.TalentStoneTotalCount = HallRequest.GetInt(d, "stones", info.TalentStoneTotalCount);
            if (d.ContainsKey("talents"))
                info.ActivedTalentList = HallRequest.GetList(d, "talents").ConvertAll(t => (int)t);
        }

        public static JsonData ToJsonArray(List<int> list)
        {
            JsonData arr = HallRequest.NewList();
            // A null list is sent as an empty array rather than failing.
            if (list != null)
            {
                foreach (int i in list)
                    arr.Add(i);
            }
            return arr;
        }

        private HeroTalentInfo _GetOrAdd(int heroID)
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

        private void _RaiseInfoChanged(int heroID)
        {
            if (m_talentInfoChanged != null)
                m_talentInfoChanged(heroID);
        }

        private void _RefreshCanActive()
        {
            bool can = false;
            // The loop stops at the first hero that couldActive; with no heroes the flag becomes
            // false.
            foreach (HeroTalentInfo info in m_infos.Values)
            {
                if (info.couldActive)
                {
                    can = true;
                    break;
                }
            }
            hasCanActiveTalentNotifier.Value = can;
        }

        public void RequestResetHeroTalent(ResetTalentCostType costType, int heroID, List<int> talents)
        {
            JsonData body = HallRequest.NewBody();
            body["costType"] = (int)costType;
            body["heroID"] = heroID;
            // No league field is set, which is how this reset differs from leagueTalentMgr's.
            body["talents"] = ToJsonArray(talents);
            HallRequest.Send(MSG_RESET_TALENT, body);
        }
    }
}
