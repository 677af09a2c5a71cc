/*
 * Abstract base for draggable store list entries. UpdateItemInfo binds a StoreItem, hides the
 * discount, new and time tags, then turns on at most one of them based on the sell type and the
 * begin and end times. It finishes by calling the virtual UpdateOwnState hook, which is empty
 * here. Awake and OnDestroy add and remove a buy-result callback that also calls that hook after a
 * successful purchase. Static helpers map a currency type to an icon or button sprite name and
 * apply it to a UISprite; StoreItemPriceInfo uses them to style its price slots.
 */
using UnityEngine;
using PlayerUIManager;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using static selneRo.Project.Assets.Scripts.DataManager.UserData;
using selneRo.Project.Assets.Scripts.GameLogic.Store;
using selneRo.Project.Assets.Scripts.DataManager.Error;
using selneRo.DataManager.WeaponData;
using UnityEngine.Events;
using selneRo.GameLogic.GameHallLogic;
using selneRo.GameLogic.Store;
using selneRo.GameLogic.UILogic;
using selneRo.DataManager.UIString;
using cybeZo;

namespace selneRo.Project.UIScript {
    public abstract class StoreItem_UI : DragPanelItem
    {
        public UnityEngine.GameObject objDiscountTag;
        public UnityEngine.GameObject objNewTag;
        public UnityEngine.GameObject objTimeTag;
        public UnityEngine.Animation moveInAnim;

        public StoreItem CurStoreItem { get { return _curStoreItem; } }
        private StoreItem _curStoreItem;

        protected virtual void Awake()
        {
            // Registration in Awake is paired with removal in OnDestroy, so overrides of either
            // method must call the base method to keep the pair intact.
            GameStoreStrategy.AddBuyGameStoreItemResultCallback(_OnNotifyBuyItemResult);
        }
        protected virtual void OnDestroy()
        {
            GameStoreStrategy.RemvoeBuyGameStoreItemResultCallback(_OnNotifyBuyItemResult);
        }
        private void _OnNotifyBuyItemResult(int id, ErrorData errorData,int iCount)
        {
            // Once an item is bound, results for other IDs, or arriving while this object is
            // inactive in the hierarchy, are ignored. Before any item is bound, every result
            // passes through.
            if (_curStoreItem != null)
            {
                if (!this.gameObject.activeInHierarchy || id != _curStoreItem.ID)
                {
                    return;
                }
            }
            // A null ErrorData counts as success; any failure leaves the display unchanged.
            if (errorData == null)
            {
                UpdateOwnState();
            }
        }
        public override string GetItemType()
        {
            return string.Empty;
        }
        public override void UpdateItemInfo(object data)
        {
            StoreItem item = data as StoreItem;
            // Anything that is not a StoreItem, null included, is logged and leaves the previously
            // bound item in place.
            if (item == null)
            {
                print("UpdateItemInfo error ");
                return;
            }
            _curStoreItem = item;

            // All tags are hidden first so a reused entry does not keep a tag from its previous
            // item.
            if (objDiscountTag != null)
                objDiscountTag.SetActive(false);
            if (objNewTag != null)
                objNewTag.SetActive(false);
            if (objTimeTag != null)
                objTimeTag.SetActive(false);

            if (item.SellsType == StoreItem.SellType.SellDiscount)
            {
                // The tag needs HasExpire to be true on BeginTime and false on EndTime, the same
                // pair StoreItemPriceInfo needs before it keeps a discount.
                bool bNotBegin = StoreHelper.HasExpire(item.BeginTime);
                bool bExpire = StoreHelper.HasExpire(item.EndTime);
                if (objDiscountTag != null && bExpire == false)
                {
                    if (bNotBegin == true)
                        objDiscountTag.SetActive(true);
                }
            }
            else if (item.SellsType == StoreItem.SellType.SellNew)
            {
                if (objNewTag != null)
                    objNewTag.SetActive(true);
            }
            else if (item.SellsType == StoreItem.SellType.SellTimeLimit)
            {
                bool bNotBegin = StoreHelper.HasExpire(item.BeginTime);
                bool bExpire = StoreHelper.HasExpire(item.EndTime);
                if (objTimeTag != null && bExpire == false)
                {
                    if (bNotBegin == true)
                        objTimeTag.SetActive(true);
                }
            }

            // Runs for every valid item, after the tags are set.
            UpdateOwnState();
        }
        
