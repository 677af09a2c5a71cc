/*
 * Lazily created singleton that loads item prefabs by item type and caches them. Each type's
 * prefab is therefore loaded once, until Dispose clears the cache.
 */
using System;
using System.Collections.Generic;
using selneRo.Project.Assets.Scripts.DataManager;
using cybeZo;
using UnityEngine;

public class DragPanelItemCreator : IDisposable
{
    private static DragPanelItemCreator _instance;
    private Dictionary<string, GameObject> _cachePool = new Dictionary<string, GameObject>();
    public static DragPanelItemCreator Instance
    {
        get 
        {
            if (_instance == null)
            {
                _instance = new DragPanelItemCreator();
            }
            return _instance;
        }
    }

    public GameObject CreatePrefab(string itemType)
    {
        if (_cachePool.ContainsKey(itemType))
        {
            return _cachePool[itemType];
        }
        string address = DragPanelItemDefine.GetPrefabAddress(itemType);
        // An empty address means no prefab. A failed load is not cached, so the next call for that
        // type tries again.
        if (address == String.Empty)
        {
            return null;
        }
        GameObject itemPrefab = FS.LoadUI(address);
        if (itemPrefab != null)
        {
            _cachePool.Add(itemType, itemPrefab);
            return itemPrefab;
        }
        return null;
    }

    public void Dispose()
    {
        _cachePool.Clear();
    }
}
