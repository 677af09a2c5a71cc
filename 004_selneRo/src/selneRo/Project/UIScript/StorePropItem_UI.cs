/*
 * Shows one store entry in a scrolling list. UpdateItem is sent by name from the owning panel and
 * fills the name, icon, description, sale tags, price and frame from the item's BattleProp data.
 * It also subscribes the cell to remaining-buy-count changes for that item. For time-limited
 * offers, a countdown coroutine updates a label each second and, on reaching zero, sends
 * OnChildItemTimeOver up the hierarchy so the parent can drop the item. The storeItem field is the
 * state shared by the click handler, the countdown and the count listener, and OnDestroy
 * unsubscribes through it.
 */
using System;
using System.Collections;
using UnityEngine;
using selneRo.GameLogic.UILogic;
using selneRo.Project;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Error;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using static selneRo.Project.Assets.Scripts.DataManager.UserData;
using selneRo.Project.Assets.Scripts.GameLogic.Store;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using cybeZo;

namespace selneRo.Project.UIScript
{
	public class StorePropItem_UI : MonoBehaviour
	{
		public UILabel propName;

		public UISprite propIcon;

		public UILabel propDesc;

		public GameObject objOriginPrice;

		public UILabel lbOriginPrice;

		public UILabel currentPrice;

		public GameObject tag_Discount;

		public GameObject tag_New;

		public GameObject tag_Time;

		public UILabel remainTime;

		public GameObject buyButton;

		public UISprite frameBg;

		public UILabel lastNum;

		/// <summary>
		/// Item currently shown; it is null until the first UpdateItem, so until then the buy click
		/// and the count listener do nothing.
		/// </summary>
		private StoreItem storeItem;

		/// <summary>
		/// Item shown before the latest UpdateItem, kept only so that its remaining-count listener
		/// can be removed.
		/// </summary>
		private StoreItem lastStoreItem;

		private void Start()
		{
			if (this.buyButton != null)
			{
				UIEventListener.Get(this.buyButton).onClick = new UIEventListener.VoidDelegate(this.OnClickBuy);
			}
		}

		private void OnDestroy()
		{
			if (this.storeItem != null)
			{
				GameStoreStrategy.RemoveStoreItemRemainCountListener(this.storeItem.ID, new UnityEngine.Events.UnityAction<int, int>(this._OnRemainBuyCountChanged));
			}
		}

		/// <summary>
		/// Reached through SendMessage from the panel, so no code calls it directly; a null item
		/// leaves the cell unchanged.
		/// </summary>
		private void UpdateItem(StoreItem _storeItem)
		{
			if (_storeItem == null)
			{
				return;
			}
			this.lastStoreItem = this.storeItem;
			this.storeItem = _storeItem;
			// Coin entries stop here after being stored, so no labels, price or listener are
			// updated for them.
			if (this.storeItem.Beloning == StoreItem.BelongingType.SPDT_COIN)
			{
				return;
			}
			// A missing prop entry is logged but not fatal; every step that needs it is skipped.
			BattleProp data = TSingleton<BattlePropManager>.GetInstance().GetData(this.storeItem.ItemID);
			if (data == null)
			{
				UnityEngine.Debug.LogError("StorePanel: Can not find itemID : " + this.storeItem.ItemID);
			}
			if (this.propName != null && data != null)
			{
				this.propName.text = data.Name;
				this.propName.color = TSingleton<BattlePropManager>.GetInstance().GetQualityColor(data.Quality);
			}
			if (this.propIcon != null && data != null)
			{
				this.propIcon.spriteName = data.Icon;
			}
			if (this.propDesc != null && data != null)
			{
				this.propDesc.text = data.Description;
			}
			if (this.tag_Discount != null)
			{
				this.tag_Discount.SetActive(false);
			}
			if (this.tag_New != null)
			{
				this.tag_New.SetActive(false);
			}
			if (this.tag_Time != null)
			{
				this.tag_Time.SetActive(false);
			}
			// All tags are hidden first so a reused cell never keeps a tag from its previous item;
			// then at most one is shown.
			if (this.storeItem.SellsType == StoreItem.SellType.DISCOUNT)
			{
				if (this.tag_Discount != null)
				{
					this.tag_Discount.SetActive(true);
				}
			}
			else if (this.storeItem.SellsType == StoreItem.SellType.NEW)
			{
				if (this.tag_New != null)
				{
					this.tag_New.SetActive(true);
				}
			}
			else if (this.storeItem.SellsType == StoreItem.SellType.TIME_LIMIT && this.tag_Time != null)
			{
				this.tag_Time.SetActive(true);
			}
			int num = 0;
			if (this.storeItem.SellsType == StoreItem.SellType.DISCOUNT)
			{
				if (this.objOriginPrice != null && this.lbOriginPrice != null)
				{
					this.objOriginPrice.SetActive(true);
					this.lbOriginPrice.text = string.Empty + _storeItem.Price_1;
				}
				// Example: Price_1 200 and Discount 0.75 give RoundToInt(150) = 150; a negative
				// result falls back to the full price.
				num = Mathf.RoundToInt(_storeItem.Price_1 * _storeItem.Discount);
				if (num < 0)
				{
					num = _storeItem.Price_1;
				}
			}
			else
			{
				if (this.objOriginPrice != null)
				{
					this.objOriginPrice.SetActive(false);
				}
				num = _storeItem.Price_1;
			}
			this.currentPrice.text = string.Empty + num;
			// Called only after storeItem is set, because the countdown reads its sell type and
			// end time.
			this._RestartShowRemainTime();
			if (this.frameBg != null && data != null)
			{
				// Quality 1 uses a smaller frame scale than qualities 2 to 5; any other quality
				// leaves the frame as it was.
				if (data.Quality == 1)
				{
					this.frameBg.spriteName = "frame_gray";
					this.frameBg.transform.localScale = new Vector3(77f, 77f, 1f);
				}
				else if (data.Quality == 2)
				{
					this.frameBg.spriteName = "frame_prop_green";
					this.frameBg.transform.localScale = new Vector3(95f, 95f, 1f);
				}
				else if (data.Quality == 3)
				{
					this.frameBg.spriteName = "frame_prop_blue";
					this.frameBg.transform.localScale = new Vector3(95f, 95f, 1f);
				}
				else if (data.Quality == 4)
				{
					this.frameBg.spriteName = "frame_prop_pink";
					this.frameBg.transform.localScale = new Vector3(95f, 95f, 1f);
				}
				else if (data.Quality == 5)
				{
					this.frameBg.spriteName = "frame_prop_orange";
					this.frameBg.transform.localScale = new Vector3(95f, 95f, 1f);
				}
			}
			// Unsubscribing the previous item first keeps a reused cell reacting only to the item
			// it now shows.
			if (this.lastStoreItem != null)
			{
				GameStoreStrategy.RemoveStoreItemRemainCountListener(this.lastStoreItem.ID, new UnityEngine.Events.UnityAction<int, int>(this._OnRemainBuyCountChanged));
			}
			// When registration returns false, the remaining-count label is cleared.
			if (!GameStoreStrategy.AddStoreItemRemainCountListener(_storeItem.ID, new UnityEngine.Events.UnityAction<int, int>(this._OnRemainBuyCountChanged)))
			{
				this.lastNum.text = string.Empty;
			}
		}

