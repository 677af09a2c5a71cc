/*
 * Drives the battle shop's buy and sell buttons: it listens for selection events, shows either the
 * buy pair or the sell pair of buttons for the chosen shop item or bag slot, and turns clicks into
 * buy or sell requests for the active hero or its owner. Awake takes references from an
 * XDataBattleShopSaleButton if one is attached, hides all four buttons and subscribes to the
 * select and clear events that BattleShopSelection raises, and OnDestroy unsubscribes. The
 * selection handlers store the chosen shop item ID or bag slot index. Update re-applies that
 * selection when the shop permission flag changes, and the click handlers read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag.ConcreateBag;
using selneRo.Project.Assets.Scripts.DataManager.Item;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.Combat;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using LevelUtility = selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.Store.BattleShop;
using galvaTra.Audio;


namespace selneRo.Project.UIScript
{
	public class BattleShopSaleButton : MonoBehaviour
	{
		/// <summary>
		/// Throttle interval in seconds for Update, so the button state is recomputed at most about
		/// ten times per second.
		/// </summary>
		private const float ELAPSE_TIME = 0.1f;

		//按钮
		public GameObject objBuyButton;
		public GameObject objSellButton;

		/// <summary>
		/// Shown in place of the buy or sell button when the hero's CannotUseShop state value comes
		/// back false.
		/// </summary>
		public GameObject objNoBuyButton;
		public GameObject objNoSellButton;

		//文本
		public UILabel lbSellMoney;

		public DynamicCharactor m_actor;

        public UILabel lbSellButton;
        public UILabel lbSellButton1;
        /// <summary>
        /// Time.time of the selected bag item's purchase, set only while that purchase is within
        /// the 10-second window. Update uses it to re-run OnBagItemSelected once the window passes,
        /// and OnBagItemSelected resets it to 0.
        /// </summary>
        public float lastBuyTime=0;

        /// <summary>
        /// Set after the white-board labels are written, so Update does the child lookups once per
        /// instance.
        /// </summary>
        private bool hasChangeText = false;

		//记录最后的显示状态
		private int _curSelectShopItemID = -1;
		/// <summary>
		/// -1 means nothing selected. Shop item IDs count as selected only when &gt; 0, and slot
		/// indices when &gt;= 0.
		/// </summary>
		private int _curSelectBagSlotIndex = -1;

		//商店的出售物品数据
        private ShopItemData _curSelectBagSlotShopItemData;
        private PlayerBag mPack = null;

		//标注是否可购买
		private bool _canBuy;
		/// <summary>
		/// Last value of _canBuy that was acted on. UpdateBuyButtonState refreshes the buttons only
		/// when the two differ.
		/// </summary>
		private bool _canBuyTemp;

		//上一次显示的物品的类型
        private BattleShopDefines.ItemBelongType selectItemBelongType;

        private float fElapseTime = 0f;

		private void Awake()
		{
			// Settings on a sibling XDataBattleShopSaleButton override the inspector fields and
			// this component's enabled flag.
			XDataBattleShopSaleButton xDataSaleButton = this.GetComponent<XDataBattleShopSaleButton>();
			if (xDataSaleButton != null)
			{
				this.enabled = xDataSaleButton.enabled;

				objBuyButton = xDataSaleButton.objBuyButton;
				objSellButton = xDataSaleButton.objSellButton;
				objNoSellButton = xDataSaleButton.objNoSellButton;
				objNoBuyButton = xDataSaleButton.objNoBuyButton;
				lbSellMoney = xDataSaleButton.lbSellMoney;
				lbSellButton = xDataSaleButton.lbSellButton;
                lbSellButton1 = xDataSaleButton.lbSellButton1;
			}

			UIHelper.CheckComponent(objBuyButton);
			UIHelper.CheckComponent(objSellButton);
			UIHelper.CheckComponent(lbSellMoney);

			//添加购买和出售事件
            UIEventListener.Get(objBuyButton).onClick = OnClickBuy;
            UIEventListener.Get(objSellButton).onClick = OnClickSell;

            if (objBuyButton)
			{
				objBuyButton.SetActive(false);
			}

			if (objSellButton)
			{
				objSellButton.SetActive(false);
			}

			if (objNoSellButton)
			{ 
				objNoSellButton.SetActive(false);
			}

			if (objNoBuyButton)
			{ 
				objNoBuyButton.SetActive(false);
			}
			// Both subscriptions are removed in OnDestroy, so a destroyed button stops receiving
			// shop events.
			UIEventManager.Instance.AddEventListener(UIEventDefine.NormalEvent.BattleShop_OnSelectItem, OnItemSelected);
			UIEventManager.Instance.AddEventListener(UIEventDefine.NormalEvent.BattleShop_OnClearAllSelection, OnClearAllSelection);

            // The main hero is resolved once here. If it is not found, OnBagItemSelected returns
            // early and bag selections change nothing.
            m_actor = DynamicCharactorMgr.GetInstance().FindCharactor(LevelInfoManager.GetInstance().GetMainHeroID());

		}

		private void OnDestroy()
		{
			UIEventManager.Instance.RemoveEventListener(UIEventDefine.NormalEvent.BattleShop_OnSelectItem, OnItemSelected);
			UIEventManager.Instance.RemoveEventListener(UIEventDefine.NormalEvent.BattleShop_OnClearAllSelection, OnClearAllSelection);
		}

		/// <summary>
		/// Types other than ShopItem and BagItem update no buttons but are still stored in
		/// selectItemBelongType, which then stops Update and UpdateBuyButtonState from re-applying
		/// a selection.
		/// </summary>
		private void OnItemSelected(object param)
		{
			//标注物品选中状态
			BattleShopDefines.SelectItemParam selectParam = param as BattleShopDefines.SelectItemParam;
			if (selectParam == null)
			{
				return;
			}
			
			if (selectParam.belongType == BattleShopDefines.ItemBelongType.ShopItem)
			{
				OnShopItemSelected(selectParam.ItemTemplateID);
			}
			else if (selectParam.belongType == BattleShopDefines.ItemBelongType.BagItem)
			{
				OnBagItemSelected(selectParam.BagSlotIndex);
			}
			
			selectItemBelongType = selectParam.belongType;
		}

        /// <summary>
        /// Sums ItemCount over the active hero's BBT_PetArea slots holding Equipt-class items with
        /// SubClass 5, and returns true at a total of 3 or more. For example, slots with counts 1
        /// and 2 give 3, so the result is true.
        /// </summary>
        private bool getBattleEye()
        {
            int count = 0;
            // Caches the bag in mPack, which OnClickBuy also reads.
            mPack = BattlePlayerBagManager.GetInstance().GetPlayerBag(BvEventProcess.Instance.CurActiveHero.InstanceID, BattleBagType.BBT_PetArea);
            for (int i = 0; i < mPack.Count(); i++)
            {
              
                PlayerBagSlot s = mPack.getSlot(i);
                if (s == null)
                {
                    continue;
                }
                if (s.PropItem != null && s.ItemCount > 0 && (int)s.PropItem.ClassType == (int)PropClassType.Equipt && s.PropItem.SubClass == 5)
                {
                    count += s.ItemCount;
                }
            }
            if (count >= 3)
            {
                return true;
            }
            return false;
        }

		private void Update()
		{
            //收白板提示
            if (CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.WhiteBoard && !hasChangeText)
            {
                // Relabels both "no" buttons in white-board mode. This needs each of them to have
                // a child named Label1 that carries a UILabel.
                objNoBuyButton.transform.FindChild("Label1").GetComponent<UILabel>().text = "限制购买";
                objNoSellButton.transform.FindChild("Label1").GetComponent<UILabel>().text = "限制出售";
                hasChangeText = true;
            }

            // Frame time accumulates and the rest of Update runs once 0.1 s has built up, about
            // every 6 frames at 60 fps. The counter then restarts at zero.
            fElapseTime += Time.deltaTime;
            if (fElapseTime < ELAPSE_TIME)
            { 
                return;
            }
            
            fElapseTime = 0.0f;

			//不断更新购买和出售按钮的状态
			UpdateBuyButtonState();

            // Once more than 10 s have passed since the selected bag item's BuyTime, the slot is
            // re-selected so the labels and price return to the sell display. OnBagItemSelected
            // clears lastBuyTime, so this fires once.
            if (selectItemBelongType == BattleShopDefines.ItemBelongType.BagItem && lastBuyTime > 0 && Time.time - lastBuyTime > 10 && _curSelectBagSlotIndex >= 0)
            { 

                    OnBagItemSelected(_curSelectBagSlotIndex);
            }
			
		}

		private void UpdateBuyButtonState()
		{
			// Leaves the buttons as they are when there is no active hero or GetState yields no
			// value. Otherwise the value lands in _canBuy.
			if(BvEventProcess.Instance.CurActiveHero == null || !BvEventProcess.Instance.CurActiveHero.GetState(AttribType.CannotUseShop, out _canBuy))
			{
				return;
			}

            

			// On a change, the handler for whichever kind of item was selected last runs again
			// with the stored ID or index.
			if (_canBuy != _canBuyTemp)
			{
				_canBuyTemp = _canBuy;

				if(selectItemBelongType == BattleShopDefines.ItemBelongType.ShopItem)
				{ 
					if (_curSelectShopItemID > 0)
					{
						OnShopItemSelected(_curSelectShopItemID);
					}
				}
				else if(selectItemBelongType == BattleShopDefines.ItemBelongType.BagItem)
				{
					if(_curSelectBagSlotIndex >= 0)
					{
						OnBagItemSelected(_curSelectBagSlotIndex);
					}
				}
				else
				{
					return;
				}
				
			}
	
		}

		/// <summary>
		/// Shows buy or its disabled counterpart according to the hero's CannotUseShop value and
		/// hides both sell buttons. With no active hero or a failed GetState, nothing changes,
		/// including the stored ID.
		/// </summary>
		private void OnShopItemSelected(int itemID)
		{
			bool canBuyOrEquip = false;

			if(BvEventProcess.Instance.CurActiveHero == null || !BvEventProcess.Instance.CurActiveHero.GetState(AttribType.CannotUseShop, out canBuyOrEquip))
			{
				return;
			}

			if(objBuyButton)
			{
                objBuyButton.SetActive(canBuyOrEquip);
			}
			
			if (objSellButton)
			{
				objSellButton.SetActive(false);
			}

			if(objNoSellButton)
			{
				objNoSellButton.SetActive(false);
			}

			if(objNoBuyButton)
			{
				objNoBuyButton.SetActive(!canBuyOrEquip);
			}

			_curSelectShopItemID = itemID;
		}

		/// <summary>
		/// Shows sell or its disabled counterpart according to m_actor's state, then fills the
		/// price label from the current shop list. The price is count × SellGoldPrice, or count ×
		/// BuyGoldPrice with alternate labels when the two prices differ and the item was bought
		/// within the last 10 s. For example, 3 items with sell 40, buy 100 and bought 5 s ago show
		/// 300 instead of 120.
		/// </summary>
		private void OnBagItemSelected(int bagSlotIndex)
		{

            // Cleared first, so Update's re-select check stays off unless the 10-second branch
            // below sets it again.
            lastBuyTime = 0;


            if(m_actor == null)
			{ 
				return;
			}

			bool canSellOrEquip = false;
			
			if(!m_actor.GetState(AttribType.CannotUseShop, out canSellOrEquip))
			{ 
				return;
			}

			if (objBuyButton)
			{
				objBuyButton.SetActive(false);
			}

			if (objSellButton)
			{
                objSellButton.SetActive(canSellOrEquip);
			}

			if (objNoSellButton)
			{
                objNoSellButton.SetActive(!canSellOrEquip);
			}

			if (objNoBuyButton)
			{
				objNoBuyButton.SetActive(false);
			}
		
			_curSelectBagSlotIndex = bagSlotIndex;

            //初始化文本
            if (lbSellButton)
	        {
		        // Default texts are set before the lookup and are overwritten only for a recent
		        // purchase.
		        lbSellButton.text = UIStringHelper.GetUIStringInfo(UIStringDefine.SellItemInfo);
	        }

            if (lbSellButton1)
			{
				lbSellButton1.text = UIStringHelper.GetUIStringInfo(UIStringDefine.HowMuch);
			}

			// The slot index refers to the active hero's BBT_Equip bag, and the item is matched to
			// shop data by PropItem.ID.
			PlayerBag heroBag = BattlePlayerBagManager.GetInstance().GetPlayerBag(BvEventProcess.Instance.CurActiveHero.InstanceID, BattleBagType.BBT_Equip);
			if (heroBag != null && heroBag.getSlot(bagSlotIndex) != null && heroBag.getSlot(bagSlotIndex).PropItem != null)
			{
				List<ShopItemData> l = LevelInfoManager.GetInstance().CurrentShopList;
				if (l !=null)
				{
					_curSelectBagSlotShopItemData = l.Find(curItem => curItem.ID == heroBag.getSlot(bagSlotIndex).PropItem.ID);
					// When the list has no matching entry, the stored shop data becomes null and
					// lbSellMoney keeps its previous text.
					if (_curSelectBagSlotShopItemData != null)
					{
                        lbSellMoney.text = string.Empty + (_curSelectBagSlotShopItemData.SellGoldPrice * heroBag.getSlot(bagSlotIndex).ItemCount);

						if (_curSelectBagSlotShopItemData.SellGoldPrice != _curSelectBagSlotShopItemData.BuyGoldPrice)
						{
                            if (Time.time - heroBag.getSlot(bagSlotIndex).BuyTime <= 10)
                            {
			                    if (lbSellButton)
			                    {
				                    lbSellButton.text = UIStringHelper.GetUIStringInfo(940);
			                    }

			                    if (lbSellButton1)
			                    {
				                    lbSellButton1.text = UIStringHelper.GetUIStringInfo(941);
			                    }
                                 lastBuyTime = heroBag.getSlot(bagSlotIndex).BuyTime;
                                 lbSellMoney.text = string.Empty + (_curSelectBagSlotShopItemData.BuyGoldPrice * heroBag.getSlot(bagSlotIndex).ItemCount);
                            }
						}
					}
				}

			}
		}

		private void OnClearAllSelection(object param)
		{
			// Hides only the buy and sell buttons and resets both selections to -1.
			// selectItemBelongType keeps its last value.
			objBuyButton.SetActive(false);
			objSellButton.SetActive(false);

			_curSelectShopItemID = -1;
			_curSelectBagSlotIndex = -1;

		}

        private void OnClickBuy(GameObject go)
		{
            if (BvEventProcess.Instance.CurActiveHero != null)
            {
                // Re-reads the current hero's BBT_PetArea bag for the slot 0 check below.
                mPack = BattlePlayerBagManager.GetInstance().GetPlayerBag(BvEventProcess.Instance.CurActiveHero.InstanceID, BattleBagType.BBT_PetArea);
            }
            // Refuses the buy with a red tip when slot 0 of that bag already holds the selected
            // item and getBattleEye counts 3 or more of the qualifying items.
            if (mPack != null && mPack.getSlot(0) != null && mPack.getSlot(0).PropItem != null && mPack.getSlot(0).PropItem.ID == _curSelectShopItemID && getBattleEye())
            {
                BattleViewTips.Instance.OutputTips(BattleViewTips.TipsSource.Default, UIHelper.getString(3012),Color.red); 
                return;
            }


			// The sound, the UI event and the request are issued together. The request goes to the
			// owner character when the hero's InstanceID differs from its OwnerID, and to the hero
			// itself otherwise.
			if(_curSelectShopItemID > 0 && BvEventProcess.Instance.CurActiveHero != null)
			{
                PlayBuyAudio(_curSelectShopItemID);

				UIEventManager.Instance.RaiseEvent(UIEventDefine.NormalEvent.BattleShop_RequestBuyItem, _curSelectShopItemID);

				if (BvEventProcess.Instance.CurActiveHero.InstanceID != BvEventProcess.Instance.CurActiveHero.OwnerID)
				{
					CombatStrategy.GetInstance().EventProcesser.RequestBuyBattleShopItem(DynamicCharactorMgr.GetInstance().FindCharactor(BvEventProcess.Instance.CurActiveHero.OwnerID), _curSelectShopItemID);
				}
				else
				{
					CombatStrategy.GetInstance().EventProcesser.RequestBuyBattleShopItem(BvEventProcess.Instance.CurActiveHero, _curSelectShopItemID);
				}
				// Every buy attempt that reaches this point uses up one from the auto-buy count.
				SetIsAutoBuyEquip();
			}
		}

        /// <summary>
        /// Chooses a sound by whether the shop slot for this ID reports canBuy and whether the prop
        /// is Equipt-class. If no slot display is found, no sound plays.
        /// </summary>
        private void PlayBuyAudio(int itemId)
        {
            if (itemId > 0)
            {
                BattleProp tmpProp = BattlePropManager.GetInstance().GetData(itemId);
                BattleShopSlotDisplay slotDis = BattleShopUIHelper.GetInstance().GetShopItemByItemID(itemId, true);
                if (slotDis != null)
				{
					if (slotDis.canBuy)
					{
						if (tmpProp != null && tmpProp.ClassType == PropClassType.Equipt)
						{
							//播放购买装备的声音
							AudioController.GetInstance().PlayAudio(4073);
						}
						else
						{
							//播放购买道具的声音
							AudioController.GetInstance().PlayAudio(1114);
						}
					}
					else
					{
						//播放没有钱的声音
						AudioController.GetInstance().PlayAudio(1122);
                    }
                }
            }
        }

        private void OnClickSell(GameObject go)
		{
            //检查是否需要弹出确认对话框
            if (_CheckNeedConfirm())
            {
                // The panel receives the sell callback and invokes it itself. SetIsAutoBuyEquip
                // runs only on the direct path below.
                Shop_SellConfirmPanel sellPanel = PlayerUIManager.UIManager.Instance.GetPanel<Shop_SellConfirmPanel>(UIPrefabManager.UIDefine["ShopSellPrompt"], true);
                //在弹出对话框时，先保存选中道具的数据
                sellPanel.Show(_curSelectBagSlotShopItemData, _SellCurSelectBagItem);
            }
            else
            {
                _SellCurSelectBagItem();
                SetIsAutoBuyEquip();
            }
		}

		/// <summary>
		/// 买装备红字提示
		/// </summary>
		private void SetIsAutoBuyEquip()
		{
		    if (!LevelUtility.DefaultSettingDefine.IsAutoBuyEquip) return;
            if (LevelUtility.DefaultSettingDefine.IsAutoBuyEquip)
		    {
                CombatMapMode mapMode = CombatDataRemoteManager.GetInstance().MapMode;
                // Applies to modes ordered below Training other than None, and to the two
                // white-board modes.
                if ((mapMode < CombatMapMode.Training && mapMode != CombatMapMode.None) || mapMode == CombatMapMode.WhiteBoard || mapMode == CombatMapMode.WhiteBoardMatch)
                {
                    //白板更新
                    float times = SystemSettingManager.GetInstance().GetSettingValue(SettingDefine.AutoBuyEquipTimes);
                    // The stored count is decremented. Below float.Epsilon, for example 1 → 0,
                    // auto-buy is switched off, saved as 0 and a red tip is shown. Otherwise the
                    // new count is saved, for example 3 → 2.
                    times--;
                    if (times < float.Epsilon)
                    {
                        LevelUtility.DefaultSettingDefine.IsAutoBuyEquip = false;
                        SystemSettingManager.GetInstance().SaveSetting(SettingDefine.AutoBuyEquip, 0);
                        BattleViewTips.Instance.OutputTips(BattleViewTips.TipsSource.Default, UIHelper.getString(1145), Color.red);
                    }
                    else
                    {
                        SystemSettingManager.GetInstance().SaveSetting(SettingDefine.AutoBuyEquipTimes, times);
                    }
                }
		    }
		}

        private bool _CheckNeedConfirm()
        {
            //1. 有钻石价格
            if (_curSelectBagSlotShopItemData != null && _curSelectBagSlotShopItemData.BuyDiamondPrice > 0)
            {
                //2. 在逻辑里，还没有弹出过钻石出售确认，以后都不再出提示
                return BattleShopManager.GetInstance().NeedCheckSellDiamondItem;
            }
            // No confirmation is needed when no bag item data is stored or the item has no diamond
            // buy price.
            return false;
        }

        private void _SellCurSelectBagItem()
        {
            // Sells by slot index and does nothing when no slot is selected (-1) or there is no
            // active hero. It uses the same owner redirect as buying.
            if (_curSelectBagSlotIndex >= 0 && BvEventProcess.Instance.CurActiveHero != null)
			{
				if (BvEventProcess.Instance.CurActiveHero.InstanceID != BvEventProcess.Instance.CurActiveHero.OwnerID)
				{
					CombatStrategy.GetInstance().EventProcesser.RequestSellBattleShopItem(DynamicCharactorMgr.GetInstance().FindCharactor(BvEventProcess.Instance.CurActiveHero.OwnerID), _curSelectBagSlotIndex);
				}
				else
				{
					CombatStrategy.GetInstance().EventProcesser.RequestSellBattleShopItem(BvEventProcess.Instance.CurActiveHero, _curSelectBagSlotIndex);
				}
			}
        }
	}
}