        protected virtual void UpdateOwnState()
        {

        }

        //获取钱币类型对应的图标
        public static string GetPriceTypeIcon(selneRo.Project.Assets.Scripts.DataManager.UserData.USERDATETYPE priceType)
        {
            // An unknown currency type logs UI string 349 and returns an empty sprite name.
            if (priceType == selneRo.Project.Assets.Scripts.DataManager.UserData.USERDATETYPE.DT_GIVE_COIN_ID)
            {
                return "Icon_coin";
            }
            else if (priceType == selneRo.Project.Assets.Scripts.DataManager.UserData.USERDATETYPE.DT_CRYSTAL_ID)
            {
                return "Icon_crystal";
            }
            else if (priceType == selneRo.Project.Assets.Scripts.DataManager.UserData.USERDATETYPE.DT_GOD_DIAMOND_ID)
            {
                return "Icon_GodCoin";
            }
            else if (priceType == selneRo.Project.Assets.Scripts.DataManager.UserData.USERDATETYPE.DT_GEM_DIAMOND_ID)
            {
                return "Icon_NewCrystal";
            }
            else
            {
                Debug.LogError(UIHelper.getString(349));
                return string.Empty;
            }
        }

        //获取钱币类型对应的按钮BG
        public static string GetPriceButtonTypeBg(USERDATETYPE priceType)
        {
            // Only the give-coin type gets the yellow button; crystal and both diamond types share
            // the blue one.
            if (priceType == USERDATETYPE.DT_GIVE_COIN_ID)
            {
                return "Button_Yellow";
            }
            else if (priceType == USERDATETYPE.DT_CRYSTAL_ID)
            {
                return "Button_Blue";
            }
            else if (priceType == USERDATETYPE.DT_GOD_DIAMOND_ID)
            {
                return "Button_Blue";
            }
            else if (priceType == USERDATETYPE.DT_GEM_DIAMOND_ID)
            {
                return "Button_Blue";
            }
            else
            {
                Debug.LogError(UIHelper.getString(349));
                return string.Empty;
            }
        }

        //设置钱币的对应图标
        public static void SetPriceTypeIcon(UISprite spr, USERDATETYPE priceType)
        {
            if (null == spr)
            {
                return ;
            }
            string spriteName = StoreItem_UI.GetPriceTypeIcon(priceType);
            // Each known type also resets the icon scale: DT_GOD_DIAMOND_ID gets 1.31 and the
            // others 1. An unknown type is logged here as well as in GetPriceTypeIcon, and the
            // sprite is left untouched.
            if (priceType == USERDATETYPE.DT_GIVE_COIN_ID)
            {
                spr.cachedTransform.localScale = Vector3.one * 1.0f;
                spr.spriteName = spriteName;
            }
            else if (priceType == USERDATETYPE.DT_CRYSTAL_ID)
            {
                spr.cachedTransform.localScale = Vector3.one * 1.0f;
                spr.spriteName = spriteName;
            }
            else if (priceType == USERDATETYPE.DT_GOD_DIAMOND_ID)
            {
                spr.cachedTransform.localScale = Vector3.one * 1.31f;
                spr.spriteName = spriteName;
            }
            else if (priceType == USERDATETYPE.DT_GEM_DIAMOND_ID)
            {
                spr.cachedTransform.localScale = Vector3.one * 1.0f;
                spr.spriteName = spriteName;
            }
            else
            {
                Debug.LogError(UIHelper.getString(349));
            }
        }

        //设置价格按钮的类型
        public static void SetPriceButtonTypeBg(UISprite spr, USERDATETYPE priceType)
        {
            // A null sprite is ignored. An unknown currency sets the sprite name to empty after
            // GetPriceButtonTypeBg logs the error.
            if (spr == null)
            {
                return;
            }
            string spriteName = StoreItem_UI.GetPriceButtonTypeBg(priceType);
            spr.spriteName = spriteName;
        }
    }

}
