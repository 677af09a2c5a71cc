/*
 * Shows one hero skin in the store (name, half-body picture, tags and price) and reacts when that
 * skin is selected. UpdateItemInfo takes a HeroSkinsData and sets the skin id first, which also
 * resolves its StoreItem. It then loads the picture asynchronously and moves the remaining-count
 * listener to the matching store id. Next it refreshes the price and passes the StoreItem to
 * sibling components through an "UpdateItemData" message. Selection comes from the static
 * StoreSkinSelection notifier: the item whose id matches highlights itself, asks to be centred and
 * plays the skin's voice. Listeners are added in Awake and removed in OnDestroy.
 */
using UnityEngine;
using selneRo.DataManager.HeroSkins;
using selneRo.GameLogic.Store;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.GameLogic.Store;
using selneRo.Project.Assets.Scripts.UIDataManager;
using galvaTra.Audio;
using cybeZo;

namespace selneRo.Project.UIScript
{
    public class StoreSkinItem : TagedStoreItem
    {
        public UITexture                heroSkinIcon;
        public UILabel                  heroSkinName;
        /// <summary>The highlight's and the price display's logic, which their objects' placeholders bind as those objects
        /// wake (after this Awake).</summary>
        public UIItemHighLight          highLight { get { return mHighLightObj == null ? null : mHighLightObj.GetComponent<UIItemHighLight>(); } }
        public UICenterOnClick          centerOnClick;
        public StoreItemPriceInfo       priceDisplay { get { return mPriceDisplayObj == null ? null : mPriceDisplayObj.GetComponent<StoreItemPriceInfo>(); } }
        /// <summary>
        /// These are set only from XDataStoreSkinItem in Awake; without it, highLight and
        /// priceDisplay return null and callers check for that.
        /// </summary>
        private GameObject              mHighLightObj, mPriceDisplayObj;
        public int                      storeID { get; private set; }
        private StoreItem               mCurSkinStoreItem       = null;
        private HeroSkinsData           mCurSkinData            = null;
        private int                     mCurHeroSkinId          = -1;
        /// <summary>
        /// Setting the id also looks up the matching HeroSkin StoreItem, so the id and
        /// mCurSkinStoreItem change together.
        /// </summary>
        public int CurHeroSkinId { private set{
                                                mCurHeroSkinId = value;
                                                mCurSkinStoreItem = cybeZo.TSingleton<GameStoreDataManager>.GetInstance().GetStoreItemByTmplID(StoreItem.BelongingType.HeroSkin, mCurHeroSkinId);
                                              } 
                                   get { return mCurHeroSkinId; } }

        void Awake()
        {
            var xData = GetComponent<XDataStoreSkinItem>();
            if(null != xData)
            {
                this.enabled            = xData.enabled;
                heroSkinIcon            = xData.heroSkinIcon;
                heroSkinName            = xData.heroSkinName;
                objDiscountTag          = xData.objDiscountTag;
                objNewTag               = xData.objNewTag;
                objTimeTag              = xData.objTimeTag;
                mHighLightObj           = xData.highLight.gameObject;
                centerOnClick           = xData.centerOnClick;
                mPriceDisplayObj        = xData.priceDisplay.gameObject;
            }

            UIHelper.CheckComponent(heroSkinIcon);
            UIHelper.CheckComponent(heroSkinName);
            UIHelper.CheckComponent(mHighLightObj);
            UIHelper.CheckComponent(centerOnClick);

            InitEvent();
        }

        void InitEvent()
        {
            StoreSkinSelection.AddSelectionListener(OnSkinItemSelected);

			cybeZo.TSingleton<UserItemOwnStateMgr>.GetInstance().OnAddNewItem += _OnUserObtainNewItem;
        }

        void RemoveEvent()
        {
            StoreSkinSelection.RemoveSelectionListener(OnSkinItemSelected);

			cybeZo.TSingleton<UserItemOwnStateMgr>.GetInstance().OnAddNewItem -= _OnUserObtainNewItem;

            // storeID is 0 until UpdateItemInfo finds store data, so this may remove a listener
            // that was never added.
            GameStoreStrategy.RemoveStoreItemRemainCountListener(storeID, OnNotifyRemainCountChanged);
        }

        void OnDestroy()
        {
            RemoveEvent();
        }

        public override string GetItemType()
        {
        	return "StoreSkinItem";
        }
        
