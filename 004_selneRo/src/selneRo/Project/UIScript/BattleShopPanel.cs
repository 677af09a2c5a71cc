/*
 * Runs the battle shop panel: opening and closing it, the left tab menu, and keeping the selection
 * in step with the hero's bag. Show registers back-key handling, disables joystick "0" and the UI
 * particle camera, raises BattleShop_ShowPanel and sets BattleViewManager.BattleShopOpen; Hide
 * undoes each of these. Tab clicks and skill-cast events lead to ChangeItemType, which clears any
 * selection that is not a bag item, announces the new class, marks the tab, and republishes the
 * stored bag selection. After the battle starts, the panel listens to every slot of the active
 * hero's owner bag and clears the selection when the selected slot empties.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag.ConcreateBag;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Assets.Scripts.DataManager.Item;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;

namespace selneRo.Project.UIScript {
	public class BattleShopPanel : NGUIBasePanel {
		// The panel's key in UIPrefabManager.UIDefine.
		public const string ControlID = "BattleShopPanel";

		//购买格子点击的音效ID
		public int clickSlotSoundID;

		//右边滚动框的引用
		public UIScrollView scrollView;
		//标志推荐装备的引用图片
		public UIItemSelectState recommendTagSelectState;

		public GameObject objNormalGold;
		public GameObject objSuperModeGold;
		public GameObject objBuyButton;
		public GameObject objSellButton;
		public GameObject objNoBuyButton;
		public GameObject objNoSellButton;
		public GameObject objBattleEye;

		/// <summary>
		/// Holds the last bag selection seen on BattleShop_OnSelectItem, because shop selections
		/// never replace it. ChangeItemType republishes it after a tab switch.
		/// </summary>
		public BattleShopDefines.SelectItemParam mSelectParam = new BattleShopDefines.SelectItemParam();

		PlayerBag 	_heroBag;

        /// <summary>
        /// The first ChangeItemType call skips the scroll reset, and every later call performs it.
        /// </summary>
        bool isFirstResetPos = true;
		
		/// <summary>
		/// InitWhenShow runs after base.Show, and the first-show request and recommended-tag
		/// selection happen before the animation starts.
		/// </summary>
		public override void Show() {
			ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), this.gameObject.name);

			base.Show();
			InitWhenShow();
			this.animation.Play();

			// A synthetic touch-up releases any input held on joystick "0" before the joystick is
			// disabled. Hide enables it again.
			Gesture ges = new Gesture();
			ges.fingerIndex = EasyJoystickNGUI.Instance("0").joystickIndex;
			ges.isHoverReservedArea = false;
			EasyJoystickNGUI.Instance("0").On_TouchUp(ges);
			EasyJoystickNGUI.Instance("0").enabled = false;
			BattleViewManager.SetActiveUIParticleCamera(false);
			UIEventManager.Instance.RaiseEvent(UIEventDefine.NormalEvent.BattleShop_ShowPanel, null );
			BattleViewManager.BattleShopOpen = true;
		}

		public override bool Hide() {
			ThirdPtfMgr.Instance.ResetKeyCheck(GetInstanceID(), this.gameObject.name);

			if (EasyJoystickNGUI.Instance("0") != null) {
				EasyJoystickNGUI.Instance("0").enabled = true;
			}
			BattleViewManager.SetActiveUIParticleCamera(true);
			UIEventManager.Instance.RaiseEvent(UIEventDefine.NormalEvent.BattleShop_HidePanel, null );
			BattleViewManager.BattleShopOpen = false;
			return base.Hide();
		}

		/// <summary>
		/// Setup order: serialized references are checked first, then the tab and close buttons are
		/// wired, then event listeners are added, and finally the position is adjusted.
		/// </summary>
		protected override void Initialize() {
			base.Initialize();
			InitComponent();
			InitButtonEvent();
			InitListeners();
			ExtraInit();
		}

		/// <summary>
		/// Cleared by InitWhenShow, so the equipment list request and the recommended-tag selection
		/// happen on the first Show only.
		/// </summary>
		private bool _firstShowPanel = true;

		private void Update()
		{
			// Escape closes the panel only while ThirdPtfMgr supports the back key for this
			// instance, which is registered in Show and reset in Hide.
			if (Input.GetKeyUp(KeyCode.Escape) && ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()))
			{
				OnClickClose(null);
			}
		}

		void InitComponent() {
		    BattleShopSlotDisplay.ClickSlotSoundID = clickSlotSoundID;
			UIHelper.CheckComponent(recommendTagSelectState);

			if (objBattleEye)
				objBattleEye.SetActive(false);

			//匹配点球
			if (CombatDataRemoteManager.GetInstance().MapMode ==  CombatMapMode.Penalty || CombatDataRemoteManager.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.E_5V5_PENALTY){
				if (objBattleEye)
					objBattleEye.SetActive(true);
			}

            // ONE_KILL mode shows the super-mode gold display and every other mode shows the
            // normal one.
            if(CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.ONE_KILL)
            {
                if (objNormalGold)
                    objNormalGold.SetActive(false);
                if (objSuperModeGold)
                    objSuperModeGold.SetActive(true);
            }
            else
            {
			if (objNormalGold)
				objNormalGold.SetActive(true);
			if (objSuperModeGold)
				objSuperModeGold.SetActive(false);
		}
        }

		void InitButtonEvent() {
			Transform ObjectUIMenu=_cachedTransform.Find("Left/Menu");
			// Expects children named "0" to "5" under Left/Menu. OnClickItemType parses the
			// clicked child's name to choose the item class.
			for (int i = 0; i <= 5; ++i)
            {
				UIEventListener.Get(ObjectUIMenu.Find(i.ToString()).gameObject).onClick = OnClickItemType;
			}
			//关闭按钮的监听
			UIEventListener.Get(_cachedTransform.Find("Right/CloseButton").gameObject).onClick = OnClickClose;
	   }

		void InitListeners() {
			Transform ObjectHeroBack=_cachedTransform.Find("HeroBag");
			//施放完技能初始化物品商店
			cybeZo.TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().AddEventListener( UILogicEventDefine.EUILogicEvent.BATTLE_SKILL_CAST_SUCCESS, initShop );
			// The battle-start handler removes itself once the battle has started.
			LevelInfoManager.GetInstance().m_BattleStarted.AddListener(_OnBattleStartStateChanged);
			LevelInfoManager.GetInstance().WinTeam.AddListener(updateWinTeam);

			
			UIEventManager.Instance.AddEventListener( UIEventDefine.NormalEvent.BattleShop_OnSelectItem, OnItemSelected );
		}

		/// <summary>
		/// Detaches the slot listeners from every slot of the bag taken at battle start, plus the
		/// skill-cast, win-team and select listeners.
		/// </summary>
		void RemoveListeners() {
			if(_heroBag!=null){
				for ( int i = 0; i < _heroBag.MaxCount; i++ ) {
						if ( _heroBag.getSlot( i ) != null ) {
							_heroBag.getSlot( i ).RemoveSlotChangeListener( _OnBagSlotItemChanged );
						}
				}
				
			}

			cybeZo.TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().RemoveEventListener( UILogicEventDefine.EUILogicEvent.BATTLE_SKILL_CAST_SUCCESS,initShop );
			LevelInfoManager.GetInstance().WinTeam.RemoveListener(updateWinTeam);

			UIEventManager.Instance.RemoveEventListener( UIEventDefine.NormalEvent.BattleShop_OnSelectItem, OnItemSelected );
		}


		void initShop(object obj) {
			ChangeItemType (ShopItemData.ShopItemClass.BELONG_RECOMMANDITEM, recommendTagSelectState.gameObject);
		}

		void ExtraInit() {
			// Shifts the panel's local z by -20 once, at initialization.
			_cachedTransform.localPosition += Vector3.back * 20;
		}

		//打开商店初始化
		void InitWhenShow() {
			
			//业务相关的打开数据请求
			if( _firstShowPanel ) {
				//打开装备商店 重新请求一遍 新玩家激活第一次有变化
				PrepareBattleManager.GetInstance().ReqPrepareBattleEquitmentList();
				//设置选中类型
				recommendTagSelectState.IsSelected = true;
				_firstShowPanel = false;
			}
		}

		protected override void OnDestroy() {
			RemoveListeners();
			// Listeners are removed first, then the shared selection is cleared, and base cleanup
			// runs last.
			BattleShopSelection.ClearAllSelection();
			base.OnDestroy();
		}
		
		//左侧菜单的选择处理工作
		void OnClickItemType( GameObject go ) {
			int index;
			//按钮的name是string类型
			if(!int.TryParse(go.name,out index))
			{
				return;
			}
			ShopItemData.ShopItemClass itemType = 0;
			//菜单的下标
			switch(index)
			{
			case 0:
				itemType = ShopItemData.ShopItemClass.BELONG_RECOMMANDITEM;//推荐装备
			break;
			case 1:
				itemType = ShopItemData.ShopItemClass.BELONG_ATTACKITEM;//物品
			break;
			case 2:
				itemType = ShopItemData.ShopItemClass.BELONG_DEFENSEITEM;//防御
				break;
			case 3:
				itemType = ShopItemData.ShopItemClass.BELONG_MAGICITEM;//魔法
				break;
			case 4:
				itemType = ShopItemData.ShopItemClass.BELONG_WALKITEM;//功能
				break;
			case 5:
				itemType = ShopItemData.ShopItemClass.BELONG_CONSUMABLEITEM;//消耗
				break;
			default:
				return;
			}
			ChangeItemType(itemType,go);
		}


		void OnClickClose( GameObject go ) {
			Hide();
		}
		
		void OnClick() {
			OnClickClose( null );
		}

		/// <summary>
		/// Tab switch. A bag-item selection survives it, while any other selection is cleared.
		/// Drawn lines are cleared, the new class is announced, the tab is marked, and the scroll
		/// view is reset unless this is the first call.
		/// </summary>
		public void ChangeItemType(ShopItemData.ShopItemClass itemType, GameObject menuGo) {
			//当前选择的不是背包的条目：
			if ( BattleShopSelection.CurSelectItemType != BattleShopDefines.ItemBelongType.BagItem ) {
				BattleShopSelection.ClearAllSelection();
			}		
			ShopItemDrawLineCtrl.ClearLine();
			//通知目前选择的物品栏类型
			UIEventManager.Instance.RaiseEvent(UIEventDefine.NormalEvent.BattleShop_NotifyChangeItemType, itemType );
			//选择开来了
			if(menuGo!=null){
				ShopTabSelectState stss = menuGo.GetComponent<ShopTabSelectState>();
				if ( stss != null ) {
					stss.IsSelected = true;
				}
			}

		    if (!isFirstResetPos && scrollView)
		    {
		        scrollView.ResetPosition();
		    }
		    isFirstResetPos = false;

			// Republishing the stored bag selection makes listeners such as the description pane
			// show it again after the tab change.
			if( mSelectParam != null && mSelectParam.belongType == BattleShopDefines.ItemBelongType.BagItem ) {
				UIEventManager.Instance.RaiseEvent( UIEventDefine.NormalEvent.BattleShop_OnSelectItem, mSelectParam );
			}
		}
		void OnItemSelected( object param ) {
			BattleShopDefines.SelectItemParam selectParam = param as BattleShopDefines.SelectItemParam;
			if ( selectParam == null ) {
				return;
			}
			// Only bag-item selections are stored, and shop selections are ignored.
			if( selectParam.belongType == BattleShopDefines.ItemBelongType.BagItem ) {
				mSelectParam = selectParam;
			}
		}


		//开战后激活显示
		void _OnBattleStartStateChanged( bool cur, bool last ) {
			if ( cur ) { 
				//已经开战
				LevelInfoManager.GetInstance().m_BattleStarted.RemoveListener(_OnBattleStartStateChanged);
			
				if (BvEventProcess.Instance.CurActiveHero == null) {
					return;
				}
				// Takes the hero battle bag of the active hero's OwnerID and subscribes to each
				// non-null slot up to MaxCount.
				_heroBag = BattlePlayerBagManager.GetInstance().GetPlayerBag(BvEventProcess.Instance.CurActiveHero.OwnerID , BattleBagType.HeroBattleBag);
				if ( _heroBag != null ) {
					for ( int i = 0; i < _heroBag.MaxCount; i++ ) {
						if ( _heroBag.getSlot( i ) != null ) {
							_heroBag.getSlot( i ).AddSlotChangeListener( _OnBagSlotItemChanged );
						}
					}
				}
				
			}
		}


		//背包格内容有数据发生变化
		void _OnBagSlotItemChanged( int slotIndex  ) {
		
			// Only the slot that currently holds the bag selection matters, and changes to any
			// other slot are ignored.
			if ( BattleShopSelection.CurSelectItemType != BattleShopDefines.ItemBelongType.BagItem || BattleShopSelection.CurSelectBagSlotIndex != slotIndex ) {
				return;
			}

			if ( _heroBag == null || _heroBag.getSlot(slotIndex) == null ) {
				return;
			}

			// A slot with no item, or with a count of zero or below, ends the selection.
			if ( _heroBag.getSlot(slotIndex).PropItem == null || _heroBag.getSlot(slotIndex).ItemCount <= 0 ) {
				BattleShopSelection.ClearAllSelection();
			}	
		}
		/// <summary>
		/// Any change of the winning team closes the shop.
		/// </summary>
		private void updateWinTeam(int cur , int last)
        {
			Hide();
        }
			#region 刷新UI视图 (需要构建UI脚本)
        protected override void Awake()
        {
			// The optional XData component supplies the serialized references. They are copied
			// before base.Awake, and a missing UIItemSelectState on the recommend tag is added.
			XDataBattleShopPanel xData = GetComponent<XDataBattleShopPanel>();
			if (xData != null)
			{
				scrollView = xData.scrollView;
				clickSlotSoundID = xData.clickSlotSoundID;
				if (xData.recommendTagSelectState != null)
				{
					recommendTagSelectState = xData.recommendTagSelectState.gameObject.GetComponent<UIItemSelectState>();
					if (recommendTagSelectState == null)
					{
						recommendTagSelectState = xData.recommendTagSelectState.gameObject.AddComponent<UIItemSelectState>();
					}
				}
				objNormalGold = xData.objNormalGold;
				objSuperModeGold = xData.objSuperModeGold;
				objBuyButton = xData.objBuyButton;
				objSellButton = xData.objSellButton;
				objNoSellButton = xData.objNoSellButton;
				objNoBuyButton = xData.objNoBuyButton;
				objBattleEye = xData.objBattleEye;
			}

            base.Awake();
        }
		#endregion
	}
}
