/*
 * Builds every store entry from the configs/StoreData table once, in the constructor, and then
 * answers queries over that in-memory map: lookups by ID, filters by predicate, the on-sale lists
 * and a display order. Whether an entry can be bought now combines its OnSell flag with
 * IsValidTime, which checks the server clock. Dispose only empties the map, and nothing here reads
 * the table again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using cybeZo;
using selneRo.GameLogic.GameStrategy;

namespace selneRo.Project.Assets.Scripts.DataManager.Stroe
{
    /// <summary>
    /// The store table, configs/StoreData: one RECORD per StoreItem, its attributes named as the
    /// item's fields (times as "yyyy-MM-dd HH:mm:ss", empty for none; a package's suitList as
    /// "itemID,count[,limitedTime[,returnPrice]]|…").
    /// </summary>
    public class GameStoreDataManager : TSingleton<GameStoreDataManager>, IDisposable
    {
        /// <summary>
        /// Keyed by store ID; a later RECORD with the same ID replaces the earlier one.
        /// </summary>
        private Dictionary<int, StoreItem> m_mapDatas = new Dictionary<int, StoreItem>();

        public GameStoreDataManager()
        {
            _Init();
        }

        private void _Init()
        {
            System.IO.MemoryStream memStream = FS.Loadconfigs_MemoryStream("configs/StoreData");
            if (memStream == null)
            {
                return;
            }
            // A forward-only reader: _ParseNode reads the attributes while the reader still sits
            // on the RECORD element, so it must not move the reader.
            XmlReader reader = XmlReader.Create(memStream);
            while (reader.Read())
            {
                if ((reader.NodeType == XmlNodeType.Element) && (reader.Name == "RECORD"))
                {
                    StoreItem item = _ParseNode(reader);
                    m_mapDatas[item.ID] = item;
                }
            }
            reader.Close();
        }

        private static StoreItem _ParseNode(XmlReader xmlr)
        {
            StoreItem item = new StoreItem();
            item.ID = _Int(xmlr, "ID");
            item.ItemID = _Int(xmlr, "ItemID");
            item.name = xmlr["name"] ?? string.Empty;
            item.Beloning = (StoreItem.BelongingType)_Int(xmlr, "Beloning");
            item.SellsType = (StoreItem.SellType)_Int(xmlr, "SellsType");
            item.OnSell = (StoreItem.OnSellType)_Int(xmlr, "OnSell");
            item.SequenceID = _Int(xmlr, "SequenceID");
            item.RareLevel = _Int(xmlr, "RareLevel");
            item.MaxBuy = _Int(xmlr, "MaxBuy");
            item.offsellDescID = _Int(xmlr, "offsellDescID");
            item.ItemPriceType_1 = (UserData.USERDATETYPE)_Int(xmlr, "ItemPriceType_1");
            item.ItemPriceType_2 = (UserData.USERDATETYPE)_Int(xmlr, "ItemPriceType_2");
            item.ItemPriceType_3 = (UserData.USERDATETYPE)_Int(xmlr, "ItemPriceType_3");
            item.Price_1 = _Int(xmlr, "Price_1");
            item.Price_2 = _Int(xmlr, "Price_2");
            item.Price_3 = _Int(xmlr, "Price_3");
            string discount = xmlr["Discount"];
            // Parsed with the invariant culture, so "0.8" reads as 0.8 whatever the device locale;
            // a missing or empty value gives 0, which means full price.
            item.Discount = string.IsNullOrEmpty(discount) ? 0f : Convert.ToSingle(discount, CultureInfo.InvariantCulture);
            // A time that is missing or not in the exact format becomes default(DateTime), which
            // IsValidTime and the discount treat as an open end.
            item.BeginTime = _Time(xmlr, "BeginTime");
            item.EndTime = _Time(xmlr, "EndTime");
            item.presellEndTime = _Time(xmlr, "presellEndTime");
            // Empty pieces are dropped, so a trailing '|' adds nothing. "1001,2|1002,1,7" adds
            // (1001, 2, 0, 0) and (1002, 1, 7, 0): a missing count is 1, and a missing limitedTime
            // or returnPrice is 0. A non-numeric part makes Convert.ToInt32 throw.
            foreach (string suit in (xmlr["suitList"] ?? string.Empty).Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = suit.Split(',');
                ItemSuitParam param = new ItemSuitParam();
                param.itemID = Convert.ToInt32(parts[0]);
                param.itemCount = parts.Length > 1 ? Convert.ToInt32(parts[1]) : 1;
                param.limitedTime = parts.Length > 2 ? Convert.ToInt32(parts[2]) : 0;
                param.returnPrice = parts.Length > 3 ? Convert.ToInt32(parts[3]) : 0;
                item.suitList.Add(param);
            }
            return item;
        }

        private static int _Int(XmlReader xmlr, string name)
        {
            string value = xmlr[name];
            // A missing attribute gives null and an empty one gives "", and both read as 0; any
            // other non-number throws.
            return string.IsNullOrEmpty(value) ? 0 : Convert.ToInt32(value);
        }

        private static DateTime _Time(XmlReader xmlr, string name)
        {
            string value = xmlr[name];
            DateTime time;
            if (string.IsNullOrEmpty(value)
                || !DateTime.TryParseExact(value, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
            {
                return default(DateTime);
            }
            return time;
        }

        public StoreItem GetData(int id)
        {
            // TryGetValue leaves item null on a miss, so an unknown ID returns null.
            StoreItem item;
            m_mapDatas.TryGetValue(id, out item);
            return item;
        }

        public StoreItem GetDataByFunc(Predicate<StoreItem> match)
        {
            // Returns the first match in dictionary enumeration order, which is not SequenceID
            // order; null if nothing matches.
            foreach (StoreItem item in m_mapDatas.Values)
            {
                if (match(item))
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>Picks the store items a screen lists (weapons only, heroes on sale…).</summary>
        public delegate bool StoreItemFilter(StoreItem item);

        /// <summary>
        /// Walks every entry and keeps all matches in dictionary enumeration order; each call
        /// builds a new list.
        /// </summary>
        public List<StoreItem> GetDataListByFunc(StoreItemFilter match)
        {
            List<StoreItem> list = new List<StoreItem>();
            foreach (StoreItem item in m_mapDatas.Values)
            {
                if (match(item))
                {
                    list.Add(item);
                }
            }
            return list;
        }

        public List<StoreItem> GetItemTypeList(StoreItem.BelongingType type)
        {
            return GetDataListByFunc(item => item.Beloning == type);
        }

        /// <summary>
        /// Items of that type on sale now.
        /// </summary>
        public List<StoreItem> GetCanBuyStoreItem(StoreItem.BelongingType type)
        {
            // An entry flagged OnSell but outside its window is left out, and so is one inside its
            // window but flagged OffSell.
            return GetDataListByFunc(item => item.Beloning == type
                && item.OnSell == StoreItem.OnSellType.OnSell && IsValidTime(item));
        }

        /// <summary>
        /// Every item on sale now.
        /// </summary>
        public StoreItem[] GetCanBuyStoreItem()
        {
            return GetDataListByFunc(item => item.OnSell == StoreItem.OnSellType.OnSell && IsValidTime(item)).ToArray();
        }

        /// <summary>
        /// The store item selling that thing (type and template id), or null.
        /// </summary>
        public StoreItem GetStoreItemByTmplID(StoreItem.BelongingType type, int itemId)
        {
            // Only one entry comes back even if several sell the same thing; which one depends on
            // enumeration order.
            return GetDataByFunc(item => item.Beloning == type && item.ItemID == itemId);
        }

        /// <summary>
        /// Every item, ordered by SequenceID and then ID.
        /// </summary>
        public StoreItem[] GetItemsWithSequenceSort()
        {
            List<StoreItem> list = new List<StoreItem>(m_mapDatas.Values);
            // Example: (seq 1, ID 50), (seq 1, ID 20) and (seq 0, ID 99) sort to 99, 20, 50. The
            // ID tie-break gives the same order on every call.
            list.Sort((a, b) => a.SequenceID != b.SequenceID ? a.SequenceID.CompareTo(b.SequenceID) : a.ID.CompareTo(b.ID));
            return list.ToArray();
        }

        /// <summary>
        /// True while the server time is inside the item's sell window; an unset begin or end is
        /// open.
        /// </summary>
        public bool IsValidTime(StoreItem item)
        {
            if (item == null)
            {
                return false;
            }
            // Uses the server's time, the same clock StoreItem._GetDiscountPrice uses, so the sell
            // window and the discount agree.
            DateTime now = ServerTime.CurServerTime;
            // Both bounds are inclusive: at exactly BeginTime or EndTime the item is still in its
            // window. presellEndTime is not checked here.
            if (item.BeginTime != default(DateTime) && now < item.BeginTime)
            {
                return false;
            }
            if (item.EndTime != default(DateTime) && now > item.EndTime)
            {
                return false;
            }
            return true;
        }

        public void Dispose()
        {
            // Clears the entries only; since the constructor is the only loader, GetData then
            // returns null for every ID.
            m_mapDatas.Clear();
        }
    }
}
