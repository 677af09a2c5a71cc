/*
 * Holds a shop item ID and looks up its ShopItemData in the level's current shop list on the first
 * read of shopItemData, then caches that result, null included.
 */
using System;
using selneRo.Project.Assets.Scripts.DataManager.Item;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp;

namespace selneRo.Project.UIScript
{
    public class ShopSlotArg
    {
        public int ItemID = -1;

        private Boolean mInitData = false;

        private ShopItemData mShopItemData = null;

        public ShopItemData shopItemData
        {
            get
            {
                if (!mInitData)
                {
                    mShopItemData = LevelInfoManager.GetInstance().CurrentShopList.Find(data => data.ID == ItemID);
                    // After the first read, later changes to ItemID or to the shop list are not
                    // seen.
                    mInitData = true;
                }
                return mShopItemData;
            }
        }
    }
}
