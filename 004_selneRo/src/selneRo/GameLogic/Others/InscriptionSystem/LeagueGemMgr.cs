using System.Collections.Generic;
using LitJson;

namespace selneRo.GameLogic.Others.InscriptionSystem
{
    /// <summary>The gems lent for league matches (league pages use these, not my own gems).</summary>
    public class LeagueGemMgr
    {
        private Dictionary<int, InscriptionItem> m_ownGems = new Dictionary<int, InscriptionItem>();

        public InscriptionItem GetOwnGemItem(int instanceID)
        {
            InscriptionItem item;
            return m_ownGems.TryGetValue(instanceID, out item) ? item : null;
        }

        public void OnLeagueGemList(JsonData data)
        {
            m_ownGems.Clear();
            foreach (JsonData g in HallRequest.GetList(data, "list"))
            {
                InscriptionItem item = new InscriptionItem();
                item.InstanceID = HallRequest.GetInt(g, "instanceID");
                item.ID = HallRequest.GetInt(g, "itemID");
                m_ownGems[item.InstanceID] = item;
            }
        }
    }
}
