/*
 * Fills the store screen with one cell per purchasable item of the selected belonging type and
 * reacts to purchase results. Start runs InitComponent, registers the buy-result callback and sets
 * _start, so ProcessWhenShow, also called from Show, does nothing until the item root and prefab
 * are looked up. ProcessWhenShow reloads the item list and picks the type from the store state.
 * UpdateDisplayItemList then builds cells from the prefab and sends each one its StoreItem by
 * message. When a cell's countdown ends it messages OnChildItemTimeOver back, which removes that
 * item and rebuilds the current type's list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using selneRo.GameLogic.UILogic;
using static selneRo.GameLogic.UILogic.UILogicEventDefine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Error;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.GameLogic.Store;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.GameStates.StoreState;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using cybeZo;

namespace selneRo.Project.UIScript
{
	public class StorePropPanel : NGUIBasePanel
	{
		private bool _start;

		private Transform _itemRoot;

		private GameObject _itemPrefab;

		/// <summary>
		/// Type shown last; it is reused when a cell expires and is passed along when opening the
		/// depot after a purchase.
		/// </summary>
		private StoreItem.BelongingType _curItemType = StoreItem.BelongingType.SPDT_PROP;

		private List<StoreItem> _storeItems = new List<StoreItem>();

		protected override void Awake()
		{
			base.Awake();
		}

		public override void Show()
		{
			// Registers this panel for back-key handling while visible; Hide resets it with the
			// same instance id and name.
			ThirdPtfMgr.Instance.SetCheckKeyBack(base.GetInstanceID(), base.gameObject.name);
			base.Show();
			this.ProcessWhenShow();
		}

		public override bool Hide()
		{
			ThirdPtfMgr.Instance.ResetKeyCheckOnly(base.GetInstanceID(), base.gameObject.name);
			return base.Hide();
		}

		private void Update()
		{
			// Escape acts as the return button only when back-key support is reported for this
			// panel.
			if (ThirdPtfMgr.Instance.IsSupportKeyBack(base.GetInstanceID()) && UnityEngine.Input.GetKeyUp(KeyCode.Escape))
			{
				this.OnClickReturn(null);
			}
		}

		private void Start()
		{
			this.InitComponent();
			GameStoreStrategy.AddBuyGameStoreItemResultCallback(new UnityAction<int, ErrorData, int>(this._OnNotifyBuyItemCallBack));
			this._start = true;
			this.ProcessWhenShow();
		}

		private void UpdateStoreDatas()
		{
			StoreItem[] canBuyStoreItem = TSingleton<GameStoreDataManager>.GetInstance().GetCanBuyStoreItem();
			this._storeItems.Clear();
			for (int i = 0; i < canBuyStoreItem.Length; i++)
			{
				this._storeItems.Add(canBuyStoreItem[i]);
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			// In C#, a new delegate over the same method and instance compares equal, so it
			// matches the one added in Start.
			GameStoreStrategy.RemvoeBuyGameStoreItemResultCallback(new UnityAction<int, ErrorData, int>(this._OnNotifyBuyItemCallBack));
		}

		private void InitComponent()
		{
			this._itemRoot = transform.Find("ItemList/ItemRoot");
			this._itemPrefab = (GameObject)cybeZo.FS.LoadUI("UIPrefab/Store/StorePropItem_UI", typeof(GameObject));
			Transform button = transform.Find("ComPanel/ReturnButton");
			if (button != null)
			{
				UIEventListener.Get(button.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickReturn);
			}
			// Tabs are child objects named 1 to 5, and OnClickPropType parses their names as
			// numbers.
			for (int i = 1; i <= 5; i++)
			{
				button = transform.Find("ComPanel/StoreTag/" + i);
				if (button != null)
				{
					UIEventListener.Get(button.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickPropType);
				}
			}
		}

		private void ProcessWhenShow()
		{
			if (!this._start)
			{
				return;
			}
			this.UpdateStoreDatas();
			// Any store state other than the four listed leaves the existing cells as they were.
			StoreStateType index = (StoreStateType)TSingleton<StoreStateManager>.GetInstance().CurrentState.Index;
			if (index == StoreStateType.STORE_PROP)
			{
				this.UpdateDisplayItemList(StoreItem.BelongingType.SPDT_PROP);
			}
			else if (index == StoreStateType.STORE_DIAMOND)
			{
				this.UpdateDisplayItemList(StoreItem.BelongingType.SPDT_ADD_MONEY_DIAMOND);
			}
			else if (index == StoreStateType.STORE_POINT)
			{
				this.UpdateDisplayItemList(StoreItem.BelongingType.SPDT_ADD_MONEY_SCORE);
			}
			else if (index == StoreStateType.STORE_COUPLES)
			{
				this.UpdateDisplayItemList(StoreItem.BelongingType.SPDT_PACKAGE);
			}
		}

		private void _OnNotifyBuyItemCallBack(int id, ErrorData errorData, int iCount)
		{
			// Results that arrive while the panel is inactive are ignored.
			if (!base.gameObject.activeSelf)
			{
				return;
			}
			// A null error means success: the bought item's name, coloured by quality, is shown in
			// a confirm dialog whose button opens the depot.
			if (errorData == null)
			{
				StoreItem data = TSingleton<GameStoreDataManager>.GetInstance().GetData(id);
				if (data == null)
				{
					return;
				}
				int itemID = data.ItemID;
				BattleProp data2 = TSingleton<BattlePropManager>.GetInstance().GetData(itemID);
				if (data2 == null)
				{
					return;
				}
				Color qualityColor = TSingleton<BattlePropManager>.GetInstance().GetQualityColor(data2.Quality);
				string arg = UIStringHelper.FormatColorSting(qualityColor, data2.Name);
				string desc = string.Format("{0}[{1}]{2}", UIHelper.getString(372), arg, UIHelper.getString(373));
				PlayerUIManager.UIManager.Instance.GetPanel<MessageCheckPanel>("UIPrefab/MessageCheckPanel", true).ShowMessage(desc, UIHelper.getString(374), UIHelper.getString(375), new BaseMessage.OnClickHandler(this._OnClickViewPlayerDepot), null, MessageTipType.Default);
			}
			else
			{
				PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(errorData.ErrorDesc, MessageTipType.Default);
			}
		}

		private void _OnClickViewPlayerDepot()
		{
			TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.DEPOT);
			TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(EUILogicEvent.DEPOT_REFRESH_PLAYERDEPOT_FOR_BUFF_PROP, this._curItemType);
		}

		private void UpdateDisplayItemList(StoreItem.BelongingType propType)
		{
			if (this._itemRoot == null || this._itemPrefab == null)
			{
				return;
			}
			List<StoreItem> list = new List<StoreItem>();
			for (int i = 0; i < this._storeItems.Count; i++)
			{
				if (this._storeItems[i].Beloning == propType)
				{
					list.Add(this._storeItems[i]);
				}
			}
			// The loop below also stops if the root holds fewer children than there are matching
			// items.
			UIHelper.PreparePrefab(this._itemRoot, list.Count, this._itemPrefab);
			for (int j = 0; j < list.Count; j++)
			{
				StoreItem storeItem = list[j];
				if (this._itemRoot.childCount <= j)
				{
					break;
				}
				Transform child = this._itemRoot.GetChild(j);
				child.SendMessage("UpdateItem", storeItem, SendMessageOptions.DontRequireReceiver);
			}
			// Tells the root's parent to reset its position after the cells change.
			this._itemRoot.parent.SendMessage("ResetPosition", SendMessageOptions.DontRequireReceiver);
			this._curItemType = propType;
		}

		private void OnClickReturn(GameObject go)
		{
			TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.STORE);
		}

		private void OnClickPropType(GameObject go)
		{
			int tabNumber;
			// Tab names that are not numbers are ignored.
			if (!int.TryParse(go.name, out tabNumber))
			{
				return;
			}
			if (tabNumber == 1)
			{
				TSingleton<StoreStateManager>.GetInstance().ChangeState(StoreStateType.STORE_COIN);
			}
			else
			{
				// Tab numbers other than 1 are cast straight to BelongingType, so the tab names
				// line up with that enum's values.
				this.UpdateDisplayItemList((StoreItem.BelongingType)tabNumber);
			}
		}

		private void OnChildItemTimeOver(StoreItem storeItem)
		{
			if (storeItem == null)
			{
				return;
			}
			// Removal relies on the list's equality for StoreItem, and the list is rebuilt even if
			// nothing was removed.
			this._storeItems.Remove(storeItem);
			this.UpdateDisplayItemList(this._curItemType);
		}
	}
}
