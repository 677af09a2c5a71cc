using System.Collections.Generic;

namespace selneRo.GameLogic.Others.GemSystem
{
    /// <summary>
    /// Copies of one gem shown as one entry: the gem, whether they are worn, and their instances.
    /// </summary>
    public class SameGemItemInfo
    {
        public enum ItemTag
        {
            Equipped = 0,
            UnEquipped = 1,
            None = 2,
            Equip = Equipped,
        }

        public ItemTag itemTag;
        public int itemID;
        private List<int> m_instanceIDs = new List<int>();

        public SameGemItemInfo(ItemTag tag, int itemId)
        {
            itemTag = tag;
            itemID = itemId;
        }

        public int itemCount
        {
            get { return m_instanceIDs.Count; }
        }

        public void Add(int instanceId)
        {
            m_instanceIDs.Add(instanceId);
        }

        /// <summary>
        /// The instance a click on the entry acts on: the first one added, 0 for none.
        /// </summary>
        public int GetDefaultInstanceItemID()
        {
            return m_instanceIDs.Count > 0 ? m_instanceIDs[0] : 0;
        }
    }
}
