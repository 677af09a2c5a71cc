/*
 * Store panel that shows one hero's skins and weapons in two carousels, with a price display for
 * the currently selected skin. Awake copies the scene references from an XDataStoreAvatarPanel
 * component, and Start wires the buttons and listeners, which OnDestroy removes again.
 * Show(heroRoleId) registers the back key and lowers the sound volume by SoundRate, then restores
 * it through a coroutine. It also fills the carousels, records CurShowHeroRoleId and refreshes the
 * price. Hide undoes each of these steps. When the front item of the skin or weapon carousel
 * changes, it is passed on to the shared selections. Skin selection changes and successful
 * purchases refresh the price, and Buy looks up the store item for the selected skin in the same
 * way the price display does.
 */
using UnityEngine;
using System.Collections;
using cybeZo;
using selneRo.GameLogic.UILogic;
using System.Collections.Generic;
using selneRo.DataManager.HeroSkins;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.GameLogic.Store;
using selneRo.Project.Assets.Scripts.DataManager.Error;
using selneRo.Project.Assets.Scripts.DataManager.Actor;
using selneRo.DataManager.WeaponData;
using PlayerUIManager;

namespace selneRo.Project.UIScript
{
    public class StoreAvatarPanel : NGUIBasePanel
    {   
        /// <summary>The carousels', their depth managers' and the price display's logic, which their objects' placeholders
        /// bind as those objects wake (after this Awake).</summary>
        public HeroAvatarView heroSkinView { get { return mHeroSkinViewObj == null ? null : mHeroSkinViewObj.GetComponent<HeroAvatarView>(); } }
        public HeroAvatarView heroWeaponView { get { return mHeroWeaponViewObj == null ? null : mHeroWeaponViewObj.GetComponent<HeroAvatarView>(); } }
        public GameObject objDefaultWeaponItem;

        public ScaleItemDepthMgr skinDepthMgr { get { return mSkinDepthMgrObj == null ? null : mSkinDepthMgrObj.GetComponent<ScaleItemDepthMgr>(); } }
        public ScaleItemDepthMgr weaponDepthMgr { get { return mWeaponDepthMgrObj == null ? null : mWeaponDepthMgrObj.GetComponent<ScaleItemDepthMgr>(); } }
        public StoreItemPriceInfo priceDisplay { get { return mPriceDisplayObj == null ? null : mPriceDisplayObj.GetComponent<StoreItemPriceInfo>(); } }
        /// <summary>
        /// These stay null when there is no XData component, so the properties return null and
        /// every use of them below is skipped.
        /// </summary>
        private GameObject mHeroSkinViewObj, mHeroWeaponViewObj, mSkinDepthMgrObj, mWeaponDepthMgrObj, mPriceDisplayObj;
        public GameObject objReturnButton;
        
        public GameObject objBuyButton_1;
        public GameObject objBuyButton_2;

        /// <summary>
        /// Set by Show and reset to 0 by Hide; it is static, so it is shared by all instances.
        /// </summary>
        public static int CurShowHeroRoleId = 0;
        /// <summary>
        /// Volume captured before Show lowers it; it is the base for the gradual restore and the
        /// value Hide restores exactly.
        /// </summary>
        float lastVolume = 0.0f;
        public float SoundRate = 0.5f;

        protected override void Awake()
        {
            XDataStoreAvatarPanel data = GetComponent<XDataStoreAvatarPanel>();
            if (null != data)
            {
                enabled = data.enabled;
               	// Each reference is read through data.X.gameObject, so a null field in the XData
               	// component throws here.
               	mHeroSkinViewObj = data.heroSkinView.gameObject;
				mHeroWeaponViewObj = data.heroWeaponView.gameObject;
				objDefaultWeaponItem = data.objDefaultWeaponItem;
				mSkinDepthMgrObj = data.skinDepthMgr.gameObject;
				mWeaponDepthMgrObj = data.weaponDepthMgr.gameObject;
				mPriceDisplayObj = data.priceDisplay.gameObject;
				objReturnButton = data.objReturnButton;
				objBuyButton_1 = data.objBuyButton_1;
				objBuyButton_2 = data.objBuyButton_2;
				SoundRate = data.SoundRate;

            }
            base.Awake();
        }

        void Start()
        {
            // The depth managers' listeners are added when they have woken.
            InitEvent();
        }


        void InitEvent()
        {
            InitPriceInfoEvent();
            InitMaxItemEvent();

            UIEventListener.Get(objReturnButton).onClick = OnClickReturn;
            UIEventListener.Get(objBuyButton_1).onClick = OnClickBuy;
            // Transform.Find returns null when this child path is missing, and reading .gameObject
            // would then throw.
            UIEventListener.Get(transform.Find("UserMoney/Diamond/AddButton").gameObject).onClick = OnClickCharge;
        }

