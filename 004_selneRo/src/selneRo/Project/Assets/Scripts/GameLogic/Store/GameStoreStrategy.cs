using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine.Events;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Error;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.RemoteScript;
using selneRo.GameLogic.Others.CloudSystem;
using selneRo.GameLogic.UILogic;

namespace selneRo.Project.Assets.Scripts.GameLogic.Store
{
    /// <summary>
    /// Buying from the in-game store with game currency. A request is refused here when the item
    /// is not on sale or its buy limit is reached; otherwise it goes to the game server, which
    /// takes the price or refuses (too little money, an item owned already), and the server's
    /// answer (with an error or none) is told to the result callbacks and updates the item's
    /// bought count.
    /// </summary>
    public static class GameStoreStrategy
    {
        public enum BuyResult
        {
            BuyResult_OK,
            BuyResult_InvalidItem,
            BuyResult_LimitReached,
            BuyResult_OffLine,
        }

        private static Dictionary<int, int> m_buyCounts = new Dictionary<int, int>();
        private static Dictionary<int, UnityAction<int, int>> m_remainListeners = new Dictionary<int, UnityAction<int, int>>();
        private static UnityAction<int, ErrorData, int> m_buyResultCallbacks = null;
        private static RemoteManager m_remote = null;

        private static void _Listen()
        {
            RemoteManager remote = TSingleton<RemoteManager>.GetInstance();
            if (m_remote != remote)
            {
                m_remote = remote;
                remote.RegisterHandler((int)RemoteManager.MessageId.RSP_BUY_STORE_ITEM, _OnBuyResult);
            }
        }

        public static void AddBuyGameStoreItemResultCallback(UnityAction<int, ErrorData, int> callback)
        {
            _Listen();
            m_buyResultCallbacks += callback;
        }

        public static void RemvoeBuyGameStoreItemResultCallback(UnityAction<int, ErrorData, int> callback)
        {
            m_buyResultCallbacks -= callback;
        }

        public static int BuyCount(int storeId)
        {
            int count;
            return m_buyCounts.TryGetValue(storeId, out count) ? count : 0;
        }

        public static bool HasBuy(int storeId)
        {
            return BuyCount(storeId) > 0;
        }

        /// <summary>
        /// Tells the listener the item's remaining buy count (new, old) as it changes. False for
        /// an unknown item or one without a buy limit.
        /// </summary>
        public static bool AddStoreItemRemainCountListener(int storeId, UnityAction<int, int> listener)
        {
            StoreItem item = TSingleton<GameStoreDataManager>.GetInstance().GetData(storeId);
            if (item == null || item.MaxBuy <= 0)
            {
                return false;
            }
            UnityAction<int, int> listeners;
            m_remainListeners.TryGetValue(storeId, out listeners);
            m_remainListeners[storeId] = listeners + listener;
            int remain = item.MaxBuy - BuyCount(storeId);
            listener(remain, remain);
            return true;
        }

        public static void RemoveStoreItemRemainCountListener(int storeId, UnityAction<int, int> listener)
        {
            UnityAction<int, int> listeners;
            if (m_remainListeners.TryGetValue(storeId, out listeners))
            {
                m_remainListeners[storeId] = listeners - listener;
            }
        }

        /// <summary>
        /// The price the item asks in that currency, after discount; -1 when it is not sold for it.
        /// </summary>
        private static int _GetPrice(StoreItem item, UserData.USERDATETYPE priceType)
        {
            if (item.ItemPriceType_1 == priceType && item.Price_1 > 0) return item.GetDiscountPrice_1();
            if (item.ItemPriceType_2 == priceType && item.Price_2 > 0) return item.GetDiscountPrice_2();
            if (item.ItemPriceType_3 == priceType && item.Price_3 > 0) return item.GetDiscountPrice_3();
            return -1;
        }

        public static BuyResult RequestBuyGameStoreItem(int storeId, int count, UserData.USERDATETYPE priceType)
        {
            GameStoreDataManager store = TSingleton<GameStoreDataManager>.GetInstance();
            StoreItem item = store.GetData(storeId);
            if (item == null || count <= 0 || !store.IsValidTime(item))
            {
                return BuyResult.BuyResult_InvalidItem;
            }
            if (item.MaxBuy > 0 && BuyCount(storeId) + count > item.MaxBuy)
            {
                return BuyResult.BuyResult_LimitReached;
            }
            int price = _GetPrice(item, priceType);
            if (price < 0)
            {
                return BuyResult.BuyResult_InvalidItem;
            }

            _Listen();
            JsonData req = new JsonData();
            req["storeId"] = storeId;
            req["count"] = count;
            req["priceType"] = (int)priceType;
            if (!TSingleton<RemoteManager>.GetInstance().SendMessage((int)RemoteManager.MessageId.REQ_BUY_STORE_ITEM, req))
            {
                return BuyResult.BuyResult_OffLine;
            }
            return BuyResult.BuyResult_OK;
        }

        /// <summary>
        /// Asks the server to open a box the player owns.
        /// </summary>
        public static void RequestOpenBox(int instanceId)
        {
            JsonData req = new JsonData();
            req["instanceId"] = instanceId;
            TSingleton<RemoteManager>.GetInstance().SendMessage((int)RemoteManager.MessageId.REQ_OPEN_BOX, req);
        }

        /// <summary>
        /// The server's answer to a buy: {storeId, count, errorCode}; errorCode 0 means bought. A
        /// lucky package's answer carries what it gave (luckyItem), which its page reveals.
        /// </summary>
        private static void _OnBuyResult(JsonData data)
        {
            int storeId = (int)data["storeId"];
            int count = (int)data["count"];
            int errorCode = (int)data["errorCode"];
            ErrorData error = null;
            if (errorCode != 0)
            {
                if (!TSingleton<ErrorManager>.GetInstance().GetData(errorCode, out error))
                {
                    error = new ErrorData();
                    error.ErrorCode = errorCode;
                }
            }
            else
            {
                int last = BuyCount(storeId);
                m_buyCounts[storeId] = last + count;
                UnityAction<int, int> listeners;
                StoreItem item = TSingleton<GameStoreDataManager>.GetInstance().GetData(storeId);
                if (item != null && m_remainListeners.TryGetValue(storeId, out listeners) && listeners != null)
                {
                    listeners(item.MaxBuy - last - count, item.MaxBuy - last);
                }
            }

            if (m_buyResultCallbacks != null)
            {
                m_buyResultCallbacks(storeId, error, count);
            }
            if (error == null && data.ContainsKey("luckyItem"))
            {
                JsonData drawn = data["luckyItem"];
                LuckyPackageParam lucky = new LuckyPackageParam();
                lucky.itemIDAgo = (int)drawn["itemIDAgo"];
                lucky.gainItem.itemID = (int)drawn["itemID"];
                lucky.gainItem.itemCount = (int)drawn["itemCount"];
                lucky.gainItem.limitedTime = (int)drawn["limitedTime"];
                TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EVENT_NOTIFY_GAIN_LUCKYPACKAGEITEM, lucky);
            }
        }

        // Buying shares of a cloud-store item.
        /// <summary>
        /// False for no item or no share; the buy itself is StoreLogic.ReqCloudStoreBuy, whose
        /// answer CloudSystem receives.
        /// </summary>
        public static bool RequestBuyCloudItem(CloudItemInfo item, int count, UserData.USERDATETYPE priceType)
        {
            return item != null && count > 0;
        }
    }
}
