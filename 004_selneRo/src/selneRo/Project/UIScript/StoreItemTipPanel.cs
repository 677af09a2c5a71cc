/*
 * Tooltip for a store item that shows its name, icon, currency, a quantity and the total price.
 * Awake finds the child widgets by path. Show resets them, fills in the item data, then computes
 * the total from the quantity read back from the count label. The plus and minus handlers keep the
 * quantity between minCount and maxCount. Each press starts a coroutine that repeats the step
 * after a 0.5 s hold, and release stops it through a shared flag.
 */
using System.Collections;
using UnityEngine;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager.Item;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.GameLogic.UILogic;

namespace selneRo.Project.UIScript
{
	/// <summary>
	/// 商城物品悬浮框
	/// </summary>
	public class StoreItemTipPanel : NGUIBasePanel
	{
		#region private member
		
		/// <summary>
		/// Picks how UpdateItemInfo resolves the ID, as either a shop-list entry or a store data
		/// entry.
		/// </summary>
		private enum ItemType
		{
			Battle,
			NotBattle,	// 商城的非战斗类
		}
		// UI 数据
		#region UIComponentElement
		// 物品名称
		private UILabel itemName;
		// +/-数量的button
		private GameObject addCountButton,minusCountButton;
		private UISprite itemIcon;
		// 物品价格
		private UILabel lbItemPrice,lbItemPriceType,lbItemCount;
		#endregion

		private Transform cachedTrans;

		// 商品缓存信息
		private int itemCount = 1;//记录当前值
		public int maxCount = 99;
		public int minCount = 1;
		public Color failColor = Color.red;
		public Color successColor = Color.yellow;
		// 长按相关
		private bool _bChangeCount = false;						// 是否在改变
		
		private ItemType curItemType = ItemType.NotBattle;
		private int curShowItemID = -1;
		#endregion
		
		/// <summary>
		/// 通过商品ID显示悬浮框
		/// </summary>
		/// <param name="ID"></param>
		public void Show(int ID)
		{
			base.Show();
			
			// The order matters: _InitPanel sets the count label to "1", and _GetItemCount reads
			// it back, so every Show restarts the quantity at 1.
			_InitPanel();
			UpdateItemInfo(ID);
			// Runs after UpdateItemInfo and replaces the unit price it wrote with the total for
			// the current quantity.
			_UpdatePrive(curShowItemID, _GetItemCount());
		}
		#region PrivateMethod
		
		private void UpdateItemInfo(int ID)
		{
			curShowItemID = ID;
			int itemID = -1;
			
			//-------------------------------------------------------------------
			// 商店商品
			
			if (curItemType == ItemType.Battle)
			{
				itemID = curShowItemID;
				var bsItem = TSingleton<LevelInfoManager>.GetInstance().CurrentShopList.Find((ShopItemData curItem)=>
				                                                            {
					return curItem.ID == itemID;
				});
				
				if (bsItem != null)
				{
					UpdateItemPrice(bsItem);
				}
			}
			else if (curItemType == ItemType.NotBattle)
			{
				var item = TSingleton<GameStoreDataManager>.GetInstance().GetData(curShowItemID);
				if (item != null)
				{
					itemID = item.ItemID;
					UpdateItemPriceTpye(item);
				}
			}
			
			//-------------------------------------------------------------------
			
			BattleProp battleProp = null;
			battleProp = TSingleton<BattlePropManager>.GetInstance().GetData(itemID);
			
			if (battleProp == null)
			{
				return;
			}
			
			if (itemIcon != null)
			{
				SetIcon(itemIcon, battleProp.Icon);
			}
			
			if (itemName != null)
			{
				// The quality-coloured name sits inside square brackets, between two localized
				// strings.
				string newColorStr = UIStringHelper.FormatColorSting(TSingleton<BattlePropManager>.GetInstance().GetQualityColor(battleProp.Quality), battleProp.Name);
				string showName    = string.Format("{0}[{1}]{2}", UIHelper.getString(368), newColorStr, UIHelper.getString(369));
				itemName.text = showName;
			}
		}
		
		/// <summary>
		/// 更新商品价格
		/// </summary>
		/// <param name="bsItem">所购商品数据</param>
		private void UpdateItemPrice(ShopItemData bsItem)
		{
			if (bsItem == null)
			{
				return;
			}
			if (lbItemPrice != null)
			{
				var price = 0;
				if (price <= 0)
				{
					price = bsItem.BuyGoldPrice;
				}
				
				lbItemPrice.text = price.ToString();
			}
		}
		/// <summary>
		/// 更新商品价格和钱币类型
		/// </summary>
		/// <param name="storeItem">所购商品数据</param>
		private void UpdateItemPriceTpye(selneRo.Project.Assets.Scripts.DataManager.Stroe.StoreItem storeItem)
		{
			if (storeItem == null)
			{
				return;
			}
			// Sets the currency label by price type. An unknown type logs an error and keeps the
			// label's old text.
			if (lbItemPriceType != null)
			{
				if (storeItem.ItemPriceType_1 == PriceType.PriceTypeHardMoney)
				{
					lbItemPriceType.text = UIHelper.getString(355);
				}
				else if(storeItem.ItemPriceType_1 == PriceType.PriceTypeSoftMoney)
				{
					lbItemPriceType.text = UIHelper.getString(370);
				}
				else
				{
					Debug.LogError(UIHelper.getString(349));	
				}
			}
			
			if (lbItemPrice != null)
			{
				lbItemPrice.text = storeItem.Price_1.ToString();
			}
		}
		/// <summary>
		/// 物品悬浮框信息初始化
		/// </summary>
		private void _InitPanel()
		{
			if(itemIcon != null)
			{
				SetIcon(itemIcon, null);
			}
			if(itemName != null)
			{
				itemName.text = string.Empty;
			}
			if(lbItemPrice != null)
			{
				lbItemPrice.text = string.Empty;
			}
			if(lbItemCount != null)
			{
				lbItemCount.text = "1";	// 初始化商品数量
			}
		}
		/// <summary>
		/// 悬浮框icon赋值
		/// </summary>
		/// <param name="spr"></param>
		/// <param name="sprName"></param>
		private void SetIcon(UISprite spr, string sprName)
		{
			if (string.IsNullOrEmpty(sprName))
			{
				spr.enabled = false;
				return;
			}
			
			spr.enabled = true;
			spr.spriteName = sprName;
		}
		#endregion
		
