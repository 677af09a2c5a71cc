using System.Collections.Generic;
using LitJson;
using cybeZo;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.Combat;

namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// The free equipment offered to a dead hero: the item offered, the other choices, the gold a
    /// change costs and the seconds left to take it. The offer comes from the combat server;
    /// taking or changing it is asked of the server.
    /// </summary>
    public class BattleFreeEquipSystem : TSingleton<BattleFreeEquipSystem>, System.IDisposable
    {
        public int equipItemID = 0;
        public int costMoney = 0;
        public int getTime = 0;

        private List<int> m_RandomEquips = new List<int>();

        public static BattleFreeEquipSystem Instance
        {
            get { return GetInstance(); }
        }

        public int[] GetRandonmEquipArray()
        {
            return m_RandomEquips.ToArray();
        }

        /// <summary>
        /// The server's offer.
        /// </summary>
        public void OnEquipOffer(int itemID, int[] choices, int changeCost, int seconds)
        {
            equipItemID = itemID;
            m_RandomEquips = new List<int>(choices ?? new int[0]);
            costMoney = changeCost;
            getTime = seconds;
        }

        public bool RequestGetEquip()
        {
            if (equipItemID <= 0)
                return false;
            JsonData body = CombatStrategy.Body(null);
            body["item"] = equipItemID;
            return CombatStrategy.Send(CombatStrategy.CombatMsg.GetFreeEquip, body);
        }

        public bool RequestChangedEquip()
        {
            return CombatStrategy.Send(CombatStrategy.CombatMsg.ChangeFreeEquip, CombatStrategy.Body(null));
        }

        public void Dispose()
        {
            equipItemID = 0;
            costMoney = 0;
            getTime = 0;
            m_RandomEquips.Clear();
        }
    }
}
