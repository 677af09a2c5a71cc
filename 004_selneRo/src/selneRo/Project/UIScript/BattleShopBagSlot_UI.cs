/*
 * Binds one UI cell to one slot of the main hero's battle bag and turns touches on it into shop
 * selections and sell requests. The cell does nothing until the level's battle-started signal
 * fires. It then looks up its bag slot, listens for changes to that slot, and enables its collider
 * only while the slot holds an item. A single click publishes a bag-item selection through
 * BattleShopSelection. A double click selects the item, asks the combat event processer to sell
 * it, and counts down the auto-buy setting.
 */
using UnityEngine;
using selneRo;
using selneRo.Project.Assets.Scripts.DataManager.Item;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag.ConcreateBag;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using galvaTra.Charactor;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.Combat;
using galvaTra.ActionSystem;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.DataManager.Item;
using selneRo.GameLogic.Others;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;

namespace selneRo.Project.UIScript {
	public class BattleShopBagSlot_UI : MonoBehaviour {

		//背包中对应的格子序号
		public int bagSlotIndex;

		public UIItemSelectState selectHighLight;

		public BattleShopPanel mBattleShopPanel;

		/// <summary>
		/// Static cache shared by every slot cell. The getter queries BattlePlayerBagManager only
		/// while the cache is null. OnDestroy on any cell sets it back to null, so the next access
		/// queries again.
		/// </summary>
		private static PlayerBag _hostHeroBag;
		public static PlayerBag HostHeroBag {
			get {
				if( _hostHeroBag == null ) {
					_hostHeroBag = BattlePlayerBagManager.GetInstance().GetPlayerBag(LevelInfoManager.GetInstance().GetMainHeroMasterID(), BattleBagType.HeroBattleBag);
				}
				return _hostHeroBag;
			}
		}

		private BattleShowList showList;
		private PlayerBagSlot 	_curBagSlot;
		private BoxCollider		_boxCollider;

		void Awake()
        {
			// The optional XData component carries serialized settings. When present, it overrides
			// enabled, the slot index and the highlight, and adds a UIItemSelectState to the
			// highlight object if that object lacks one.
			XDataBattleShopBagSlot_UI xData = GetComponent<XDataBattleShopBagSlot_UI>();
			if (xData != null)
            {
                enabled = xData.enabled;
				bagSlotIndex = xData.bagSlotIndex;
				if(xData.selectHighLight != null)
				{
					selectHighLight = xData.selectHighLight.gameObject.GetComponent<UIItemSelectState>();
					if(selectHighLight == null)
					{
						selectHighLight = xData.selectHighLight.gameObject.AddComponent<UIItemSelectState>();
					}
				}
            }

			UIHelper.CheckComponent(selectHighLight);

			//禁用碰撞触发器，只在战斗开始后启用
			_boxCollider = GetComponent<BoxCollider>();
			if (_boxCollider != null) {
				_boxCollider.enabled = false;
			}

			mBattleShopPanel = NGUITools.FindInParents<BattleShopPanel>(gameObject);

			// The handler removes itself as soon as the battle has started, so binding to the bag
			// slot happens at most once.
			LevelInfoManager.GetInstance().m_BattleStarted.AddListener(_OnBattleStartStateChanged);
	   }


		void OnDestroy() {
			if (_curBagSlot != null) {
				_curBagSlot.RemoveSlotChangeListener(_OnBagSlotItemChanged);
			}
			_hostHeroBag = null;
		}

		//开战后激活显示
		void _OnBattleStartStateChanged( bool cur, bool last ) {
			if ( cur ) { 
				//已经开战
				LevelInfoManager.GetInstance().m_BattleStarted.RemoveListener(_OnBattleStartStateChanged);

				// showList is read only by ShopDisplay, which returns early while it is null.
				showList = BattleShopShowListMgr.GetInstance().GetMapBattleShowList(LevelInfoManager.GetInstance().CurrentMapID);
				// With no active hero, _curBagSlot stays null, so OnClick and OnDoubleClick return
				// at once.
				if (BvEventProcess.Instance.CurActiveHero == null) {
					return;
				}
				if ( HostHeroBag != null ) {
					_curBagSlot = HostHeroBag.getSlot(bagSlotIndex);
				    if ( _curBagSlot != null ) {
						_curBagSlot.AddSlotChangeListener(_OnBagSlotItemChanged);
						// Called once by hand so the collider and ShowOrderManager match the
						// slot's current content without waiting for the first change.
						_OnBagSlotItemChanged(bagSlotIndex);
					}
				}
			}
		}

