/*
 * Shows a popup recommending one battle-shop item priced in diamonds, and sends the buy request
 * when confirmed. Awake copies widget references from an XDataRcmdDiamondItemDisplay on the same
 * object, hides the panel, wires the OK and Cancel buttons and subscribes to the
 * Recommend_Diamond_Item UI logic event. Each event either fills the panel from BattlePropManager,
 * the current shop list and the price argument, or hides it. Hiding the panel and destroying the
 * component both clear LevelInfoManager's CurrentIsRecommendingDiamondItem flag.
 */
using UnityEngine;
using System;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.Combat;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;

using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using galvaTra.Charactor;
using galvaTra.Audio;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager.Item;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteController;

namespace selneRo.Project.UIScript
{
    public class RcmdDiamondItemDisplay : MonoBehaviour
    {
        // ******************** Public variable
        public GameObject objSubPanel = null;
        public UISprite sprItemIcon = null;
        public UISprite sprFrameIcon = null;
        public GameObject objOnePriceRoot = null;
        public UILabel lbPrice = null;
        public GameObject objTwoPriceRoot = null;
        public UILabel lbFirstPrice = null;
        public UISprite sprSecondPriceIcon = null;
        public UILabel lbSecondPrice = null;
        public GameObject objButtonOK = null;
        public GameObject objButtonCancel = null;
		
		// ******************** Private variable
        private int mCurShowItemID = 0;

		// Monobehaviour functions.
        void Awake()
        {
            // Optional data component; when present its references replace the inspector ones and
            // its enabled state is mirrored.
            XDataRcmdDiamondItemDisplay com = GetComponent<XDataRcmdDiamondItemDisplay>();
            if (com != null)
            {
                //gameObject
                this.enabled = com.enabled;

                // other variable.
                this.objSubPanel = com.objSubPanel;
                this.sprItemIcon = com.sprItemIcon;
                this.sprFrameIcon = com.sprFrameIcon;
                this.objOnePriceRoot = com.objOnePriceRoot;
                this.lbPrice = com.lbPrice;
                this.objTwoPriceRoot = com.objTwoPriceRoot;
                this.lbFirstPrice = com.lbFirstPrice;
                this.sprSecondPriceIcon = com.sprSecondPriceIcon;
                this.lbSecondPrice = com.lbSecondPrice;
                this.objButtonOK = com.objButtonOK;
                this.objButtonCancel = com.objButtonCancel;
            }
			// Runs after the copy, so the panel and buttons wired are the final references.
			InitComponent();
            InitEvent();
        }

		void Start () {
		}

		// ******************** Private functions
		private void InitComponent()
        {
            // Outer panel
            if (objSubPanel)
            {
                objSubPanel.SetActive(false);
            }
            // Button OK
            if (objButtonOK)
                UIEventListener.Get(objButtonOK).onClick = OnClickOK; 
            // Button Cancel
            if (objButtonCancel)
                UIEventListener.Get(objButtonCancel).onClick = OnClickCancel;
        }

        private void InitEvent()
        {
            // Subscribed in Awake and removed only in OnDestroy, so the instance keeps receiving
            // the event while disabled.
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.Recommend_Diamond_Item, OnRcmdDiamondEquipment);
        }

