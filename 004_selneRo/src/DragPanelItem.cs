/*
 * Abstract base for drag-list entries; DragPanelManager pools them by UseState and matches
 * GetItemType against requested item types.
 */
using UnityEngine;

public abstract class DragPanelItem : MonoBehaviour
{
    private ItemUseState _useState = ItemUseState.Unused;
    public ItemUseState UseState 
    {
        get { return _useState; }
        set { _useState = value; }
    }

    public abstract void UpdateItemInfo(object data);

    public virtual string GetItemType()
    {
        return this.GetType().ToString();
    }
}