		//背包格内容有数据发生变化
		void _OnBagSlotItemChanged( int slotIndex  ) {

			if ( _curBagSlot == null ) {
				return;
			}


			// There are three cases. An item with a count above zero enables the collider and
			// reports true to ChooseUseShoes. An item with a count of 0 disables the collider and
			// reports false. No item only disables the collider.
			if(_curBagSlot.PropItem!=null && _curBagSlot.ItemCount>0) {
				if (_boxCollider != null) {
					_boxCollider.enabled = true;
				}
				ShowOrderManager.GetInstance().ChooseUseShoes(slotIndex, _curBagSlot.PropItem.ID, true);
			} else {
				if (_boxCollider != null) {
					_boxCollider.enabled = false;
				}
				if (_curBagSlot.PropItem != null) {
					ShowOrderManager.GetInstance().ChooseUseShoes(slotIndex, _curBagSlot.PropItem.ID, false);
				}
			}
		}

		//主界面点击背包的格子
		private void OnClick()
        {
			UnityEngine.Debug.Log(" **********1************************* "+Time.time);
			if ( _curBagSlot == null ) {
				UnityEngine.Debug.Log(" **********2************************* "+Time.time);
				return;
			}

			// The parameter tags the choice as BagItem and carries the item template ID, this
			// cell's slot index and its highlight, so BattleShopSelection can tell it apart from
			// shop entries.
			if ( _curBagSlot != null && _curBagSlot.PropItem != null ) {
				BattleShopDefines.SelectItemParam param = new BattleShopDefines.SelectItemParam();
				param.belongType = BattleShopDefines.ItemBelongType.BagItem;
	    		param.ItemTemplateID = _curBagSlot.PropItem.ID;
		    	param.BagSlotIndex = bagSlotIndex;
				param.selectItemHighLight = selectHighLight;
				UnityEngine.Debug.Log(" **********3************************* "+Time.time);
				BattleShopSelection.SelectItem( param );
				 

			}



	    
		}

		//主界面点击背包的格子
		private void OnDoubleClick() {
			
			if ( _curBagSlot == null ) {
				return;
			}
			if ( _curBagSlot != null && _curBagSlot .PropItem != null ) {
				BattleShopDefines.SelectItemParam param = new BattleShopDefines.SelectItemParam();
				param.belongType = BattleShopDefines.ItemBelongType.BagItem;
				param.ItemTemplateID = _curBagSlot.PropItem.ID;
				param.BagSlotIndex = bagSlotIndex;
				param.selectItemHighLight = selectHighLight;
				BattleShopSelection.SelectItem( param );
			}
		
			// By this point the double click has already made the same selection as a single
			// click; the rest sells the item in this slot.
			int index = this.bagSlotIndex;
			// index 可能为 -1 ，所以 >=0
			if (index >= 0 && BvEventProcess.Instance.CurActiveHero != null) {
				// When the active hero's InstanceID differs from its OwnerID, the sale is
				// requested for the owner character found through DynamicCharactorMgr. Otherwise
				// it is requested for the active hero itself.
				if (BvEventProcess.Instance.CurActiveHero.InstanceID != BvEventProcess.Instance.CurActiveHero.OwnerID)
				{
					//协助卖物品
					CombatStrategy.GetInstance().EventProcesser.RequestSellBattleShopItem(DynamicCharactorMgr.GetInstance().FindCharactor(BvEventProcess.Instance.CurActiveHero.OwnerID), index);
				}
				else
				{
					//自己卖物品
					CombatStrategy.GetInstance().EventProcesser.RequestSellBattleShopItem(BvEventProcess.Instance.CurActiveHero, index);
				}
				// Each sell request may use up one of the remaining auto-buy counts.
				SetIsAutoBuyEquip();
			}
		}

