using UnityEngine.Events;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;

namespace selneRo.Project.Assets.Scripts.GameLogic.PlayerBag
{
    /// <summary>
    /// One slot of a bag: the prop it holds (null when empty) and how many. Slot listeners hear
    /// the slot's index on every change; count listeners hear (index, count, last count) when
    /// the count changes.
    /// </summary>
    public class PlayerBagSlot
    {
        public int Index { get; private set; }
        public BattleProp PropItem { get; private set; }
        public int ItemCount { get; private set; }

        private UnityAction<int> m_slotChanged;
        private UnityAction<int, int, int> m_countChanged;

        public PlayerBagSlot(int index)
        {
            Index = index;
        }

        /// <summary>
        /// The slot now holds count of the prop (empty for a null prop or a count of 0).
        /// </summary>
        public void SetItem(BattleProp prop, int count)
        {
            if (prop == null || count <= 0)
            {
                prop = null;
                count = 0;
            }
            bool propChanged = PropItem != prop;
            int last = ItemCount;
            PropItem = prop;
            ItemCount = count;
            if (last != count && m_countChanged != null)
            {
                m_countChanged(Index, count, last);
            }
            if ((propChanged || last != count) && m_slotChanged != null)
            {
                m_slotChanged(Index);
            }
        }

        public void AddSlotChangeListener(UnityAction<int> fun)
        {
            m_slotChanged += fun;
        }

        public void RemoveSlotChangeListener(UnityAction<int> fun)
        {
            m_slotChanged -= fun;
        }

        public void AddItemCountChangeListener(UnityAction<int, int, int> fun)
        {
            m_countChanged += fun;
        }

        public void RevemoItemCountChangeListener(UnityAction<int, int, int> fun)
        {
            m_countChanged -= fun;
        }
    }
}
