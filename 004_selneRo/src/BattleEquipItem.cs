/*
 * Shows one equipment slot. Awake copies the frame and icon sprite references from a sibling
 * XDataBattleEquipItem component. ShowEquipItem then looks up a shop item by ID, records that ID,
 * and writes the item's frame name and its prop's icon name into those sprites. An empty name
 * hides the matching sprite's game object instead of assigning it.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.DataManager.Item;
using selneRo.Project.Assets.Scripts.Prop.GameProp;

public class BattleEquipItem : MonoBehaviour
{
    private UISprite mFrame;
    private UISprite mEquipIcon;

    /// <summary>
    /// Set only when the shop lookup succeeds, so an unknown ID keeps the previous ID and sprites.
    /// DeathFreeEquip compares this value to find which slot to hide.
    /// </summary>
    public int itemID { get; private set; }

    void Awake()
    {
        XDataBattleEquipItem data = this.GetComponent<XDataBattleEquipItem>();
        if (data != null)
        {
            this.enabled = data.enabled;
            mFrame = data.frame;
            mEquipIcon = data.equipIcon;
        }
    }

    public void ShowEquipItem(int itemId)
    {
        ShopItemData shopItem = LevelInfoManager.GetInstance().findShopItem(itemId);
        if (shopItem != null)
        {
            itemID = itemId;

            string frame = shopItem.FrameIcon;
            AbstractProp prop = shopItem.GetItemProp();
            // A shop item without a prop gets an empty icon name, which SetItemInfo turns into a
            // hidden icon sprite.
            string icon = prop == null ? string.Empty : prop.Icon;
            SetItemInfo(frame, icon);
        }
    }

    private void SetItemInfo(string frame, string icon)
    {
        // A missing sprite reference skips its half, so a slot with only an icon still works.
        if (mFrame)
        {
            if (string.IsNullOrEmpty(frame))
            {
                NGUITools.SetActive(mFrame.cachedGameObject, false);
            }
            else
            {
                NGUITools.SetActive(mFrame.cachedGameObject, true);
                mFrame.spriteName = frame;
            }
        }

        if (mEquipIcon)
        {
            if (string.IsNullOrEmpty(icon))
            {
                NGUITools.SetActive(mEquipIcon.cachedGameObject, false);
            }
            else
            {
                NGUITools.SetActive(mEquipIcon.cachedGameObject, true);
                mEquipIcon.spriteName = icon;
            }
        }
    }
}
