/*
 * Drives one hero card in the store, with CurStoreItem from the base class as its shared state.
 * Awake copies editor-set references from XDataStoreHeroItem_UI, runs the base Awake and hooks the
 * buy button. UpdateItemInfo fills name, a portrait that arrives by callback, rarity frame and
 * star level, and shows either the normal or the special-hero root. UpdateOwnState grays the
 * portrait and toggles the blue mask by ownership, then sends the price to the display under the
 * root that the same special-hero check made visible. Clicking the card plays the hero's select
 * voice and opens StoreAvatarPanel; the buy button opens the buy panel.
 */
using UnityEngine;
using selneRo.DataManager.HeroSkins;
using selneRo.GameLogic.GameHallLogic;
using selneRo.GameLogic.Others.TalentSystem;
using selneRo.GameLogic.Store;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.UIDataManager;
using evvaRa.Charactor.ConcreteCharactor.DynamicCharactor;
using galvaTra.Audio;
using cybeZo;
using PlayerUIManager;

namespace selneRo.Project.UIScript
{
	public class StoreHeroItem_UI : StoreItem_UI
    {
        public UILabel lbHeroName;  //英雄名称
        public UITexture texHeroHalfBody;   //英雄半身像
        public GameObject objBlueMask;  //己拥有界面上的蒙板
        public GameObject objBuyButton; //购买按钮
        public GameObject objOwnedMark; //已拥有标志

        public UITexture texHeroRareLevel;  //稀有度边框
        public UITexture texHeroStarLevel;  //英雄星级

        public GameObject objNormalHeroRoot;
        public StoreItemPriceDisplay priceDisplay;
        public GameObject objSpecialHeroRoot;
        public StoreItemPriceDisplay specialPriceDisplay;

        /// <summary>
        /// References are copied before base.Awake runs, and the buy button is hooked afterwards,
        /// so the copied button is the one that gets the handler.
        /// </summary>
        protected override void Awake()
        {
            // 导出UI数据至Unity Editor
            XDataStoreHeroItem_UI data = base.GetComponent<XDataStoreHeroItem_UI>();
            
            if (data != null)
            {
                // 继承原脚本的enabled状态
                this.enabled = data.enabled;
                
                lbHeroName = data.lbHeroName;
                texHeroHalfBody = data.texHeroHalfBody;
                objBlueMask = data.objBlueMask;
                objBuyButton = data.objBuyButton;
                objOwnedMark = data.objOwnedMark;
                objDiscountTag = data.objDiscountTag;
                objNewTag = data.objNewTag;
                objTimeTag = data.objTimeTag;
                moveInAnim = data.moveInAnim;
                texHeroRareLevel = data.texHeroRareLevel;
                texHeroStarLevel = data.texHeroStarLevel;
                objNormalHeroRoot = data.objNormalHeroRoot;
                // Each price display is resolved from the StoreItemPriceDisplay component on the
                // exported object.
                priceDisplay = data.priceDisplay.gameObject.GetComponent<StoreItemPriceDisplay>();
                objSpecialHeroRoot = data.objSpecialHeroRoot;
                specialPriceDisplay = data.specialPriceDisplay.gameObject.GetComponent<StoreItemPriceDisplay>();
            }
            //组件初始化
			base.Awake();

            //设置按钮响应处理器
            if (objBuyButton)
            {
                UIEventListener.Get(objBuyButton).onClick = OnClickBuy;
            }

            
        }


        
        public override string GetItemType()
        {
            return "StoreHeroItem";
        }

        /// <summary>
        /// Receives the click message for the card itself: stops any playing sound, plays the
        /// select voice of the hero's default skin when that skin's data exists, and opens
        /// StoreAvatarPanel for the hero either way.
        /// </summary>
        void OnClick()
        {
            if (null == CurStoreItem)
                return;

            int heroID = CurStoreItem.ItemID;
            int defaultSkinID = TSingleton<HeroSkinsDataManager>.GetInstance().GetHeroDefaultSkinID(heroID);
            HeroSkinsData defaultSkinData = TSingleton<HeroSkinsDataManager>.GetInstance().GetDataByID(defaultSkinID);//得到默认皮肤的选中Voice
            if (defaultSkinData != null)
            {
                //描述：播放该英雄的选择语音
                TSingleton<AudioController>.GetInstance().StopAudioSound();
                TSingleton<AudioController>.GetInstance().PlayAudio(defaultSkinData.SelectVoice);
                //end描述
            }
           
            UIManager.Instance.GetPanel<StoreAvatarPanel>(UIPrefabManager.UIDefine["StoreAvatarPanel"], true).Show(heroID);
        }

