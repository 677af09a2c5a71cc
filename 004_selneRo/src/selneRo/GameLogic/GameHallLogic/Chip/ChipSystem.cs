/*
 * Mirrors the chip counts and the latest chip store sent by the server, and sends store and
 * exchange requests. Counts and store change only inside the message handlers. A successful
 * exchange answer also deducts the item's chip cost and one unit of stock locally before raising
 * its events.
 */
using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using selneRo.GameLogic.Others;
using selneRo.Project.Assets.Scripts.Prop.GameProp;

namespace selneRo.GameLogic.GameHallLogic.Chip
{
    /// <summary>Chips I hold and the chip store; an exchange gives its item only with the server's answer.</summary>
    public class ChipSystem : TSingleton<ChipSystem>, IDisposable
    {
        /// <summary>
        /// Message ids registered with HallRequest in the constructor.
        /// </summary>
        public const int MSG_CHIP_COUNT = 7501;
        public const int MSG_CHIP_STORE = 7502;
        public const int MSG_EXCHANGE = 7503;

        public event Action<ChipType> onChipCountChanged;
        public event Action onChipStoreChanged;
        public event Action<int> onExchangeSuccess;

        private Dictionary<ChipType, int> m_counts = new Dictionary<ChipType, int>();
        private ChipStoreInfo m_store;

        /// <summary>
        /// A pure check on the prop class, with no use of the held counts.
        /// </summary>
        public static bool IsChip(PropClassType type)
        {
            return type == PropClassType.HeroChip || type == PropClassType.TalentStone
                || type == PropClassType.PCT_HERO_CHIP || type == PropClassType.PCT_ARM_CHIP
                || type == PropClassType.PCT_EQUIPMENT_CHIP || type == PropClassType.PCT_TALENTSTONECORE_CHIP
                || type == PropClassType.PCT_TOWERCARD_CHIP || type == PropClassType.FASHION_CHIP
                || type == PropClassType.GODWEAPON_CHIP;
        }

        public ChipSystem()
        {
            HallRequest.Listen(MSG_CHIP_COUNT, OnChipCount);
            HallRequest.Listen(MSG_CHIP_STORE, OnChipStore);
            HallRequest.Listen(MSG_EXCHANGE, OnExchange);
        }

        public void Dispose()
        {
            HallRequest.Unlisten(MSG_CHIP_COUNT, OnChipCount);
            HallRequest.Unlisten(MSG_CHIP_STORE, OnChipStore);
            HallRequest.Unlisten(MSG_EXCHANGE, OnExchange);
            m_counts.Clear();
            m_store = null;
        }

        public int GetChipCount(ChipType type)
        {
            int count;
            // A type the server never reported counts as 0.
            return m_counts.TryGetValue(type, out count) ? count : 0;
        }

        public ChipStoreInfo GetShowChipStore()
        {
            // Null until the first store message and again after Dispose.
            return m_store;
        }

        public void RequestChipStore()
        {
            HallRequest.Send(MSG_CHIP_STORE, HallRequest.NewBody());
        }

        public void RequestExchange(int storeKey, int itemID)
        {
            JsonData body = HallRequest.NewBody();
            body["key"] = storeKey;
            body["itemID"] = itemID;
            HallRequest.Send(MSG_EXCHANGE, body);
        }

        public void OnChipCount(JsonData data)
        {
            // Only the listed types are overwritten; others keep their count, and the event fires
            // once per entry.
            foreach (JsonData one in HallRequest.GetList(data, "list"))
            {
                ChipType type = (ChipType)HallRequest.GetInt(one, "type");
                m_counts[type] = HallRequest.GetInt(one, "count");
                if (onChipCountChanged != null)
                    onChipCountChanged(type);
            }
        }

        public void OnChipStore(JsonData data)
        {
            ChipStoreInfo store = new ChipStoreInfo();
            store.key = HallRequest.GetInt(data, "key");
            foreach (JsonData one in HallRequest.GetList(data, "items"))
            {
                ChipItemInfo item = new ChipItemInfo();
                item.itemID = HallRequest.GetInt(one, "itemID");
                item.chipType = (ChipType)HallRequest.GetInt(one, "chipType");
                item.chipCount = HallRequest.GetInt(one, "chipCount");
                // A missing stock reads as -1; OnExchange only decrements a positive stock, so -1
                // is never changed there.
                item.stock = HallRequest.GetInt(one, "stock", -1);
                store.itemList.Add(item);
            }
            // The store is replaced whole, not merged, so items of the old store are no longer
            // found by OnExchange.
            m_store = store;
            if (onChipStoreChanged != null)
                onChipStoreChanged();
        }

        /// <summary>The exchange went through: the chips it cost are gone.</summary>
        public void OnExchange(JsonData data)
        {
            // A non-zero result ends here silently: no count change and no event.
            if (HallRequest.GetInt(data, "result") != 0)
                return;
            int itemID = HallRequest.GetInt(data, "itemID");
            // The item is looked up in the current store; if the store changed and lost it, counts
            // stay but onExchangeSuccess still fires.
            ChipItemInfo item = m_store == null ? null : m_store.itemList.Find(i => i.itemID == itemID);
            if (item != null)
            {
                // Clamped at zero: holding 30 chips and paying 50 leaves 0, not -20; holding 80
                // leaves 30.
                m_counts[item.chipType] = Math.Max(0, GetChipCount(item.chipType) - item.chipCount);
                if (item.stock > 0)
                    item.stock--;
                if (onChipCountChanged != null)
                    onChipCountChanged(item.chipType);
            }
            if (onExchangeSuccess != null)
                onExchangeSuccess(itemID);
        }
    }
}
