using System.Collections.Generic;

namespace selneRo.DataManager.RewardData
{
    /// <summary>A charge award: the amount to charge and the items it gives (item id to count).</summary>
    public class ChargeAwardData
    {
        public int ID;
        public int Amount;
        public Dictionary<int, int> AwardItem = new Dictionary<int, int>();
    }
}