        /// <summary>
        /// Sends the entry's belonging type, item ID and store entry ID to the buy panel; clicks
        /// are ignored while no item is bound.
        /// </summary>
        private void OnClickBuy(GameObject go)
        {
            if (null != CurStoreItem)
            {
                StoreMenuPanel.CallBuyItemPanel(CurStoreItem.Beloning, CurStoreItem.ItemID, CurStoreItem.ID);
            }
        }

        public override void UpdateItemInfo(object data)
        {
            base.UpdateItemInfo(data);
            if ( null == CurStoreItem)
                return;

            int heroID = CurStoreItem.ItemID;
            DynamicCharactorData heroData = TSingleton<DynamicCharactorDataMgr>.GetInstance().GetData(heroID);
            // Without character data the method logs and returns, so name, portrait, frames and
            // roots keep the values of whatever hero the card showed before.
            if (null == heroData)
            {
                Debug.LogError("StorePanel: Can not find HeroID : " + heroID);
                return;
            }

            if (lbHeroName != null)
            {
                lbHeroName.text = UITools.CheckLanguageString(lbHeroName, heroData.Name);
            }

            // The portrait arrives through a callback, which may run after this card is reused for
            // another hero; it is applied only if the card still shows the same hero.
            HeroPictureManager.Instance.GetHeroSkinStore_HeroID(heroData.RoleID,
                delegate(Texture2D tex)
                {
                    if(texHeroHalfBody != null && null != CurStoreItem && CurStoreItem.ItemID == heroID)
                    {
                        texHeroHalfBody.mainTexture = tex;
                    }
                }
            );
            
            if (texHeroRareLevel)
            {
                texHeroRareLevel.mainTexture = TextureResMgr.Instance.GetStoreRareLevelTex(RareLevelTextureType.HERO, CurStoreItem.RareLevel);
            }
            // Star level comes from the talent system by hero ID, whereas the rarity frame uses
            // the store entry's RareLevel.
            int heroStarLevel = TSingleton<TalentSystem>.GetInstance().GetHeroStarLevel(heroID);
            if (texHeroStarLevel)
            {
                texHeroStarLevel.mainTexture = TextureResMgr.Instance.GetStoreHeroStarTex(heroStarLevel);
            }

            //区分显示专属英雄与非专属英雄
            bool bSpecialHero = TSingleton<StoreLogic>.GetInstance().storeHeroPage.storeSpecialHero.IsSpecialHero(heroID);
            // Exactly one of the two roots ends up active, chosen by the same special-hero check
            // that UpdateOwnState uses to pick which price display to fill.
            if (objNormalHeroRoot)
            {
                objNormalHeroRoot.SetActive(!bSpecialHero);
            }
            if (objSpecialHeroRoot)
            {
                objSpecialHeroRoot.SetActive(bSpecialHero);
            }

        }
        /// <summary>
        /// Ownership here is what IsPermanentItem reports for the hero: owned heroes get a
        /// full-color portrait, the others a gray one.
        /// </summary>
        protected override void UpdateOwnState()
        {
            if (null == CurStoreItem)
                return;

            int heroID = CurStoreItem.ItemID;
            bool bOwn = TSingleton<TimeLimitItemMgr>.GetInstance().IsPermanentItem(StoreItem.BelongingType.HERO, CurStoreItem.ItemID);
            if (bOwn)
            {
                if (texHeroHalfBody)
                {
                    texHeroHalfBody.Gray = false;
                }
                // The blue mask is touched only at rarity level 5; an unowned level-4 hero turns
                // gray, but its mask stays as it was.
                if (CurStoreItem.RareLevel == 5 && objBlueMask)
                {
                    objBlueMask.SetActive(false);//取消蓝色蒙板
                }
            }
            else
            {
                if (texHeroHalfBody)
                {
                    texHeroHalfBody.Gray = true;
                }
                if (CurStoreItem.RareLevel == 5 && objBlueMask)
                {
                    objBlueMask.SetActive(true);//显示蓝色蒙板
                }
            }


            bool bSpecialHero = TSingleton<StoreLogic>.GetInstance().storeHeroPage.storeSpecialHero.IsSpecialHero(heroID);
            // Only the display under the visible root is updated; the other keeps its earlier
            // price.
            if (bSpecialHero)
            {
                if (specialPriceDisplay)
                {
                    specialPriceDisplay.ShowPriceInfo(StoreItem.BelongingType.HERO, heroID);
                }
                
            }
            else if(priceDisplay)
            {
                priceDisplay.ShowPriceInfo(StoreItem.BelongingType.HERO, heroID);
            }

        }
    }
}
