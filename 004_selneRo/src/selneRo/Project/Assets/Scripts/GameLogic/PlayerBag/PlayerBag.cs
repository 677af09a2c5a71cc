using System;
using System.Collections;
using System.Collections.Generic;

namespace selneRo.Project.Assets.Scripts.GameLogic.PlayerBag
{
    /// <summary>
    /// A unit's bag in battle: a fixed number of slots (MaxCount), each holding one prop and its
    /// count. BattlePlayerBagManager fills the slots from the combat server's bag messages.
    /// </summary>
    public class PlayerBag
    {
        private readonly PlayerBagSlot[] m_slots;

        public PlayerBag(int slotCount)
        {
            m_slots = new PlayerBagSlot[Math.Max(0, slotCount)];
            for (int i = 0; i < m_slots.Length; i++)
                m_slots[i] = new PlayerBagSlot(i);
        }

        public int MaxCount
        {
            get { return m_slots.Length; }
        }

        /// <summary>The number of slots.</summary>
        public int Count()
        {
            return m_slots.Length;
        }

        /// <summary>The slot at index, or null outside the bag.</summary>
        public PlayerBagSlot getSlot(int index)
        {
            return index >= 0 && index < m_slots.Length ? m_slots[index] : null;
        }

        /// <summary>The slots the filter accepts, in slot order (Current is a PlayerBagSlot).</summary>
        public IEnumerator FindSlotByFun(Func<PlayerBagSlot, bool> filter)
        {
            foreach (PlayerBagSlot slot in m_slots)
            {
                if (filter == null || filter(slot))
                    yield return slot;
            }
        }
    }
}
