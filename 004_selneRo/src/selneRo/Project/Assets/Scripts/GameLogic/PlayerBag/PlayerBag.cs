using System;
using System.Collections;

namespace selneRo.Project.Assets.Scripts.GameLogic.PlayerBag
{
    /// <summary>
    /// A unit's bag in battle: a fixed number of slots, numbered from 0.
    /// </summary>
    public class PlayerBag
    {
        private PlayerBagSlot[] m_slots;

        public PlayerBag(int slotCount)
        {
            m_slots = new PlayerBagSlot[Math.Max(0, slotCount)];
            for (int i = 0; i < m_slots.Length; i++)
            {
                m_slots[i] = new PlayerBagSlot(i);
            }
        }

        public int MaxCount
        {
            get { return m_slots.Length; }
        }

        public int Count()
        {
            return m_slots.Length;
        }

        /// <summary>The slot at the index, or null outside the bag.</summary>
        public PlayerBagSlot getSlot(int index)
        {
            if (index < 0 || index >= m_slots.Length)
            {
                return null;
            }
            return m_slots[index];
        }

        /// <summary>Goes through the slots that match, in slot order.</summary>
        public IEnumerator FindSlotByFun(Predicate<PlayerBagSlot> match)
        {
            for (int i = 0; i < m_slots.Length; i++)
            {
                if (match(m_slots[i]))
                {
                    yield return m_slots[i];
                }
            }
        }
    }
}
