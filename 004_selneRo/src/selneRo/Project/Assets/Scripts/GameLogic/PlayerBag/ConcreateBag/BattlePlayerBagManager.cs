/*
 * Keeps one slot bag per battle unit and bag type, made on first use, and applies the combat
 * server's slot updates to them. OnBagSlotChanged gets the bag through GetPlayerBag, looks the
 * prop id up in BattlePropManager, writes the slot and then calls the delegates registered for
 * that unit with the slot index. Listeners are kept per unit, not per bag type, so a listener
 * hears the changes of every bag type of its unit, given only the slot number. Dispose drops all
 * bags and listeners, and the next lookup makes fresh empty bags.
 */
using System.Collections.Generic;
using UnityEngine.Events;
using cybeZo;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;

namespace selneRo.Project.Assets.Scripts.GameLogic.PlayerBag.ConcreateBag
{
    /// <summary>
    /// The bags of the units in battle, filled from the combat server's bag messages; listeners
    /// of a unit hear which slot changed.
    /// </summary>
    public class BattlePlayerBagManager : TSingleton<BattlePlayerBagManager>, System.IDisposable
    {
        /// <summary>
        /// Bags keyed by _Key, which packs the unit's instance id and the bag type into one long.
        /// </summary>
        private Dictionary<long, selneRo.Project.Assets.Scripts.GameLogic.PlayerBag.PlayerBag> m_Bags = new Dictionary<long, selneRo.Project.Assets.Scripts.GameLogic.PlayerBag.PlayerBag>();
        /// <summary>
        /// One combined delegate per unit instance id; an entry may hold null once all its
        /// listeners are removed.
        /// </summary>
        private Dictionary<int, UnityAction<int>> m_Listeners = new Dictionary<int, UnityAction<int>>();

        public static BattlePlayerBagManager Instance
        {
            get { return GetInstance(); }
        }

        private static long _Key(int instanceID, BattleBagType type)
        {
            // The type takes the low 8 bits and the id the bits above, so keys stay distinct while
            // the type's value is within 0..255; e.g. instance 3 with type 1 gives 3*256+1 = 769.
            return ((long)instanceID << 8) | (long)(int)type;
        }

        public selneRo.Project.Assets.Scripts.GameLogic.PlayerBag.PlayerBag GetPlayerBag(int instanceID, BattleBagType type)
        {
            selneRo.Project.Assets.Scripts.GameLogic.PlayerBag.PlayerBag bag;
            if (!m_Bags.TryGetValue(_Key(instanceID, type), out bag))
            {
                // A missing bag is made empty with the slot count of its type, so any lookup also
                // creates it.
                bag = new selneRo.Project.Assets.Scripts.GameLogic.PlayerBag.PlayerBag(BattlePlayerBag.SlotCount(type));
                m_Bags.Add(_Key(instanceID, type), bag);
            }
            return bag;
        }

        /// <summary>
        /// The server changed a slot: it now holds count of the prop (none for 0).
        /// </summary>
        public void OnBagSlotChanged(int instanceID, BattleBagType type, int slot, int propID, int count)
        {
            selneRo.Project.Assets.Scripts.GameLogic.PlayerBag.PlayerBag bag = GetPlayerBag(instanceID, type);
            // Slots outside the bag are ignored without notice, though the lookup above has
            // already created the bag.
            if (slot < 0 || slot >= bag.Count())
                return;
            // A prop id of 0 or less empties the slot; a null prop always stores count 0, so an
            // empty slot never carries a count.
            BattleProp prop = propID > 0 ? TSingleton<BattlePropManager>.GetInstance().GetData(propID) : null;
            bag.getSlot(slot).SetItem(prop, prop == null ? 0 : count);
            UnityAction<int> fun;
            // The null check covers units whose listeners were all removed, which leaves a null
            // delegate in the map.
            if (m_Listeners.TryGetValue(instanceID, out fun) && fun != null)
                fun(slot);
        }

        public void AddBattleBagSlotChangeListener(int instanceID, UnityAction<int> fun)
        {
            UnityAction<int> cur;
            // On a miss cur stays null, and null + fun yields fun, so the first listener needs no
            // special case.
            m_Listeners.TryGetValue(instanceID, out cur);
            m_Listeners[instanceID] = cur + fun;
        }

        public void RemoveBattleBagSlotChangeListener(int instanceID, UnityAction<int> fun)
        {
            UnityAction<int> cur;
            if (m_Listeners.TryGetValue(instanceID, out cur))
                m_Listeners[instanceID] = cur - fun;
        }

        public void Dispose()
        {
            m_Bags.Clear();
            m_Listeners.Clear();
        }
    }
}
