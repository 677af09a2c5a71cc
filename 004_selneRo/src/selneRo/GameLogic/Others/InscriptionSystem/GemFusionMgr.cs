using System;
using System.Collections.Generic;
using LitJson;
using selneRo.GameLogic.Others.GemSystem;

namespace selneRo.GameLogic.Others.InscriptionSystem
{
    /// <summary>
    /// Batch fusion: every free (unset) gem of a level, FusionCount at a time, becomes a gem of
    /// the next level.
    /// </summary>
    public class GemFusionMgr
    {
        public const string FusionCount = "FusionCount";

        public event Action<int> onBatchFusionResult;
        /// <summary>Gems the last batch fusion made: item id to count.</summary>
        public Dictionary<int, int> newGemsDict = new Dictionary<int, int>();

        private List<int> m_validLevels = new List<int>();

        /// <summary>Counts the free gems of a level (only levels that can go up when onlyCanUp).</summary>
        public GemBatchFusionInfo GetBatchFusionInfoByLevel(int level, bool onlyCanUp)
        {
            GemBatchFusionInfo info = new GemBatchFusionInfo();
            info.level = level;
            GemSystem.GemSystem gem = cybeZo.TSingleton<GemSystem.GemSystem>.GetInstance();
            foreach (GemInstanceItemInfo ins in gem.itemMgr.GetAllInstance())
            {
                GemItemInfo item = gem.itemMgr.GetItemInfo(ins.itemID);
                if (item == null || item.level != level || ins.isEquipped)
                    continue;
                if (onlyCanUp && item.isMaxLevel)
                    continue;
                info.ownCount++;
            }
            int count = gem.luaMgr.GetParam(FusionCount);
            info.newCount = count > 0 ? info.ownCount / count : 0;
            return info;
        }

        /// <summary>The valid levels whose batch fusion makes something now.</summary>
        public List<int> CheckBatchFusion()
        {
            List<int> levels = new List<int>();
            foreach (int level in m_validLevels)
            {
                if (GetBatchFusionInfoByLevel(level, true).newCount > 0)
                    levels.Add(level);
            }
            return levels;
        }

        /// <summary>The levels the batch fusion panel offers.</summary>
        public void SetValidBatchFusionLevel(int[] levels)
        {
            m_validLevels.Clear();
            if (levels != null)
                m_validLevels.AddRange(levels);
        }

        public void RequestBatchFusion(int level)
        {
            JsonData body = HallRequest.NewBody();
            body["level"] = level;
            HallRequest.Send(InscriptionSystem.MSG_BATCH_FUSION, body);
        }

        public void OnBatchFusion(JsonData data)
        {
            if (HallRequest.GetInt(data, "result") != 0)
                return;
            newGemsDict.Clear();
            foreach (JsonData g in HallRequest.GetList(data, "newGems"))
                newGemsDict[HallRequest.GetInt(g, "itemID")] = HallRequest.GetInt(g, "count");
            if (onBatchFusionResult != null)
                onBatchFusionResult(HallRequest.GetInt(data, "level"));
        }
    }
}
