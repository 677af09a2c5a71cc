/*
 * Drives one weapon cell in the store list. Awake copies its references from an
 * XDataStoreWeaponItem on the same object, finds the model mount under "ScaleRoot/Weapon" and
 * subscribes to three event sources, which OnDestroy removes again. UpdateItemInfo receives a
 * weapon id, looks up the matching store entry, and then draws the model through UIWeaponLoader,
 * the coloured name, the tags and the price. Clicking opens the rebuild panel for an owned weapon
 * and the buy panel otherwise. Selection changes from StoreWeaponSelection highlight and centre
 * this cell when its id is chosen.
 */
using UnityEngine;
using System;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.GameLogic.Store;
using selneRo.GameLogic.UILogic;
using cybeZo;
using selneRo.DataManager.WeaponData;

namespace selneRo.Project.UIScript
{
    public class StoreWeaponItem : TagedStoreItem
    {
        public UITexture weaponIcon;
        public UILabel weaponName;

        /// <summary>The highlight's and the price display's logic, which their objects' placeholders bind as those objects
        /// wake (after this Awake).</summary>
        public UIItemHighLight highLight { get { return mHighLightObj == null ? null : mHighLightObj.GetComponent<UIItemHighLight>(); } }
        public UICenterOnClick centerOnClick;
        public StoreItemPriceInfo priceDisplay { get { return mPriceDisplayObj == null ? null : mPriceDisplayObj.GetComponent<StoreItemPriceInfo>(); } }
        /// <summary>
        /// Both objects are kept as GameObjects so that highLight and priceDisplay look up their
        /// components on each access.
        /// </summary>
        private GameObject mHighLightObj, mPriceDisplayObj;
        public GameObject WeaponRebuildButton;

        Transform mCachedTrans;
        Transform mWeaponRoot;

        /// <summary>
        /// The store entry selling the current weapon, or null when the store has none for it; the
        /// CurHeroWeaponId setter refreshes it.
        /// </summary>
        StoreItem mCurWeaponStoreItem;

        /// <summary>
        /// -1 until UpdateItemInfo first runs.
        /// </summary>
        int mCurHeroWeaponId = -1;
        public int CurHeroWeaponId
        {
            get { return this.mCurHeroWeaponId; }
            private set
            {
                var oldWeaponId = this.mCurHeroWeaponId;
                this.mCurHeroWeaponId = value;
                // Each assignment rescans the store, so the cached entry always follows the id,
                // even when the same id is set again.
                this.mCurWeaponStoreItem = GetWeaponStoreItem(this.mCurHeroWeaponId);
            }
        }


