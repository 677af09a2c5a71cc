using System.Collections.Generic;

namespace selneRo.GameLogic.Others.GemSystem
{
    /// <summary>
    /// Copies of one gem stacked into one entry of a gem list: the gem, whether the copies are
    /// equipped (when the list tells them apart) and the instances in the stack.
    /// </summary>
    public class SameGemItemInfo
    {
        public enum ItemTag
        {
            None = 0,
            Equipped = 1,
            Equip = Equipped,
            UnEquipped = 2,
        }

        public ItemTag itemTag;
        public int itemID;
        public List<int> instanceIDs = new List<int>();

        public int itemCount
        {
            get { return instanceIDs.Count; }
        }

        public SameGemItemInfo(ItemTag tag, int id)
        {
            itemTag = tag;
            itemID = id;
        }

        public void Add(int instanceID)
        {
            instanceIDs.Add(instanceID);
        }
    }
}