        private void RemoveEvent()
        {
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.Recommend_Diamond_Item, OnRcmdDiamondEquipment);
        }

        private void OnRcmdDiamondEquipment(object param)
        {
            RecommendEquipController.DiamondRcmdArg rcmdArg;
            try
            {
                // A param of another type throws here; the exception is printed and the event
                // ignored.
                rcmdArg = (RecommendEquipController.DiamondRcmdArg)param;
            }
            catch(Exception e)
            {
                print(e);
                return;
            }
            
            // An ID of 0 or less means no recommendation and hides the panel.
            if (rcmdArg.RcmdItemID > 0)
            {
                ShowSubPanel();
                ShowRcmdItemInfo(rcmdArg);
                TSingleton<AudioController>.GetInstance().PlayAudio(3810);
            }
            else
            {
                HideSubPanel();
            }
        }

        private void ShowSubPanel()
        {
            if (objSubPanel)
            {
                objSubPanel.SetActive(true);
            }
        }

        private void HideSubPanel()
        {
            if (objSubPanel)
            {
                objSubPanel.SetActive(false);
            }

            // Cleared on every hide, including Cancel, OK and an empty event; nothing in this
            // component sets it true.
            TSingleton<LevelInfoManager>.GetInstance().CurrentIsRecommendingDiamondItem = false;
        }

        private void ShowRcmdItemInfo(RecommendEquipController.DiamondRcmdArg rcmdArg)
        {
            // Stored before the lookups below; OnClickOK buys whatever ID was last stored here.
            mCurShowItemID = rcmdArg.RcmdItemID;
            BattleProp battleProp = TSingleton<BattlePropManager>.GetInstance().GetData(mCurShowItemID);
            if (battleProp == null)
            {
                Debug.LogError(UIHelper.getString(249)); //!#Get battle prop failed.
                return;
            }
            // Matched by ID in LevelInfoManager's current shop list; an item missing from it stops
            // the display update here.
            ShopItemData shopItemData = TSingleton<LevelInfoManager>.GetInstance().CurrentShopList.Find(data => { return data.ID == mCurShowItemID; });
            if (shopItemData == null)
            {
                Debug.LogError("Can not get ShopItemData");
                return;
            }
            // Set icon.
            if (sprItemIcon != null)
            {
                sprItemIcon.spriteName = battleProp.Icon;
            }
            // Frame icon
            if (shopItemData != null && sprFrameIcon != null)
            {
                // The frame sprite is hidden when the shop entry has no frame icon.
                if (string.IsNullOrEmpty(shopItemData.FrameIcon))
                {
                    sprFrameIcon.enabled = false;
                }
                else
                {
                    sprFrameIcon.enabled = true;
                    sprFrameIcon.spriteName = shopItemData.FrameIcon;
                }
            }

            // Set Price
            BattleItemPriceDisplay.DispArg dispArg = new BattleItemPriceDisplay.DispArg
            {
                objOnePriceNode = objOnePriceRoot,
                lbItemPrice = lbPrice,
                objTwoPriceNode = objTwoPriceRoot,
                lbFirstPrice = lbFirstPrice,
                sprSecondPriceIcon = sprSecondPriceIcon,
                lbSecondPrice = lbSecondPrice,
            };
            // Both the one-price and two-price widget sets are passed, with the Shine price icon
            // type.
            BattleItemPriceDisplay.ShowPrice(dispArg, rcmdArg.PriceArg, PriceIconDefine.IconType.Shine);
        }
 		// ******************** Response function

        private void OnClickOK(GameObject go)
        {
            // Needs a shown item and an active hero; otherwise OK only closes the panel.
            if (mCurShowItemID > 0 && BvEventProcess.Instance.CurActiveHero != null)
            {
                // The UI event is raised before the buy request is sent.
                UIEventManager.Instance.RaiseEvent(UIEventDefine.NormalEvent.BattleShop_RequestBuyItem, mCurShowItemID);
				
				var actCharacter = BvEventProcess.Instance.CurActiveHero;
				// When the active hero's InstanceID differs from its OwnerID, the request is made
				// for the character with that OwnerID; otherwise for the hero itself.
				if (actCharacter.InstanceID != BvEventProcess.Instance.CurActiveHero.OwnerID)
				{
					TSingleton<CombatStrategy>.GetInstance().EventProcesser.RequestBuyBattleShopItem(DynamicCharactorMgr.GetInstance().FindCharactor(BvEventProcess.Instance.CurActiveHero.OwnerID), mCurShowItemID);
				}
				else
				{
					TSingleton<CombatStrategy>.GetInstance().EventProcesser.RequestBuyBattleShopItem(BvEventProcess.Instance.CurActiveHero, mCurShowItemID);
				}
			}
            // Closes after any OK click, whether or not a request was sent.
            HideSubPanel();
        }

        private void OnClickCancel(GameObject go)
        {
            HideSubPanel();
        }
 		// Destroy.
  		void OnDestroy()
		{
		    // Unsubscribing stops the manager from calling into the destroyed component.
		    RemoveEvent();
            TSingleton<LevelInfoManager>.GetInstance().CurrentIsRecommendingDiamondItem = false;
		}
	}
	
}