        void Awake()
        {
            XDataStoreWeaponItem xData = GetComponent<XDataStoreWeaponItem>();
            if (xData != null)
            {
                this.enabled = xData.enabled;
                this.weaponIcon = xData.weaponIcon;
                this.weaponName = xData.weaponName;

                this.objDiscountTag = xData.objDiscountTag;
                this.objNewTag = xData.objNewTag;
                this.objTimeTag = xData.objTimeTag;

                this.mHighLightObj = xData.highLight.gameObject;
                this.centerOnClick = xData.centerOnClick;

                this.mPriceDisplayObj = xData.priceDisplay.gameObject;
                this.WeaponRebuildButton = xData.WeaponRebuildButton;
            }
            this.mCachedTrans = this.transform;
            // Find returns null when the path is absent; UIWeaponLoader.ShowWeaponModel then
            // returns at once, so no model is shown.
            this.mWeaponRoot = this.mCachedTrans.Find("ScaleRoot/Weapon");

            // Subscribing here and unsubscribing in OnDestroy keeps the listeners tied to this
            // object's lifetime, whether or not the component is enabled.
            this.InitEvent();
        }
        void InitEvent()
        {
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EUILOGICEVENT_WEAPONBLESSUPDATE, updateItemUI);
            StoreWeaponSelection.AddSelectionListener(OnWeaponItemSelected);
            TSingleton<UserItemOwnStateMgr>.GetInstance().OnAddNewItem += _OnUserObtainNewItem;
        }
        void RemoveEvent()
        {
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.EUILOGICEVENT_WEAPONBLESSUPDATE, updateItemUI);
            StoreWeaponSelection.RemoveSelectionListener(OnWeaponItemSelected);
            TSingleton<UserItemOwnStateMgr>.GetInstance().OnAddNewItem -= _OnUserObtainNewItem;
        }

        void OnDestroy()
        {
            this.RemoveEvent();
        }

        public override string GetItemType()
        {
            return "StoreWeaponItem";
        }
        /// <summary>
        /// The data must be a boxed int. Any other boxed type, such as a long, throws on unboxing,
        /// and so does null. Either way the error is logged and the cell keeps its previous id and
        /// display.
        /// </summary>
        public override void UpdateItemInfo(object data)
        {
            int hwId;
            try
            {
                hwId = (int)data;
            }
            catch(Exception ex)
            {
                Debug.LogError(ex);
                return;
            }

            this.CurHeroWeaponId = hwId;

            var weaponStatic = TSingleton<WeaponeDataManager>.GetInstance().GetDataByID(hwId);
            if (weaponStatic != null)
            {
                UIWeaponLoader.ShowWeaponModel(mWeaponRoot, weaponStatic, UIWeaponLoader.UseParam.Param1);

                if (weaponName != null)
                {
                    weaponName.color = weaponStatic.AttributeColor;
                    // Attribute level 5 or higher gets an outline and anything lower gets a drop
                    // shadow; both use the weapon's outline colour. For example, level 5 is
                    // outlined and level 4 is shadowed.
                    if (weaponStatic.AttributeLv >= 5)
                    {
                        weaponName.effectStyle = UILabel.Effect.Outline;
                        weaponName.effectColor = weaponStatic.OutLineColor;
                    }
                    else
                    {
                        weaponName.effectStyle = UILabel.Effect.Shadow;
                        weaponName.effectColor = weaponStatic.OutLineColor;
                    }
                    weaponName.text = UITools.CheckLanguageString(weaponName, weaponStatic.Name);
                }
            }

            // Tags are drawn only for weapons that have a store entry.
            if (mCurWeaponStoreItem != null)
            {
                ShowStoreItemTag(StoreItem.BelongingType.STORE_BELONING_WEAPON, this.CurHeroWeaponId, mCurWeaponStoreItem);
            }

            this.showBuyStatues();
            if (mCurWeaponStoreItem != null)
            {
                // Hands the store entry to every component on this GameObject that has an
                // UpdateItemData method. The call is skipped without an entry, and a missing
                // receiver is not an error.
                this.gameObject.SendMessage("UpdateItemData", mCurWeaponStoreItem, SendMessageOptions.DontRequireReceiver);
            }
        }

        /// <summary>
        /// Responds to the weapon-bless update event. It restyles the name only when the event's
        /// weaponModeId matches this cell's weapon, and it leaves the model and price as they are.
        /// </summary>
        void updateItemUI(object obj)
        {
            var wUpd = obj as WeaponUpLvInformation;
            if (wUpd.weaponModeId != mCurHeroWeaponId) return;

            var weaponStatic = TSingleton<WeaponeDataManager>.GetInstance().GetDataByID(wUpd.weaponModeId);
            if (weaponStatic != null && weaponName != null)
            {
                if (weaponStatic.AttributeLv >= 5)
                {
                    weaponName.effectStyle = UILabel.Effect.Outline;
                    weaponName.effectColor = weaponStatic.OutLineColor;
                }
                else
                {
                    weaponName.effectStyle = UILabel.Effect.Shadow;
                    weaponName.effectColor = weaponStatic.OutLineColor;
                }
                weaponName.color = weaponStatic.AttributeColor;
                weaponName.text = UITools.CheckLanguageString(weaponName, weaponStatic.Name);
            }
        }

        void showBuyStatues()
        {
            var wItem = TSingleton<WeaponeDataManager>.GetInstance().GetDataByID(this.CurHeroWeaponId);
            this.UpdatePriceInfo();
        }
        /// <summary>
        /// A click is first forwarded to the centring component. For a weapon that is not owned,
        /// the buy panel receives store id 0 when no store entry exists.
        /// </summary>
        void OnClick()
        {
            if (centerOnClick)
            {
                centerOnClick.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            }

            var wItem = TSingleton<WeaponeDataManager>.GetInstance().GetDataByID(this.CurHeroWeaponId);
            if (wItem.IsOwn)
            {
                var weaponRPanel = PlayerUIManager.UIManager.Instance.GetPanel<WeaponRebuildPanel>(UIPrefabManager.UIDefine["WeaponRebuildPanel"], true);
                weaponRPanel.Show(CurHeroWeaponId);
            }
            else
            {
                StoreMenuPanel.CallBuyItemPanel(StoreItem.BelongingType.STORE_BELONING_WEAPON, CurHeroWeaponId, this.mCurWeaponStoreItem == null ? 0 : this.mCurWeaponStoreItem.ID);
            }
        }

        /// <summary>
        /// Scans the items in the order returned by GetItemsWithSequenceSort, skips null slots, and
        /// returns the first weapon-type entry whose ItemID matches. It returns null when the list
        /// is null or nothing matches.
        /// </summary>
        static StoreItem GetWeaponStoreItem(int weaponID)
        {
            var itemAry = TSingleton<GameStoreDataManager>.GetInstance().GetItemsWithSequenceSort();
            if (itemAry == null) return null;

            for(int i = 0; i < itemAry.Length; ++i)
            {
                if (itemAry[i] == null) continue;

                if (itemAry[i].Beloning == StoreItem.BelongingType.STORE_BELONING_WEAPON 
                    && itemAry[i].ItemID == weaponID)
                {
                    return itemAry[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Only the cell whose id equals the newly selected id reacts: it sets its highlight and
        /// sends OnCenter to its own components. The previous id is not read, and other cells are
        /// left unchanged.
        /// </summary>
        void OnWeaponItemSelected(int cur, int last)
        {
            var curSelectWeaponId = cur;
            if (curSelectWeaponId.Equals(this.CurHeroWeaponId))
            {
                if (highLight)
                {
                    highLight.IsSelected = true;
                }

                this.gameObject.SendMessage("OnCenter", SendMessageOptions.DontRequireReceiver);
            }
        }



        /// <summary>
        /// When a weapon is obtained, the price is refreshed only if it is this cell's weapon, but
        /// the tags are redrawn for any weapon. When a role is obtained, every cell refreshes its
        /// price.
        /// </summary>
        void _OnUserObtainNewItem(StoreItem.BelongingType itemType, int itemId)
        {
            if (itemType == StoreItem.BelongingType.STORE_BELONING_WEAPON)
            {
                if (itemId == this.CurHeroWeaponId)
                {
                    this.showBuyStatues();
                }
                if (mCurWeaponStoreItem != null)
                {
                    this.ShowStoreItemTag(StoreItem.BelongingType.STORE_BELONING_WEAPON, this.CurHeroWeaponId, mCurWeaponStoreItem);
                }
            }
            else if (itemType == StoreItem.BelongingType.STORE_BELONING_ROLE)
            {
               this.showBuyStatues();
            }
        }

        void UpdatePriceInfo()
        {
            if (priceDisplay)
            {
                priceDisplay.ShowPriceInfo(StoreItem.BelongingType.STORE_BELONING_WEAPON, this.CurHeroWeaponId);
            }
        }

        /// <summary>
        /// Replays the whole UpdateItemInfo path with the current id, so the model, name, tags and
        /// price are all rebuilt.
        /// </summary>
        public void OnExpire()
        {
            UpdateItemInfo(this.CurHeroWeaponId);
        }
    }
}
