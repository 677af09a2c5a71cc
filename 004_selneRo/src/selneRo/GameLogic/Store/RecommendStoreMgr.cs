/*
 * Holds the recommended store items handed in by StoreSystem, lets callers filter them, and tells
 * listeners when the list is swapped.
 */
using System;
using System.Collections.Generic;
using LitJson;
using selneRo.GameLogic.Others;

namespace selneRo.GameLogic.Store
{
    /// <summary>The store's recommendations as the server sends them.</summary>
    public class RecommendStoreMgr
    {
        public event Action onStoreListChanged;

        private List<RecommendStoreItem> m_items = new List<RecommendStoreItem>();

        public List<RecommendStoreItem> GetStoreItemListByFunc(Predicate<RecommendStoreItem> filter)
        {
            // Returns a new list of the matches.
            return m_items.FindAll(filter);
        }

        public void SetItems(List<RecommendStoreItem> items)
        {
            // Keeps the caller's list object itself, then notifies.
            m_items = items;
            if (onStoreListChanged != null)
                onStoreListChanged();
        }
    }
}