		private void OnClickBuy(GameObject go)
		{
			if (this.storeItem == null)
			{
				return;
			}
			// Only entries whose belonging type is not SPDT_PROP open the tip panel, which is
			// keyed by the store item ID.
			if (this.storeItem.Beloning != StoreItem.BelongingType.SPDT_PROP)
			{
				StoreItemTipPanel panel = PlayerUIManager.UIManager.Instance.GetPanel<StoreItemTipPanel>("UIPrefab/StoreItemTipPanel", true);
				panel.Show(this.storeItem.ID);
			}
		}

		private void OnClickMegButtonOK()
		{
		}

		/// <summary>
		/// Maps a currency type to a localized label by string id; any type other than jewel or
		/// token logs an error and yields an empty string.
		/// </summary>
		private static string GetPriceTypeString(USERDATETYPE priceType)
		{
			if (priceType == USERDATETYPE.TYPE_JEWEL)
			{
				return UIHelper.getString(355);
			}
			if (priceType == USERDATETYPE.TYPE_TOKEN)
			{
				return UIHelper.getString(370);
			}
			UnityEngine.Debug.LogError(UIHelper.getString(349));
			return string.Empty;
		}

		private void _RestartShowRemainTime()
		{
			this.remainTime.enabled = false;
			// Any running countdown is stopped first; the string form works because the coroutine
			// is also started by name, which StopCoroutine(string) requires.
			base.StopCoroutine("_UpdateRemainTime");
			if (this.storeItem == null)
			{
				return;
			}
			if (this.remainTime == null)
			{
				return;
			}
			if (this.storeItem.SellsType != StoreItem.SellType.TIME_LIMIT)
			{
				return;
			}
			// No countdown runs without a set end time or once that time has passed.
			if (this.storeItem.EndTime == default(DateTime))
			{
				return;
			}
			if (DateTime.Compare(this.storeItem.EndTime, DateTime.Now) <= 0)
			{
				return;
			}
			TimeSpan timeSpan = this.storeItem.EndTime - DateTime.Now;
			base.StartCoroutine("_UpdateRemainTime", (int)timeSpan.TotalSeconds);
		}

		private IEnumerator _UpdateRemainTime(int initSeconds)
		{
			this.remainTime.enabled = true;
			// The counter is decremented once per one-second wait rather than re-read from the
			// clock. Example: 90061 seconds shows 1 day, 1 hour, 1 minute.
			for (int currentSecond = initSeconds; currentSecond > 0; currentSecond--)
			{
				int days = currentSecond / 86400;
				int hours = currentSecond % 86400 / 3600;
				int minutes = currentSecond % 86400 % 3600 / 60;
				this.remainTime.text = string.Format("{0}{1}{2}{3}{4}{5}{6}", new object[]
				{
					UIHelper.getString(371),
					days,
					UIHelper.getString(282),
					hours,
					UIHelper.getString(283),
					minutes,
					UIHelper.getString(284)
				});
				yield return new WaitForSeconds(1f);
			}
			// DontRequireReceiver keeps this silent when no ancestor handles the message.
			base.SendMessageUpwards("OnChildItemTimeOver", this.storeItem, SendMessageOptions.DontRequireReceiver);
			yield break;
		}

		private void _OnRemainBuyCountChanged(int cur, int last)
		{
			if (this.storeItem == null)
			{
				return;
			}
			BattleProp data = TSingleton<BattlePropManager>.GetInstance().GetData(this.storeItem.ItemID);
			if (data == null)
			{
				return;
			}
			// A count above zero is shown after a prefix string; zero or less clears the label.
			if (cur > 0)
			{
				if (this.lastNum != null)
				{
					this.lastNum.text = UIHelper.getString(371) + cur;
				}
			}
			else
			{
				this.lastNum.text = string.Empty;
			}
		}
	}
}