        void RemoveEvent()
        {
            RemovePriceInfoEvent();
            RemoveMaxItemEvent();
        }


        protected override void OnDestroy()
        {
            // Removes the registrations that InitEvent made on the static selection and
            // store-callback lists.
            RemoveEvent();
            base.OnDestroy();
        }



        void Update()
        {
            // Escape acts as Return only while this instance is registered for back-key handling,
            // which Show does and Hide resets.
            if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
            {
                OnClickReturn(null);
            }
        }

        public void Show(int heroRoleId)
        {
            ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);
            TSingleton<ActorLevelDataManager>.GetInstance().LoadHerolLevel(heroRoleId,false);

            lastVolume = TSingleton<galvaTra.Audio.AudioController>.GetInstance().SoundVolume;
            // For example, a volume of 1.0 with SoundRate 0.5 drops to 0.5 while the panel opens.
            TSingleton<galvaTra.Audio.AudioController>.GetInstance().SoundVolume = SoundRate * lastVolume;
            base.Show();
            if (heroSkinView)
            {
                heroSkinView.Show(heroRoleId);
            }

            int[] heroWeaponIDs = WeaponHelper.GetWeaponsByHeroID(heroRoleId);
            // A hero with zero or one weapon gets the static default item; two or more weapons
            // show the weapon carousel instead.
            if (heroWeaponIDs == null || heroWeaponIDs.Length <= 1)
            {
                if (objDefaultWeaponItem)
                {
                    objDefaultWeaponItem.SetActive(true);
                }
                if (heroWeaponView)
                {
                    heroWeaponView.Hide();
                }
            }
            else
            {
                if (objDefaultWeaponItem)
                {
                    objDefaultWeaponItem.SetActive(false);
                }
                if (heroWeaponView)
                {
                    heroWeaponView.Show(heroRoleId);
                }
            }

            CurShowHeroRoleId = heroRoleId;
            StartCoroutine("RevertSoundVolume");

            UpdatePriceInfo();

            Singleton<EventRouter>.GetInstance().RaiseEvent<bool>("HideFrameEffect", true  );
        }

        IEnumerator RevertSoundVolume()
        {
            // After 4 s, the volume rises in ten steps 0.1 s apart. With lastVolume 1.0 and
            // SoundRate 0.5, it goes 0.55, 0.60, and so on up to 1.0 at the tenth step.
            yield return new WaitForSeconds(4.0f);
            for (int i = 1; i <= 10; ++i)
            {
                TSingleton<galvaTra.Audio.AudioController>.GetInstance().SoundVolume = lastVolume * (SoundRate + (1f-SoundRate)/10.0f * i);
                yield return new WaitForSeconds(0.1f);
            }
        }

        public override bool Hide()
        {
            ThirdPtfMgr.Instance.ResetKeyCheck(GetInstanceID(), gameObject.name);
            // Closing part-way through the ramp still ends at the full pre-Show volume, because
            // StopAllCoroutines halts the ramp after the volume is restored.
            TSingleton<galvaTra.Audio.AudioController>.GetInstance().SoundVolume = lastVolume;
            StopAllCoroutines();

            CurShowHeroRoleId = 0; 

            Singleton<EventRouter>.GetInstance().RaiseEvent<bool>("HideFrameEffect", false);

            return base.Hide();
        }

        void OnClickReturn(GameObject go)
        {
            Hide();
            TSingleton<UIJumpStateManager>.GetInstance().OnReturn();
        }
        void OnClickCharge(GameObject go)
        {
            UIManager.Instance.GetPanel<ChargePanel>(UIPrefabManager.UIDefine["ChargePanel"]).Show();
        }