		/// <summary>
		/// Counts down the saved AutoBuyEquipTimes value, only while auto-buy is on and only in the
		/// five-player modes tested below. For example, a stored 3 becomes 2 and is saved. A stored
		/// 1 becomes 0, which is below float.Epsilon, so auto-buy is switched off, AutoBuyEquip is
		/// saved as 0, and a red tip with string 1145 is shown.
		/// </summary>
		private void SetIsAutoBuyEquip()
		{
            if (!DefaultSettingDefine.IsAutoBuyEquip)
                return;

            if (DefaultSettingDefine.IsAutoBuyEquip)
            {
			    //5v5推图才会减
			    if((CombatDataRemoteManager.GetInstance().MapMode >= CombatMapMode.Five_Campaign_Defense          &&        CombatDataRemoteManager.GetInstance().MapMode <= CombatMapMode.Five_Thief) || (
						CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.Five_MobaTournament || CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.Five_MobaElite))
                {
				    float times =  SystemSettingManager.GetInstance().GetSettingValue(SettingDefine.AutoBuyEquipTimes);
				    times--;
				    if(times < float.Epsilon)
				    {
                        DefaultSettingDefine.IsAutoBuyEquip = false;
                        SystemSettingManager.GetInstance().SaveSetting(SettingDefine.AutoBuyEquip,0);
					    BattleViewTips.Instance.OutputTips(BattleViewTips.TipsSource.Default,UIHelper.getString(1145),Color.red);
				    }
				    else
				    {
					    SystemSettingManager.GetInstance().SaveSetting(SettingDefine.AutoBuyEquipTimes,times);
				    }
			    }	
            }
		}

		// 显示在右侧商店中的选中项
		private void ShopDisplay( BattleShopDefines.SelectItemParam selectParam ) {

			if ( selectParam == null || showList == null ) {
				return;
			}
			
			int belongID = 0;
			// The item is looked up by its template ID with a belong ID of 0.
			BattleShowListData data = showList.GetShowListDataByID(selectParam.ItemTemplateID,belongID);

			ShopItemData.ShopItemClass belongItemType = data.belongItemType;
			if ( belongItemType == ShopItemData.ShopItemClass.BELONG_RECOMMANDITEM) {	//推荐装备 = 100
				return;
			}
			//左侧菜单的路径
			string obstrPath="Left/Menu/";
			// Maps the item's shop class to a left menu child; for example, BELONG_MAGICITEM gives
			// "Left/Menu/3". Recommended items have already returned above, and any other class
			// returns without raising an event.
			switch(belongItemType)
			{
			case ShopItemData.ShopItemClass.BELONG_ATTACKITEM://物品 = 200
				obstrPath+="1";
				break;
			case ShopItemData.ShopItemClass.BELONG_DEFENSEITEM://防御 = 300
				obstrPath+="2";
				break;
			case ShopItemData.ShopItemClass.BELONG_MAGICITEM://魔法 = 400
				obstrPath+="3";
				break;
			case ShopItemData.ShopItemClass.BELONG_WALKITEM://功能 = 500
				obstrPath+="4";
				break;
			case ShopItemData.ShopItemClass.BELONG_CONSUMABLEITEM://消耗品 = 600
				obstrPath+="5";
				break;
			default:
				return;

			}
			//example ---Left/Menu/1
			//left菜单引用
			Transform Object_UIMenu=mBattleShopPanel.transform.FindChild(obstrPath);
			if (  Object_UIMenu != null  ) {
				// The tab is switched first, then the select event is raised so listeners such as
				// the description pane show the item.
				mBattleShopPanel.ChangeItemType(data.belongItemType, Object_UIMenu.gameObject );
			}

			UIEventManager.Instance.RaiseEvent( UIEventDefine.NormalEvent.BattleShop_OnSelectItem, selectParam );
	   }
   }
}
