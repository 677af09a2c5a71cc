/*
 * Caches one loaded UI object for each mail reward type, so each reward visual is loaded at most
 * once. The shared instance is created on the first access to Instance. GetRewardPrefab returns
 * the cached entry when there is one. Otherwise it picks a name for the type, loads it from the
 * CharInfo UI folder and stores the result. Dispose empties the cache but keeps the instance, so
 * later calls load the objects again.
 */
using System.Collections.Generic;
using UnityEngine;
using selneRo.GameLogic.Others;
using cybeZo;

namespace selneRo.Project.UIScript{
    public class MessagePanelHelper : System.IDisposable
    {
        private static MessagePanelHelper _instance = null;

        /// <summary>
        /// Maps each reward type to the object first loaded for it; entries are added only by
        /// GetRewardPrefab.
        /// </summary>
        private Dictionary<MailItemType, GameObject> m_dicReward = new Dictionary<MailItemType, GameObject>();

        public static MessagePanelHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new MessagePanelHelper();
                }
                return _instance;
            }
        }

        public GameObject GetRewardPrefab(MailItemType type)
        {
            // A cached type returns the same stored object on every call.
            if (m_dicReward.ContainsKey(type))
            {
                return m_dicReward[type];
            }


            switch (type)
            {
                case MailItemType.MIT_GOLD:
                    {
                        GameObject go = _InstanceRewardPrefab("RewardCoin");
                        // Whatever the loader returns is stored, so later calls for this type skip
                        // loading.
                        m_dicReward[type] = go;
                        return go;
                    }
                case MailItemType.MIT_MONEY:
                    {
                        GameObject go = _InstanceRewardPrefab("RewardDiamond");
                        m_dicReward[type] = go;
                        return go;
                    }
                case MailItemType.MIT_DRAGONCOIN:
                    {
                        GameObject go = _InstanceRewardPrefab("RewardGem");
                        m_dicReward[type] = go;
                        return go;
                    }
                case MailItemType.MIT_ITEM:
                    {
                        GameObject go = _InstanceRewardPrefab("RewardOther");
                        m_dicReward[type] = go;
                        return go;
                    }
                case MailItemType.MIT_TALENTRUNE:
                    {
                        GameObject go = _InstanceRewardPrefab("RewardTalentStone");
                        m_dicReward[type] = go;
                        return go;
                    }
                case MailItemType.MIT_GOLDRUNE:
                    {
                        GameObject go = _InstanceRewardPrefab("RewardGoldStone");
                        m_dicReward[type] = go;
                        return go;
                    }
                case MailItemType.MIT_GOLDRUNE_POWER:
                    {
                        GameObject go = _InstanceRewardPrefab("RewardGoldPower");
                        m_dicReward[type] = go;
                        return go;
                    }
                // Types without a listed name return null and are not cached.
                default:
                    return null;
            }
        }
            

        private GameObject _InstanceRewardPrefab(string strName)
        {
            // For example, "RewardCoin" becomes the path
            // "UIPrefab/MainInterface/CharInfo/RewardCoin".
            string strPath = "UIPrefab/MainInterface/CharInfo/";
            return FS.LoadUI(strPath + strName);
        }


        public void Dispose()
        {
            // Only the cache is emptied; _instance remains, so the next GetRewardPrefab call
            // reloads its type.
            m_dicReward.Clear();
        }
    }
}
