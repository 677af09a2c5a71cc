using System.Collections.Generic;

namespace selneRo.DataManager.Item
{
    /// <summary>How a battle shop item combines: the items it is made of and the items it makes.</summary>
    public class ShopItemCombinationData
    {
        public int ID;
        public List<int> CombinItems = new List<int>();
        public List<int> CanCombin = new List<int>();
    }
}