        public override void UpdateItemInfo(object data)
        {
            HeroSkinsData skinData = data as HeroSkinsData;
            if(null == skinData)
            {
                print("UpdateItemInfo error ");
                return;
            }
            // The id is set before the price, tag and listener steps below, because they all read
            // CurHeroSkinId.
            CurHeroSkinId = skinData.ID;
            SetCurSkinData(skinData);
            if(null != heroSkinName)
            {
                heroSkinName.text = UITools.CheckLanguageString(heroSkinName, skinData.Name);
            }
            if (heroSkinIcon)
            {
                // Clearing the texture keeps the previous skin's picture from showing while the
                // new one loads. The callback checks heroSkinIcon again because it may have been
                // destroyed by the time the load finishes.
                heroSkinIcon.mainTexture = null;
            }
            HeroPictureManager.Instance.GetHeroSkinHalfBody(CurHeroSkinId, delegate(Texture2D tex) {
                if (heroSkinIcon)
                {
                    heroSkinIcon.mainTexture = tex;
                }
            });

            StoreItem skinItemData = cybeZo.TSingleton<GameStoreDataManager>.GetInstance().GetStoreItemByTmplID(StoreItem.BelongingType.HeroSkin, CurHeroSkinId);

            ShowStoreItemTag(StoreItem.BelongingType.HeroSkin, CurHeroSkinId, skinItemData);

            // The listener moves only when the store id changes; for example, going from store
            // item 10 to 12 removes the listener on 10 and adds one on 12. The same id adds
            // nothing, so no duplicate listeners.
            if(null != skinItemData && storeID != skinItemData.ID)
            {
                GameStoreStrategy.RemoveStoreItemRemainCountListener(storeID, OnNotifyRemainCountChanged);
                storeID = skinItemData.ID;
                GameStoreStrategy.AddStoreItemRemainCountListener(storeID, OnNotifyRemainCountChanged);
            }

            UpdatePriceInfo();

            if(null != skinItemData)
            {
                // The message reaches other components on this object that define UpdateItemData;
                // none is required to exist.
                gameObject.SendMessage("UpdateItemData", skinItemData, SendMessageOptions.DontRequireReceiver);
            }

            // 排序完后的item若已经被选中，或者更新数据后数据id == mSelectSkinId，则播放语音
            if(StoreSkinSelection.CurSelectSkinID == CurHeroSkinId)
            {
                PlaySkinAudio(CurHeroSkinId);
            }
        }

        void SetCurSkinData(HeroSkinsData newSkinData)
        {
            if(null == newSkinData)
            {
                return ;
            }

            mCurSkinData = newSkinData;
        }

        /// <summary>
        /// A click on the item is passed on as an OnClick message to the centerOnClick component.
        /// </summary>
        void OnClick()
        {
            if(centerOnClick)
            {
                centerOnClick.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            }
        }

        /// <summary>
        /// cur is the newly selected skin id. Only the item showing that skin reacts; every other
        /// item does nothing here.
        /// </summary>
        void OnSkinItemSelected(int cur, int last)
        {
            var skinId = cur;
            if(skinId.Equals(CurHeroSkinId))
            {
                if(highLight)
                {
                    highLight.IsSelected = true;
                }

                gameObject.SendMessage("OnCenter", SendMessageOptions.DontRequireReceiver);

                PlaySkinAudio(skinId);
            }
        }

        /// <summary>
        /// Any playing sound is stopped first so voices don't overlap; if the skin id has no data,
        /// nothing is played or stopped.
        /// </summary>
        void PlaySkinAudio(int skinId)
        {
            var skinData = cybeZo.TSingleton<HeroSkinsDataManager>.GetInstance().GetDataByID(skinId);

            if ( null!= skinData )
            {
				cybeZo.TSingleton<AudioController>.GetInstance().StopAudioSound();
				cybeZo.TSingleton<AudioController>.GetInstance().PlayAudio(skinData.SelectVoice);
            }
        }

		/// <summary>
		/// Any newly obtained hero or hero skin, whatever its id, refreshes this item's price and
		/// tag for its own skin.
		/// </summary>
		void _OnUserObtainNewItem(StoreItem.BelongingType itemType, int itemId)
		{
			if(itemType != StoreItem.BelongingType.HeroSkin && itemType != StoreItem.BelongingType.Hero)
			{
				return ;
			}
			UpdatePriceInfo();
			StoreItem skinItemData = cybeZo.TSingleton<GameStoreDataManager>.GetInstance().GetStoreItemByTmplID(StoreItem.BelongingType.HeroSkin, CurHeroSkinId);
			ShowStoreItemTag(StoreItem.BelongingType.HeroSkin, CurHeroSkinId, skinItemData);
		}

        private void OnNotifyRemainCountChanged(int cur, int last)
        {
            //更新价格数据
            UpdatePriceInfo();
        }

        private void UpdatePriceInfo()
        {
            if(priceDisplay)
            {
                priceDisplay.ShowPriceInfo(StoreItem.BelongingType.HeroSkin, CurHeroSkinId);
            }
        }

        /// <summary>
        /// Re-runs the update with the last stored skin data; before any data has been set that is
        /// null, so it prints the error and returns.
        /// </summary>
        public void OnExpire()
        {
            UpdateItemInfo(mCurSkinData);
        }
    }
}