		#region UI OnClick
		protected override void Awake()
		{
			base.Awake();
			
			cachedTrans = this.transform;
			// The widgets are found by their paths under this panel's transform.
			itemName = GetComponent<UILabel>("Tip/Name");
			itemIcon = GetComponent<UISprite>("Tip/Icon");
			addCountButton = GetObj("Tip/+Button");
			minusCountButton = GetObj("Tip/-Button");
			lbItemPriceType = this.GetComponent<UILabel>("Tip/Label-ItemPrice/Label-unit");
			lbItemPrice = this.GetComponent<UILabel>("Tip/Label-ItemPrice/Label-Price");
			lbItemCount = this.GetComponent<UILabel>("Tip/Input-ItemCount/Label");
		}
		
		private void OnClickAddCount()
		{
			if(itemCount < maxCount)
			{
				itemCount++;
				_UpdateItemCount(itemCount);
				_UpdatePrive(curShowItemID, itemCount);
			}
		}

		/// <summary>
		/// After a 0.5 s hold the count rises every 0.1 s until it reaches maxCount or the button
		/// is released. Holding for about one second from 1 reaches roughly 7.
		/// </summary>
		private IEnumerator OnPressAddCount()
		{
			// The flag is set before the wait, so a release within 0.5 s makes the loop exit on
			// its first check.
			_bChangeCount = true;
			yield return new WaitForSeconds(0.5f);
			while(itemCount < maxCount)
			{
				if (_bChangeCount)
				{
					itemCount++;
					_UpdateItemCount(itemCount);
					_UpdatePrive(curShowItemID, itemCount);
					yield return new WaitForSeconds(0.1f);
				}	
				else
				{
					break;
				}
			}
		}
			
		private void OnReleaseAddCount()
		{
			_bChangeCount = false;
		}

		private void OnClickMinusCount()
		{
			if(itemCount > minCount)
			{
				itemCount--;
				_UpdateItemCount(itemCount);
				_UpdatePrive(curShowItemID, itemCount);
			}
		}
		
		private IEnumerator OnPressMinusCount()
		{
			_bChangeCount = true;
			yield return new WaitForSeconds(0.5f);
			while(itemCount > minCount)
			{
				if (_bChangeCount)
				{
					itemCount--;
					_UpdateItemCount(itemCount);
					_UpdatePrive(curShowItemID, itemCount);
					yield return new WaitForSeconds(0.1f);
				}	
				else
				{
					break;
				}
			}
		}
		
		private void OnReleaseMinusCount()
		{
			_bChangeCount = false;
		}
		private void OnClickOK()
		{
		}
		
		private void OnClickCancel()
		{
			gameObject.SetActive(false);
		}
		#endregion
		
		#region 数据计算
		// 更改数量
		private void _UpdateItemCount(int iItemCount)
		{
			if(lbItemCount != null)
			{
				// The label shows the itemCount field.
				lbItemCount.text = itemCount.ToString();
			}
		}

		/// <summary>
		/// get ItemCount
		/// </summary>
		/// <returns></returns>
		private int _GetItemCount()
		{
			// Returns 1 without touching itemCount when the label is missing. Text that does not
			// parse leaves count at 0, and itemCount becomes 0 as well.
			int count = 1;
			if(lbItemCount != null)
			{
				int.TryParse(lbItemCount.text, out count);
				itemCount = count;
			}
			return count;
		}
		
		/// <summary>
		/// 更新价格计算
		/// </summary>
		/// <param name="iItemId">Storeid</param>
		/// <param name="iCount">量</param>
		private void _UpdatePrive(int iItemId, int iCount)
		{
			// The total is always priced from the store data by the shown ID. If there is no
			// matching entry, the label is left as it was.
			var currentItem = TSingleton<GameStoreDataManager>.GetInstance().GetData(iItemId);
			if (currentItem == null)
			{
				return;
			}
			
			float price = 0f;
			
			// A positive Discount multiplies into the total. A zero or negative Discount charges
			// full price, so Price_1 50 with a count of 4 gives 200.
			if (currentItem.Discount > 0)
			{
				price = currentItem.Price_1 * currentItem.Discount * iCount;
			}
			else
			{
				price = currentItem.Price_1 * iCount;
			}
			
			if (lbItemPrice != null)
			{
				lbItemPrice.text = price.ToString();
			}
		}

		#endregion
	}
}