        void OnClickBuy(GameObject go)
        {
            // Buys the skin currently selected in StoreSkinSelection. Nothing happens if it has no
            // skin data or no matching store item.
            HeroSkinsData data = TSingleton<HeroSkinsDataManager>.GetInstance().GetDataByID(StoreSkinSelection.CurSelectSkinID);
            if (null == data)
            {
                return;
            }
            StoreItem item = null;
            // Skin type 1 is sold as a character item keyed by hero id; any other type is sold as
            // an actor item keyed by skin id, the same mapping UpdatePriceInfo uses.
            if (data.SkinType == 1)
            {
				item = TSingleton<GameStoreDataManager>.GetInstance().GetStoreItemByTmplID(StoreItem.BelongingType.CHARACTOR, data.HeroID);                
            }
            else
            {
                item = TSingleton<GameStoreDataManager>.GetInstance().GetStoreItemByTmplID(StoreItem.BelongingType.ACTOR, data.ID);
            }

            if (null != item)
            {
                bool isOpen = true;
                // Presell-by-money and Present items first go through the presell disclaimer, with
                // the buy call as its callback; every other sell type opens the buy panel
                // directly.
                if (item.SellsType == StoreItem.SellType.PresellByMoney || item.SellsType == StoreItem.SellType.Present)
                {
                    isOpen = true;
                }
                else
                {
                    isOpen = false;
                }
                if (isOpen)
                {
                    MessageDisclaimerPanel.OnCheck(MessageDisclaimerPanel.PanelType.Presell, () => { StoreMenuPanel.CallBuyItemPanel(item.Beloning, item.ItemID, item.ID); });
                }
                else
                {
                    StoreMenuPanel.CallBuyItemPanel(item.Beloning, item.ItemID, item.ID);
                }
            }
        }


        void InitMaxItemEvent()
        {
            if (skinDepthMgr)
            {
                skinDepthMgr.AddMaxItemListener(OnSkinMaxItemChanged);
            }
            if (weaponDepthMgr)
            {
                weaponDepthMgr.AddMaxItemListener(OnWeaponMaxItemChanged);
            }
        }
        void RemoveMaxItemEvent()
        {
            if (skinDepthMgr)
            {
                skinDepthMgr.RemoveMaxItemListener(OnSkinMaxItemChanged);
            }
            if (weaponDepthMgr)
            {
                weaponDepthMgr.RemoveMaxItemListener(OnWeaponMaxItemChanged);
            }
        }
        /// <summary>
        /// Feeds the skin carousel's front item into StoreSkinSelection; null items, and items
        /// without a StoreSkinItem, are ignored.
        /// </summary>
        void OnSkinMaxItemChanged(ItemScale item)
        {
            if (null == item)
            {
                return;
            }
            StoreSkinItem skin = item.GetComponent<StoreSkinItem>();
            if (skin != null)
            {
                StoreSkinSelection.SelectItem(skin.CurHeroSkinId);
            }
        }
         /// <summary>
         /// Does the same as the skin handler for the weapon carousel, using StoreWeaponSelection.
         /// </summary>
         void OnWeaponMaxItemChanged(ItemScale item)
        {
            if (null == item)
            {
                return;
            }
            StoreWeaponItem weapon = item.GetComponent<StoreWeaponItem>();
            if (weapon != null)
            {
                StoreWeaponSelection.SelectItem(weapon.CurHeroWeaponId);
            }
        }

        void InitPriceInfoEvent()
        {
            StoreSkinSelection.AddSelectionListener(OnStoreSkinSelected);
            GameStoreStrategy.AddBuyGameStoreItemResultCallback(_OnNotifyBuyItemResult);
        }
         void RemovePriceInfoEvent()
        {
            StoreSkinSelection.RemoveSelectionListener(OnStoreSkinSelected);
            GameStoreStrategy.RemvoeBuyGameStoreItemResultCallback(_OnNotifyBuyItemResult);

        }

         void OnStoreSkinSelected(int cur, int last)
         {
             UpdatePriceInfo();
         }
         /// <summary>
         /// Refreshes only on success (null error), and only when the purchased store id equals the
         /// actor store item of the selected skin id.
         /// </summary>
         void _OnNotifyBuyItemResult(int buyId, ErrorData error, int count)
         {
             if (null == error)
             {
                 StoreItem item = TSingleton<GameStoreDataManager>.GetInstance().GetStoreItemByTmplID(StoreItem.BelongingType.ACTOR, StoreSkinSelection.CurSelectSkinID);
                 if (null != item && item.ID == buyId)
                 {
                     UpdatePriceInfo();
                 }
             }
         }

         /// <summary>
         /// Leaves the price display unchanged when the current selection has no skin data.
         /// </summary>
         void UpdatePriceInfo()
         {
             int select = StoreSkinSelection.CurSelectSkinID;
             HeroSkinsData data = TSingleton<HeroSkinsDataManager>.GetInstance().GetDataByID(select);
             if (null == data)
             {
                 return;
             }
             if (data.SkinType == 1)
             {
                 if (priceDisplay)
                 {
					 priceDisplay.ShowPriceInfo(StoreItem.BelongingType.CHARACTOR, data.HeroID);
                 }
             }
             else
             {
                 if (priceDisplay)
                 {
					 priceDisplay.ShowPriceInfo(StoreItem.BelongingType.ACTOR, select);
                 }
             }
         }
    }

}
