/*
 * Drives one weapon entry in the hero weapon store list. UpdateItemInfo takes a weapon ID boxed as
 * int and sets CurHeroWeaponId, whose setter moves the ownership listener from the old ID to the
 * new one and finds the weapon's store entry; it then shows price, model, name, tags and time
 * limit. HeroWeaponSelection broadcasts selected IDs through UIEventManager, and only the item
 * whose ID matches highlights, centers and requests the weapon. An ownership change for the
 * current weapon refreshes price and tags and repeats the request.
 */
using UnityEngine;
using System;
using selneRo.GameLogic.Store;

using static selneRo.Project.UIScript.UIEventDefine;
using selneRo.DataManager.WeaponData;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.UIScript;
using UserData = selneRo.Project.Assets.Scripts.DataManager.UserData;
using WeaponData = selneRo.DataManager.WeaponData.WeaponData;
using selneRo.GameLogic.Helper;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// 皇家武器商店物件
    /// </summary>
    public class HeroWeaponItem : TagedStoreItem
    {
        public UITexture weaponIcon;
        public UILabel weaponName;
        public UIItemHighLight highLight;
        public UICenterOnClick centerOnClick;
        public StoreItemPriceInfo priceDisplay;
        
        /// <summary>
        /// Weapon models are loaded under the child at ScaleRoot/Weapon; mWeaponRoot is null if the
        /// prefab lacks that path.
        /// </summary>
        protected Transform mCachedTrans;
        protected Transform mWeaponRoot;

        private int mCurHeroWeaponId = -1;
        public int CurHeroWeaponId
        {
            get { return mCurHeroWeaponId; }
            private set
            {
                int last = mCurHeroWeaponId;
                mCurHeroWeaponId = value;
                // The previous ID is unsubscribed before the new one is subscribed, so an item
                // tracks only its current weapon; on the first set this removes a listener for -1.
                UserItemOwnStateMgr.GetInstance().RemoveItemOwnStateListner(StoreItem.BelongingType.WEAPON,last,this._OnOwnStateChanged);
                UserItemOwnStateMgr.GetInstance().AddItemOwnStateListner(StoreItem.BelongingType.WEAPON, mCurHeroWeaponId, this._OnOwnStateChanged);
                // Resolved by a linear scan of every store item on each ID change.
                mCurWeaponStoreItem = GetWeaponStoreItem(mCurHeroWeaponId);
            }
        }

        private StoreItem mCurWeaponStoreItem;

        void Awake()
        {
            var xData = GetComponent<XDataHeroWeaponItem>();
            if (xData != null)
            {
                enabled = xData.enabled;
                weaponIcon = xData.weaponIcon;
                weaponName = xData.weaponName;
                highLight = xData.highLight.gameObject.GetComponent<UIItemHighLight>();
                centerOnClick = xData.centerOnClick;
                priceDisplay = xData.priceDisplay.gameObject.GetComponent<StoreItemPriceInfo>();
            }

            mCachedTrans = transform;
            mWeaponRoot = mCachedTrans.Find("ScaleRoot/Weapon");

            this.InitEvent();
        }

        void InitEvent()
        {
            UIEventManager.Instance.AddEventListener(NormalEvent.SelectHero_SelectWeapon, this.OnWeaponItemSelected);
            UIEventManager.Instance.AddEventListener(NormalEvent.SelectHero_SelectWeaponImm, this.OnWeaponItemSelectedImm);
        }

        void RemoveEvent()
        {
            UIEventManager.Instance.RemoveEventListener(NormalEvent.SelectHero_SelectWeapon, this.OnWeaponItemSelected);
            UIEventManager.Instance.RemoveEventListener(NormalEvent.SelectHero_SelectWeaponImm, this.OnWeaponItemSelectedImm);
        }

        void OnDestroy()
        {
            RemoveEvent();         
            // Only the current ID needs removing, because the setter has already dropped every
            // earlier one.
            UserItemOwnStateMgr.GetInstance().RemoveItemOwnStateListner(StoreItem.BelongingType.WEAPON, mCurHeroWeaponId, this._OnOwnStateChanged);
        }
        public override string GetItemType()
        {
            return "HeroWeaponItem";
        }

        /// <summary>
        /// 刷新属性
        /// </summary>
        public override void UpdateItemInfo(object data)
        {
            int weaponId;
            try
            {
                // Data must be a boxed int; anything else is logged and leaves the item unchanged.
                weaponId = (int)data;
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
                return;
            }
            CurHeroWeaponId = weaponId;
            this.UpdatePriceInfo();
            // The ID is set even when the weapon has no data. Ownership tracking and price then
            // follow the new ID, while the model and name keep their previous content.
            WeaponData wpData = WeaponeDataManager.GetInstance().GetDataByID(weaponId);
            ShowWeaponModel(wpData);
            if (wpData != null && weaponName != null)
            {
                weaponName.color = wpData.AttributeColor;
                weaponName.text = UITools.CheckLanguageString(weaponName, wpData.Name);
            }

            if (mCurWeaponStoreItem != null)
            {
                this.ShowStoreItemTag(StoreItem.BelongingType.WEAPON, CurHeroWeaponId, mCurWeaponStoreItem);
            }

            TimeLimitItemDisplay timeDisplay = GetComponent<TimeLimitItemDisplay>();

            if (timeDisplay)
            {
                timeDisplay.ShowItemTime(StoreItem.BelongingType.WEAPON, CurHeroWeaponId);
            }
            if (mCurWeaponStoreItem != null)
            {
                gameObject.SendMessage("UpdateItemData", mCurWeaponStoreItem, SendMessageOptions.DontRequireReceiver);
            }
        }

        protected virtual void ShowWeaponModel(WeaponData weaponData)
        {
            if (weaponData == null)
            {
                return;
            }
            UIWeaponLoader.ShowWeaponModel(mWeaponRoot,weaponData, UIWeaponLoader.UseParam.Param2);
        }

        void OnClick()
        {
            if (centerOnClick)
            {
                centerOnClick.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            }

            // Store item ID 0 is passed when the weapon has no store entry.
            StoreMenuPanel.CallBuyItemPanel(StoreItem.BelongingType.WEAPON, CurHeroWeaponId,
                mCurWeaponStoreItem == null ? 0 : mCurWeaponStoreItem.ID);
        }

        static StoreItem GetWeaponStoreItem(int weaponID)
        {
            // Returns the first WEAPON entry with this ItemID in sequence-sorted order, skipping
            // null slots. If entries at index 2 and 7 both match, index 2 wins; the result is null
            // for a null array or no match.
            StoreItem[] allStoreItems = GameStoreDataManager.GetInstance().GetItemsWithSequenceSort();
            if (allStoreItems == null)
            {
                return null;
            }
            for (int i = 0; i < allStoreItems.Length; i++)
            {
                if (allStoreItems[i] == null)
                {
                    continue;
                }
                if (allStoreItems[i].Beloning == StoreItem.BelongingType.WEAPON && allStoreItems[i].ItemID == weaponID)
                {
                    return allStoreItems[i];
                }
            }
            return null;
        }

        void OnWeaponItemSelected(object param)
        {
            int id;
            try
            {
                // Every item hears each broadcast. A non-int payload throws and is logged, and
                // only the item whose ID equals the payload reacts.
                id = (int)param;
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
                return;
            }

            if (id.Equals(CurHeroWeaponId))
            {
                if (highLight)
                {
                    highLight.IsSelected = true;
                }
                gameObject.SendMessage("OnCenter", SendMessageOptions.DontRequireReceiver);

                RequestSelectWeapon(CurHeroWeaponId);
            }
        }

        /// <summary>
        /// Like OnWeaponItemSelected, plus forwarding OnClick to centerOnClick.
        /// </summary>
        void OnWeaponItemSelectedImm(object param)
        {
            int id;
            try
            {
                id = (int)param;
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
                return;
            }

            if (id.Equals(CurHeroWeaponId))
            {
                if (highLight)
                {
                    highLight.IsSelected = true;
                }
                gameObject.SendMessage("OnCenter", SendMessageOptions.DontRequireReceiver);

                if (centerOnClick)
                {
                    centerOnClick.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                }

                RequestSelectWeapon(CurHeroWeaponId);
            }
        }


        void _OnOwnStateChanged(bool cur, bool last)
        {
            // Both arguments are ignored. Any ownership change re-reads the price, re-requests the
            // weapon (which passes the ownership check once it is owned) and redraws the tags.
            this.UpdatePriceInfo();
            RequestSelectWeapon(this.CurHeroWeaponId);

            if (mCurWeaponStoreItem != null)
            {
                this.ShowStoreItemTag(StoreItem.BelongingType.WEAPON, CurHeroWeaponId, mCurWeaponStoreItem);
            }
        }

        void UpdatePriceInfo()
        {
            if (priceDisplay)
            {
                priceDisplay.ShowPriceInfo(StoreItem.BelongingType.WEAPON, this.CurHeroWeaponId);
            }
        }

        /// <summary>
        /// The request is dropped only when all four conditions hold: no special match, online, the
        /// weapon is not the default weapon of the first selected hero, and it is not owned. For
        /// example, online with a hero default weapon of 10, an unowned weapon 12 is dropped while
        /// an unowned weapon 10 still goes through.
        /// </summary>
        static void RequestSelectWeapon(int weaponId)
        {
            //成就活动需求， 强引导时不用判断
            if (SpecialMatchHelper.SpcialMatch==false && selneRo.Project.Assets.Scripts.RemoteScript.RemoteManager.GetInstance().OffLine == false && WeaponHelper.GetHeroDefaultWeaponID(UserData.GetInstance().selectedheroList[0]) != weaponId &&
                UserItemOwnStateMgr.GetInstance().GetItemOwnState(StoreItem.BelongingType.WEAPON, weaponId)==false)
            {
                return;
            }

            // Outside MultipleChallenge the choice is sent through WeaponHelper; in
            // MultipleChallenge it is only stored as CurCombatSelectWeaponID.
            if (CombatDataRemoteManager.GetInstance().comBatModel != CombatModel.MultipleChallenge)
            {
                //发请求
                WeaponHelper.RequestSetHeroWeapon(weaponId);
            }
            else
            {
                UserData.GetInstance().WeaponData.CurCombatSelectWeaponID = weaponId;
            }
        }
    }

    /// <summary>
    ///  皇家武器选择
    /// </summary>
    public class HeroWeaponSelection
    {
        public static void SelectItem(int weaponId)
        {
            // Stores the ID, then raises it boxed as int for the item handlers to unbox and
            // compare.
            curSelectWeaponID = weaponId;
            UIEventManager.Instance.RaiseEvent(NormalEvent.SelectHero_SelectWeapon, curSelectWeaponID);
        }

        public static void SelectItemImm(int weaponId)
        {
            curSelectWeaponID = weaponId;
            UIEventManager.Instance.RaiseEvent(NormalEvent.SelectHero_SelectWeaponImm, curSelectWeaponID);
        }

        /// <summary>
        /// -1 before any selection and after Clear; Clear raises no event.
        /// </summary>
        static int curSelectWeaponID = -1;
        public static int CurSelectWeaponID
        {
            get { return curSelectWeaponID; }
        }

        public static void Clear()
        {
            curSelectWeaponID = -1;
        }
    }
}
