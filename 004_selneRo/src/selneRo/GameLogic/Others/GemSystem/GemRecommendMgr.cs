using System;
using System.Collections.Generic;
using LitJson;

namespace selneRo.GameLogic.Others.GemSystem
{
    /// <summary>
    /// Gems recommended for a hero, one per gem type: buy it, or upgrade an owned lower gem of
    /// the same line when I have one.
    /// </summary>
    public class GemRecommendMgr
    {
        public event Action<int> onHeroRecommendGemOK;

        /// <summary>The recommendation last built.</summary>
        public Dictionary<GemItemInfo.GemType, GemRecommendItemInfo> recommendDict;

        private GemSystem m_owner;
        /// <summary>
        /// Maps a hero id to the recommended item ids in server order. It is filled only by
        /// OnHeroRecommend and is not cleared here.
        /// </summary>
        private Dictionary<int, List<int>> m_heroGems = new Dictionary<int, List<int>>();

        public GemRecommendMgr(GemSystem owner)
        {
            m_owner = owner;
        }

        /// <summary>Null until the server has sent the hero's recommendation (it is asked for then).</summary>
        public Dictionary<GemItemInfo.GemType, GemRecommendItemInfo> GeHeroRecommendGem(int heroID)
        {
            List<int> gems;
            // Every call made before the reply arrives sends another request.
            if (!m_heroGems.TryGetValue(heroID, out gems))
            {
                JsonData body = HallRequest.NewBody();
                body["heroID"] = heroID;
                HallRequest.Send(GemSystem.MSG_HERO_RECOMMEND, body);
                return null;
            }
            Dictionary<GemItemInfo.GemType, GemRecommendItemInfo> dict = new Dictionary<GemItemInfo.GemType, GemRecommendItemInfo>();
            foreach (int itemID in gems)
            {
                GemItemInfo item = m_owner.itemMgr.GetItemInfo(itemID);
                // Unknown ids are skipped, and a type that is already filled keeps its earlier id,
                // so the server's order decides which gem takes a type.
                if (item == null || dict.ContainsKey(item.type))
                    continue;
                GemRecommendItemInfo info = new GemRecommendItemInfo();
                info.itemID = itemID;
                info.recommendType = GemRecommendItemInfo.RecommendType.buy;
                foreach (GemInstanceItemInfo ins in m_owner.itemMgr.GetAllInstance())
                {
                    if (ins.itemID == itemID)
                    {
                        info.ownCount++;
                    }
                    else if (info.upgradeItemInstanceID == 0 && _IsLowerOfLine(ins.itemID, itemID))
                    {
                        info.recommendType = GemRecommendItemInfo.RecommendType.upgrade;
                        info.upgradeItemInstanceID = ins.instanceID;
                    }
                }
                dict[item.type] = info;
            }
            recommendDict = dict;
            return dict;
        }

        public void OnHeroRecommend(JsonData data)
        {
            int heroID = HallRequest.GetInt(data, "heroID");
            // The ids are stored first, then the result is built at once, so recommendDict is
            // ready before the event handlers run.
            m_heroGems[heroID] = HallRequest.GetList(data, "gems").ConvertAll(j => (int)j);
            GeHeroRecommendGem(heroID);
            if (onHeroRecommendGemOK != null)
                onHeroRecommendGemOK(heroID);
        }

        /// <summary>Whether target is reached from itemID by upgrading.</summary>
        private bool _IsLowerOfLine(int itemID, int target)
        {
            GemItemInfo item = m_owner.itemMgr.GetItemInfo(itemID);
            int guard = 0;
            // Follows nextLevelItemID step by step from itemID. The walk stops at a max-level gem,
            // at an unknown id, or after 32 steps, so a loop in the table cannot hang it. For
            // example, 101 to 102 to 103 with target 103 returns true on the second step.
            while (item != null && !item.isMaxLevel && guard++ < 32)
            {
                if (item.nextLevelItemID == target)
                    return true;
                item = m_owner.itemMgr.GetItemInfo(item.nextLevelItemID);
            }
            return false;
        }
    }
}
