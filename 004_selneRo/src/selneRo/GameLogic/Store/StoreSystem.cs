/*
 * Registers for the recommended-list message, turns each entry into a RecommendStoreItem, and
 * hands the complete list to recommendStoreMgr.
 */
using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using selneRo.GameLogic.Others;

namespace selneRo.GameLogic.Store
{
    /// <summary>The hall store's server side: the recommended items.</summary>
    public class StoreSystem : TSingleton<StoreSystem>, IDisposable
    {
        public const int MSG_RECOMMEND_LIST = 8501;

        public RecommendStoreMgr recommendStoreMgr = new RecommendStoreMgr();

        public StoreSystem()
        {
            HallRequest.Listen(MSG_RECOMMEND_LIST, OnRecommendList);
        }

        public void Dispose()
        {
            HallRequest.Unlisten(MSG_RECOMMEND_LIST, OnRecommendList);
        }

        public void OnRecommendList(JsonData data)
        {
            // The list is built separately and handed over in one call, so the manager never holds
            // a half-filled list.
            List<RecommendStoreItem> items = new List<RecommendStoreItem>();
            foreach (JsonData one in HallRequest.GetList(data, "list"))
            {
                RecommendStoreItem item = new RecommendStoreItem();
                item.itemID = HallRequest.GetInt(one, "itemID");
                item.sort = HallRequest.GetInt(one, "sort");
                foreach (JsonData tag in HallRequest.GetList(one, "tags"))
                    item.AddTag((BaseStoreItem.Tag)(int)tag);
                items.Add(item);
            }
            recommendStoreMgr.SetItems(items);
        }
    }
}
