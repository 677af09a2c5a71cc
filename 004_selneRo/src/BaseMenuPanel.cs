/*
 * Base for NGUI panels that switch between numbered menu entries. ChangeState turns an enum value
 * into an index and, when it differs from the current one, runs the OnEnter and both OnExit hooks
 * that subclasses override, then records it. It also highlights an entry by index or by GameObject
 * name, caches sub-panels per instance keyed by requested type, and instantiates menu item prefabs
 * under a root.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using selneRo.Project.Assets.Scripts;
using selneRo.Project.UIScript;
using cybeZo;
using PlayerUIManager;

public class BaseMenuPanel : NGUIBasePanel
{
    public int currentMenuIndex
    {
        get 
        { 
            return mCurMenuIndex;
        }
    }
    /// <summary>
    /// -1 means no entry yet, so the first ChangeState runs the hooks unless the enum's value is
    /// itself -1.
    /// </summary>
    private int mCurMenuIndex = -1;
    private Dictionary<string, NGUIBasePanel> mPanelDic = new Dictionary<string, NGUIBasePanel>();
    protected void ChangeState(Enum state)
    {
        int id = 0;
        try
        {
            // An enum converts to its underlying integer; if conversion fails, the error is logged
            // and the current index stays as it was.
            id = Convert.ToInt32(state);
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            return;
        }
        if (id == mCurMenuIndex)
        {
            return;
        }
        int nextIndex = id;
        // The new index is entered before the old one is exited, and both OnExit calls still see
        // the old index, which is -1 on the first switch.
        OnEnter(nextIndex);
        OnExit(mCurMenuIndex);
        OnExit(mCurMenuIndex, nextIndex);
        mCurMenuIndex = nextIndex;
    }
    protected virtual void OnEnter(int nextIndex)
    {
    }
    protected virtual void OnExit(int curIndex)
    {
    }
    protected virtual void OnExit(int curIndex, int nextIndex)
    {
    }
    protected virtual void SetItemHightLight(int index, UIItemHighLight[] menus)
    {
        // A name that GetIndexByName does not find gives -1, which this check ignores.
        if (menus == null || index >= menus.Length || index < 0)
        {
            return;
        }
        if (menus[index] != null)
        {
            menus[index].IsSelected = true;
        }
    }
    protected void SetItemHightLight(string name, UIItemHighLight[] menus)
    {
        int index = GetIndexByName(name,menus);
        this.SetItemHightLight(index, menus);
    }
    public int GetIndexByName(string name, UIItemHighLight[] menus)
    {
        // Matches the GameObject name of each entry and returns -1 when none matches.
        return Array.FindIndex<UIItemHighLight>(menus, (item) => { return item.name == name; });
    }
    protected T GetPanel<T>(GameObject panelRoot, string panel) where T : NGUIBasePanel
    {
        // Cached by the full name of T, so once a type is cached, later calls ignore panelRoot and
        // panel.
        if (mPanelDic.ContainsKey(typeof(T).ToString()))
        {
            return mPanelDic[typeof(T).ToString()] as T;
        }
        if (panelRoot)
        {
            // The loaded prefab is instantiated under panelRoot, and the copy is renamed after the
            // type of the panel component found on it.
            GameObject obj = (GameObject)FS.LoadUI(panel, typeof(GameObject));
            if (obj != null)
            {
                GameObject go = NGUITools.AddChild(panelRoot, obj);
                if (go != null)
                {
                    NGUIBasePanel result = go.GetComponent<NGUIBasePanel>();
                    // The key is T, while the component actually found may differ from T;
                    // then the cast below returns null while the panel stays cached.
                    string key = typeof(T).ToString();
                    go.name = result.GetType().ToString();
                    this.mPanelDic.Add(key, result);
                    return result as T;
                }
            }
        }
        return null;
    }
    public GameObject AddDynamicMenuItems(GameObject root, GameObject itemPrefab)
    {
        if (root == null || itemPrefab == null)
        {
            return null;
        }
        GameObject go =  NGUITools.AddChild(root, itemPrefab);
        return go;
    }
}
