/*
 * Store list entry that shows at most one of three tag objects: discount, new or time-limited.
 * ShowStoreItemTag hides all three. Unless the type is not overlapped and TimeLimitItemMgr reports
 * the id as permanent, it then picks a tag from the item's sell type. The discount and time-limit
 * tags also need the sale window to be open.
 */
using UnityEngine;
using selneRo.GameLogic;
using selneRo.GameLogic.Store;
using GameHallLogic = selneRo.GameLogic.GameHallLogic;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.Prop;
using cybeZo;

public class TagedStoreItem : DragPanelItem
{
    public GameObject objDiscountTag;
    public GameObject objNewTag;
    public GameObject objTimeTag;

    public void ShowStoreItemTag(StoreItem.BelongingType itemType, int id, StoreItem storeItem)
    {
        // All tags are hidden first, so every early return leaves none showing.
        if (objDiscountTag != null)
        {
            objDiscountTag.SetActive(false);
        }
        if (objNewTag != null)
        {
            objNewTag.SetActive(false);
        }
        if (objTimeTag != null)
        {
            objTimeTag.SetActive(false);
        }
        if (storeItem == null)
        {
            print("ShowStoreItemTag error ");
            return;
        }
        bool isOverlapped = GamePropHelper.Instance.IsOverlappedItem(itemType);
        if (!isOverlapped)
        {
            bool isPermanent = TSingleton<TimeLimitItemMgr>.GetInstance().IsPermanentItem(itemType, id);
            if (isPermanent)
            {
                return;
            }
        }
        if (storeItem.SellsType == StoreItem.SellType.Discount)
        {
            // The window counts as open when HasExpire is true for BeginTime and false for
            // EndTime.
            bool hasBegun = GameHallLogic.StoreHelper.HasExpire(storeItem.BeginTime);
            bool hasEnded = GameHallLogic.StoreHelper.HasExpire(storeItem.EndTime);
            if (objDiscountTag != null && hasBegun && !hasEnded)
            {
                objDiscountTag.SetActive(true);
            }
        }
        else if (storeItem.SellsType == StoreItem.SellType.New)
        {
            // New items show their tag with no time check.
            if (objNewTag != null)
            {
                objNewTag.SetActive(true);
            }
        }
        else if (storeItem.SellsType == StoreItem.SellType.TimeLimit)
        {
            bool hasBegun = GameHallLogic.StoreHelper.HasExpire(storeItem.BeginTime);
            bool hasEnded = GameHallLogic.StoreHelper.HasExpire(storeItem.EndTime);
            if (objTimeTag != null && hasBegun && !hasEnded)
            {
                objTimeTag.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Nothing is read from the data here; tags are set only through ShowStoreItemTag.
    /// </summary>
    public override void UpdateItemInfo(object data)
    {
    }
}
