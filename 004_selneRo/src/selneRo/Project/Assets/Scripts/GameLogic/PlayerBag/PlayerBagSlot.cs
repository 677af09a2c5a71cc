using UnityEngine.Events;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;

namespace selneRo.Project.Assets.Scripts.GameLogic.PlayerBag
{
    /// <summary>
    /// One slot of a battle bag: the prop in it (null when empty) and how many. Slot listeners
    /// hear the slot index when the prop changes; count listeners hear (index, new count, old count).
    /// BuyTime is when the prop now in the slot came in (a sale within 10 s of it returns the full price).
    /// </summary>
    public class PlayerBagSlot
    {
        public readonly int SlotIndex;

        private BattleProp m_prop;
        private int m_count;
        private float m_buyTime;
        private UnityAction<int> m_slotChanged;
        private UnityAction<int, int, int> m_countChanged;

        public PlayerBagSlot(int index)
        {
            SlotIndex = index;
        }

        public BattleProp PropItem
        {
            get { return m_prop; }
        }

        public int ItemCount
        {
            get { return m_count; }
        }

        public float BuyTime
        {
            get { return m_buyTime; }
        }

        /// <summary>Puts count of the prop in the slot (null or a count of 0 empties it).</summary>
        public void SetItem(BattleProp prop, int count)
        {
            if (prop == null || count <= 0)
            {
                prop = null;
                count = 0;
            }
            bool propChanged = !ReferenceEquals(prop, m_prop);
            int last = m_count;
            m_prop = prop;
            m_count = count;
            if (propChanged)
                m_buyTime = prop != null ? UnityEngine.Time.time : 0f;
            if (propChanged && m_slotChanged != null)
                m_slotChanged(SlotIndex);
            if (last != count && m_countChanged != null)
                m_countChanged(SlotIndex, count, last);
        }

        public void AddSlotChangeListener(UnityAction<int> listener) { m_slotChanged += listener; }
        public void RemoveSlotChangeListener(UnityAction<int> listener) { m_slotChanged -= listener; }
        public void AddItemCountChangeListener(UnityAction<int, int, int> listener) { m_countChanged += listener; }
        public void RevemoItemCountChangeListener(UnityAction<int, int, int> listener) { m_countChanged -= listener; }
    }
}
