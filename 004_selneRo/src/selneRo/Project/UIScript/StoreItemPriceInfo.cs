/*
 * Decides which purchase state a store item's price area shows, then fills in its price widgets.
 * ShowPriceInfo is the entry point. It first hides the presell and tips widgets, then tests
 * whether the item is owned, off-sale, locked behind a hero, time-limited or in presell, in that
 * order. It returns at the first test that matches and falls through to ShowPrice only when none
 * does. ShowPrice picks one or two price slots from the store item's prices, resizes the
 * background and hands each slot to ShowSinglePrice, which chooses between the plain and the
 * discounted layout. Awake copies widget references from an XDataStoreItemPriceInfo component when
 * one is present and wires the tips button, so ShowPriceInfo depends on Awake having run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using selneRo.DataManager.UIString;
using selneRo.GameLogic.GameHallLogic;
using selneRo.GameLogic.Store;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Error;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using static selneRo.Project.Assets.Scripts.DataManager.UserData;
using selneRo.Project.Assets.Scripts.GameLogic.Store;
using selneRo.Project.Assets.Scripts.Prop;
using cybeZo;

namespace selneRo.Project.UIScript
{
	public class StoreItemPriceInfo : MonoBehaviour
	{
		public GameObject objCanBuyRoot;
		public GameObject objCanNotBuyRoot;
		public GameObject objOwnedTips;
		public UILabel lbCanNotBuyReason;
		public GameObject objOnePriceRoot;
		public GameObject objTwoPriceRoot;
		public GameObject objPackageLimitIcon;
		public UISprite uiBg;
		/// <summary>
		/// Base background size in pixels; a value of 0 or less leaves that dimension of uiBg
		/// unchanged. Two-price layouts double the height and multiply the width by WidthMult, e.g.
		/// a 100x40 cell with the default 2 becomes 200x80.
		/// </summary>
		public int BgCellHeight;
		public int BgCellWidth;
		public float WidthMult = 2f;
		public UILabel lbAnd;
		/// <summary>
		/// When false, ShowPriceInfo skips the hero-ownership check for skins and weapons entirely.
		/// </summary>
		public bool needCheckUseHero = true;
		/// <summary>
		/// When true, an item that TimeLimitItemMgr reports as time-limited hides both the can-buy
		/// and the can-not-buy roots and shows no price.
		/// </summary>
		public bool checkIsTimeLimitItem;
		/// <summary>
		/// Reassigned by ShowSinglePrice from a slot's Bg child; when a slot has no such child it
		/// keeps the sprite from the previous call, and that sprite is the one styled.
		/// </summary>
		private UISprite buyButtonBG;

		/// <summary>
		/// Store entry cached by ShowPriceInfo; when it is null the off-sale tips button and the
		/// whole presell block are skipped.
		/// </summary>
		private StoreItem store;
		private GameObject mPresellState;
		private GameObject mPresellTimeState;
		/// <summary>
		/// Button caption labels that SetBtnName writes; they are only assigned from
		/// XDataStoreItemPriceInfo and stay null without it.
		/// </summary>
		private UILabel[] mBtnNameLbs;
		private UILabel mPresellStateLb;
		private UILabel mPresellTimeLb;
		
		private void Awake()
		{
            // When an XDataStoreItemPriceInfo component is present, its references overwrite the
            // serialized fields here, including this component's enabled flag. Without it the
            // serialized values stay and the presell widgets remain null.
            XDataStoreItemPriceInfo data = GetComponent<XDataStoreItemPriceInfo>();
            if(data != null)
            {
                enabled = data.enabled;
                objCanBuyRoot = data.objCanBuyRoot;
                objCanNotBuyRoot = data.objCanNotBuyRoot;
                lbCanNotBuyReason = data.lbCanNotBuyReason;
                objOnePriceRoot = data.objOnePriceRoot;
                objTwoPriceRoot = data.objTwoPriceRoot;
                objPackageLimitIcon = data.objPackageLimitIcon;
                needCheckUseHero = data.needCheckUseHero;
                checkIsTimeLimitItem = data.checkIsTimeLimitItem;
                objOwnedTips = data.objOwnedTips;
                BgCellHeight = data.BgCellHeight;
                BgCellWidth = data.BgCellWidth;
                WidthMult = data.WidthMult;
                lbAnd = data.lbAnd;
                uiBg = data.uiBg;
                mPresellState = data.presellState;
                mPresellTimeState = data.presellTimeState;
                mBtnNameLbs = data.btnName;
                // The presell labels are looked up under a child named Label; if a root is
                // missing, its label stays null and the text writes below are skipped.
                if (mPresellState != null)
                {
                    mPresellStateLb = UITools.GetUIComponent<UILabel>(mPresellState.transform,"Label");
                }
                if (mPresellTimeState != null)
                {
                    mPresellTimeLb = UITools.GetUIComponent<UILabel>(mPresellTimeState.transform,"Label");
                }
            }
			Init();
		}
	
		void Init()
		{
			InitComponent();
		}
		
		private GameObject mTipsBtn = null;
		private void InitComponent()
		{
			Transform trans = transform;

			// The tips button is optional. When it is found, a click opens the message panel;
			// InitHideAll hides it and only the off-sale branch turns it back on.
			mTipsBtn = UITools.GetUIGameObject(trans,"Button_Tips");
			if(mTipsBtn)
			{
				UIEventListener.Get(mTipsBtn).onClick = OnClickTips;
			}
		}
		
		/// <summary>
		/// Key into UIPrefabManager.UIDefine for the panel that OnClickTips opens.
		/// </summary>
		private const string MessageOKPanelString = "MessageOKPanel";

		public void ShowPriceInfo(StoreItem.BelongingType itemType, int itemID)
		{
            // Resets the widgets that only some branches turn on, so a reused component does not
            // keep a previous item's presell or tips state.
            InitHideAll();
			// Cached for the off-sale and presell checks below; ShowPrice looks the entry up again
			// into its own local.
			store = GameStoreDataManager.GetInstance().GetStoreItemByTmplID(itemType, itemID);
            
			//已经拥有
			bool showOwn = CheckShowOwned(itemType, itemID);
			// Owned state shows the can-not-buy root with only the owned tip visible and the
			// background at single-cell size.
			if (showOwn)
			{
				if (objCanBuyRoot)
					objCanBuyRoot.SetActive(false);
				if (objCanNotBuyRoot)
					objCanNotBuyRoot.SetActive(true);

				if (objOwnedTips)
					objOwnedTips.SetActive(true);
				if (lbCanNotBuyReason)
					lbCanNotBuyReason.cachedGameObject.SetActive(false);
				if (objPackageLimitIcon)
					objPackageLimitIcon.SetActive(false);

				if (uiBg != null && BgCellHeight > 0)
					uiBg.height = BgCellHeight;
				if (uiBg != null && BgCellWidth > 0)
					uiBg.width = BgCellWidth;
				return;
			}

			//已经下架
			string offsellReason = "";
			// CheckOffSell writes the reason text into offsellReason, and that text alone decides
			// below between the package-limit icon and the reason label.
			bool IsOffSell = GamePropHelper.Instance.CheckOffSell(itemType, itemID, out offsellReason);
			if (IsOffSell)
			{
				if (objCanBuyRoot)
					objCanBuyRoot.SetActive(false);
				if (objCanNotBuyRoot)
					objCanNotBuyRoot.SetActive(true);

				if (objOwnedTips)
					objOwnedTips.SetActive(false);
				if (lbCanNotBuyReason)
					lbCanNotBuyReason.cachedGameObject.SetActive(false);
				if (objPackageLimitIcon)
					objPackageLimitIcon.SetActive(false);

				if (uiBg != null && BgCellHeight > 0)
					uiBg.height = BgCellHeight;
				if (uiBg != null && BgCellWidth > 0)
					uiBg.width = BgCellWidth;

				string strPacketLimit = UIStringDataManager.GetInstance().GetString(1005);//"由于您的背包空间不足"这条connetn如果改变了，下面就显示不要显示背包爆了的icon了
				// Only an exact text match with UI string 1005 shows the package-limit icon. A
				// null reason, or any other reason, goes to the reason label instead.
				if (offsellReason != null && offsellReason.Equals(strPacketLimit))
				{
					if (objPackageLimitIcon)
						objPackageLimitIcon.SetActive(true);
				}
				else
				{
					if (lbCanNotBuyReason)
					{
						lbCanNotBuyReason.cachedGameObject.SetActive(true);
						lbCanNotBuyReason.text = offsellReason;
					}
                    if (store != null)
                    {
                        // Only off-sale description IDs 1003 and 1004 reveal the tips button.
                        if (store.offsellDescID == 1003
                            || store.offsellDescID == 1004)
                        {
                            UITools.SetActive(mTipsBtn,true);
                        }
                    }
                }
				return;
			}
           
			//购买道具是武器，且hero没有解锁
			if (needCheckUseHero)
			{
				// CheckNeedBuyHero only answers true for skins and weapons; every other item type
				// passes this step.
				bool needBuyHero = CheckNeedBuyHero(itemType, itemID);
				if (needBuyHero)
				{
					if (objCanBuyRoot)
						objCanBuyRoot.SetActive(false);
					if (objCanNotBuyRoot)
						objCanNotBuyRoot.SetActive(true);
					if (objOwnedTips)
						objOwnedTips.SetActive(false);
					if (lbCanNotBuyReason)
						lbCanNotBuyReason.cachedGameObject.SetActive(false);
					if (objPackageLimitIcon)
						objPackageLimitIcon.SetActive(false);

					// The reason label was hidden just above and is shown again here, so it ends
					// up active and showing the NeedBuyHero text.
					if (lbCanNotBuyReason)
					{
						lbCanNotBuyReason.cachedGameObject.SetActive(true);
						lbCanNotBuyReason.text = CanNotBuyReason.NeedBuyHero;
					}
					return;
				}
			}

			if (checkIsTimeLimitItem)
			{
				// A time-limited item hides both roots but leaves the owned tip, the reason label
				// and the background as they were.
				bool isItemTimeLimit = TimeLimitItemMgr.GetInstance().IsItemTimeLimit(itemType,itemID);
				if (isItemTimeLimit)
				{
					if (objCanBuyRoot)
						objCanBuyRoot.SetActive(false);
					if (objCanNotBuyRoot)
						objCanNotBuyRoot.SetActive(false);
					return;
				}
			}
			if (store != null)
			{
				bool show = true;
				// With at least one prior buy, the labels show the bought status and the begin~end
				// dates. With none, SellPresellAndStore shows the coming-soon status and the begin
				// date, while plain SellPresell falls through to ShowPrice so it can be
				// pre-ordered. Any other sell type also falls through.
				if ((store.SellsType == StoreItem.SellType.SellPresell) 
					|| (store.SellsType == StoreItem.SellType.SellPresellAndStore))
				{
					if (GameStoreStrategy.BuyCount(store.ID) > 0)
					{
						if (mPresellStateLb)
						{
							mPresellStateLb.text = "已预购";
						}
						if (mPresellTimeLb)
						{
							// Both dates use the yyyy-MM-dd format and are joined by a tilde.
							mPresellTimeLb.text = "上架优惠：" + store.BeginTime.ToString("yyyy-MM-dd") + "~" + store.EndTime.ToString("yyyy-MM-dd");
						}
					}
					else
					{
						if (store.SellsType == StoreItem.SellType.SellPresellAndStore)
						{
							if (mPresellStateLb)
							{
								mPresellStateLb.text = "敬请期待";
							}
							if (mPresellTimeLb)
							{
								mPresellTimeLb.text = "上架日期：" + store.BeginTime.ToString("yyyy-MM-dd");
							}
						}
						else
						{
							show = false;
						}
					}
				}
				else
				{
					show = false;
				}
				// Set for every non-null store entry, so the presell widgets end up hidden
				// whenever show is false.
				UITools.SetActive(mPresellState, show);
				UITools.SetActive(mPresellTimeState, show);
				// A visible presell state replaces the whole price area: the buy roots, the owned
				// tip and the package icon are all hidden.
				if (show)
				{
					if (objCanBuyRoot)
						objCanBuyRoot.SetActive(false);
					if (objCanNotBuyRoot)
						objCanNotBuyRoot.SetActive(false);
					if (objOwnedTips)
						objOwnedTips.SetActive(false);
					if (objPackageLimitIcon)
						objPackageLimitIcon.SetActive(false);
					return;
				}
			}
			
			//正常购买
			ShowPrice(itemType, itemID);
		}

        private void InitHideAll()
        {
            UITools.SetActive(mPresellState, false);
            UITools.SetActive(mPresellTimeState, false);
            UITools.SetActive(mTipsBtn, false);
        }

        /// <summary>
        /// 检查是否显示拥有的标志
        /// 满足的条件是：1，是可堆叠的道具，后续不需要检查；2，不可堆叠道具，已经永久拥有或者已过期
        /// </summary>
        /// <param name="itemType"></param>
        /// <param name="itemID"></param>
        /// <returns></returns>
		bool CheckShowOwned(StoreItem.BelongingType itemType, int itemID)
		{
			// Stackable items never count as owned. For any other item, the result is exactly what
			// IsPermanentItem reports.
			bool IsOverlapped = GamePropHelper.Instance.IsOverlappedItem(itemType);
			if (!IsOverlapped)
			{
				bool isPermanen = TimeLimitItemMgr.GetInstance().IsPermanentItem(itemType,itemID);
				return isPermanen;
			}
			
			return false;
		}

		/// <summary>
		/// 检查是否需要购买hero
		/// 只有皮肤和武器才需要检查
		/// 
		/// 一个武器只需要解锁一个hero，就可以解锁
		/// </summary>
		/// <param name="itemType"></param>
		/// <param name="itemID"></param>
		/// <returns></returns>
		bool CheckNeedBuyHero(StoreItem.BelongingType itemType, int itemID)
		{
			// A missing skin record or a SkinType of 1 needs no hero. Otherwise the one hero named
			// by the skin must be owned.
			if (itemType == StoreItem.BelongingType.Skin)
			{
				var skinItem = selneRo.DataManager.HeroSkins.HeroSkinsDataManager.GetInstance().GetDataByID(itemID);
				if(skinItem == null) return false;
				if (skinItem.SkinType == 1) 
					return false;
				int heroId = skinItem.HeroID;

				bool haveHero = UserItemOwnStateMgr.GetInstance().GetItemOwnState(StoreItem.BelongingType.Hero, heroId); 
				return !haveHero;
			}
			else if (itemType == StoreItem.BelongingType.Weapon)
			{
				// Owning any single hero from the list unlocks the weapon. A null list means no
				// hero is needed, while an empty list returns true because the loop finds no owned
				// hero.
				List<int> lstHeros = selneRo.DataManager.WeaponData.WeaponHelper.GetWeaponCanUseHeroList(itemID);
				if (lstHeros == null)
					return false;
				for (int i = 0; i < lstHeros.Count; i++)
				{
					bool haveHero = UserItemOwnStateMgr.GetInstance().GetItemOwnState(StoreItem.BelongingType.Hero, lstHeros[i]);
					if (haveHero)
					{
						return false;
					}
				}
				return true;
			}

			return false;
		}

		private void ShowPrice(StoreItem.BelongingType itemType, int itemID)
		{
			// Looks the entry up again instead of using the field. A null entry hides both roots
			// and writes no price.
			StoreItem store = GameStoreDataManager.GetInstance().GetStoreItemByTmplID(itemType, itemID);
			if(store == null)
			{
				if (objCanBuyRoot)
					objCanBuyRoot.SetActive( false);
				if (objCanNotBuyRoot)
					objCanNotBuyRoot.SetActive( false);
				return;
			}
            else
            {
                if (objCanBuyRoot)
                    objCanBuyRoot.SetActive(true);
                if (objCanNotBuyRoot)
                    objCanNotBuyRoot.SetActive(false);
            }
			// The default caption comes from UI string 107; only the SellPresell branch overrides
			// it.
			SetBtnName(UIStringHelper.GetUIStringInfo(107));
			// Plain presell uses one slot showing only Price_3, and passes true so the original
			// price is always shown. If Price_3 is 0, the slot is activated without new values
			// being written.
			if (store.SellsType == StoreItem.SellType.SellPresell)
			{
				//只有预购显示价格
				objOnePriceRoot.SetActive(true);
				if (objTwoPriceRoot != null)
				{
					objTwoPriceRoot.SetActive(false);
				}
				// The price roots share a parent UIGrid that is repositioned after toggling so the
				// visible slots are laid out again; the parent must carry a UIGrid.
				objOnePriceRoot.transform.parent.GetComponent<UIGrid>().Reposition();

				if (uiBg != null && BgCellHeight > 0)
					uiBg.height = BgCellHeight;
				if (uiBg != null && BgCellWidth > 0)
					uiBg.width = BgCellWidth;

				if (lbAnd != null)
				{
					lbAnd.enabled = false;
				}
				if (store.Price_3 > 0)
				{
					ShowSinglePrice(objOnePriceRoot.transform, store.ItemPriceType_3, store.Price_3, store.GetDiscountPrice_3(), true);
				}
				SetBtnName("预购");
			}
			else if (store.SellsType == StoreItem.SellType.SellPresellOnStore)
			{
				//预购中，已经上架显示价格

				bool bExpire = GameStoreStrategy.BuyCount(store.ID) == 1;
				// Two slots are used only when both prices are positive; the background then
				// doubles in height and its width is multiplied by WidthMult.
				if (store.Price_1 > 0 && store.Price_2 > 0)
				{
					objOnePriceRoot.SetActive(true);
					if (objTwoPriceRoot != null)
					{
						objTwoPriceRoot.SetActive(true);
					}
					objOnePriceRoot.transform.parent.GetComponent<UIGrid>().Reposition();

					if (uiBg != null && BgCellHeight > 0)
						uiBg.height = BgCellHeight * 2;
					if (uiBg != null && BgCellWidth > 0)
						uiBg.width = (int)(BgCellWidth * WidthMult);
					if (lbAnd != null)
					{
						lbAnd.enabled = true;
					}

					ShowSinglePrice(objOnePriceRoot.transform, store.ItemPriceType_1, store.Price_1, store.GetDiscountPrice_1(), bExpire == false);
					if (objTwoPriceRoot != null)
					{
						ShowSinglePrice(objTwoPriceRoot.transform, store.ItemPriceType_2, store.Price_2, store.GetDiscountPrice_2(), bExpire == false);
					}
				}
				else
				{
					objOnePriceRoot.SetActive(true);
					if (objTwoPriceRoot != null)
					{
						objTwoPriceRoot.SetActive(false);
					}
					objOnePriceRoot.transform.parent.GetComponent<UIGrid>().Reposition();

					if (uiBg != null && BgCellHeight > 0)
						uiBg.height = BgCellHeight;
					if (uiBg != null && BgCellWidth > 0)
						uiBg.width = BgCellWidth;
					if (lbAnd != null)
					{
						lbAnd.enabled = false;
					}
					if (store.Price_1 > 0)
					{
						ShowSinglePrice(objOnePriceRoot.transform, store.ItemPriceType_1, store.Price_1, store.GetDiscountPrice_1(), bExpire == false);
					}
					else if (store.Price_2 > 0)
					{
						ShowSinglePrice(objOnePriceRoot.transform, store.ItemPriceType_2, store.Price_2, store.GetDiscountPrice_2(), bExpire == false);
					}
				}
			}
			else
			{
				// Both flags use StoreHelper.HasExpire, applied to the end time and the begin
				// time. The discount is dropped when the end time reports true or the begin time
				// reports false.
				bool bExpire = StoreHelper.HasExpire(store.EndTime);
				bool bBegin = StoreHelper.HasExpire(store.BeginTime);
				// The two-slot rule and the background sizing match the presell-on-store branch;
				// only the discount flag differs.
				if (store.Price_1 > 0 && store.Price_2 > 0)
				{
					objOnePriceRoot.SetActive(true);
					if (objTwoPriceRoot != null)
					{
						objTwoPriceRoot.SetActive(true);
					}
					objOnePriceRoot.transform.parent.GetComponent<UIGrid>().Reposition();

					if (uiBg != null && BgCellHeight > 0)
						uiBg.height = BgCellHeight * 2;
					if (uiBg != null && BgCellWidth > 0)
						uiBg.width = (int)(BgCellWidth * WidthMult);
					if (lbAnd != null)
					{
						lbAnd.enabled = true;
					}
					ShowSinglePrice(objOnePriceRoot.transform, store.ItemPriceType_1, store.Price_1, store.GetDiscountPrice_1(),
									bExpire == true || bBegin == false);
					if (objTwoPriceRoot != null)
					{
						ShowSinglePrice(objTwoPriceRoot.transform, store.ItemPriceType_2, store.Price_2, store.GetDiscountPrice_2(),
										bExpire == true || bBegin == false);
					}
				}
				else
				{
					objOnePriceRoot.SetActive(true);
					if (objTwoPriceRoot != null)
					{
						objTwoPriceRoot.SetActive(false);
					}
					objOnePriceRoot.transform.parent.GetComponent<UIGrid>().Reposition();

					if (uiBg != null && BgCellHeight > 0)
						uiBg.height = BgCellHeight;
					if (uiBg != null && BgCellWidth > 0)
						uiBg.width = BgCellWidth;
					if (lbAnd != null)
					{
						lbAnd.enabled = false;
					}
					// The single slot takes the first positive of Price_1, Price_2 and Price_3; if
					// all three are 0 or less, no price is written.
					if (store.Price_1 > 0)
					{
						ShowSinglePrice(objOnePriceRoot.transform, store.ItemPriceType_1, store.Price_1, store.GetDiscountPrice_1(),
										bExpire == true || bBegin == false);
					}
					else if (store.Price_2 > 0)
					{
						ShowSinglePrice(objOnePriceRoot.transform, store.ItemPriceType_2, store.Price_2, store.GetDiscountPrice_2(),
										bExpire == true || bBegin == false);
					}
					else if (store.Price_3 > 0)
					{
						ShowSinglePrice(objOnePriceRoot.transform, store.ItemPriceType_3, store.Price_3, store.GetDiscountPrice_3(),
										bExpire == true || bBegin == false);
					}
				}
			}
		}

		/// <summary>
		/// Writes the same caption to every non-null button label, and does nothing when
		/// mBtnNameLbs was never set.
		/// </summary>
		void SetBtnName(string name)
		{
			if (mBtnNameLbs != null)
			{
				for(int i=0;i<mBtnNameLbs.Length;i++)
				{
					if (mBtnNameLbs[i] != null)
					{
						mBtnNameLbs[i].text = name;
					}
				}
			}
		}

		/// <summary>
		/// Fills one slot and requires Price, Price/Num and Price/Icon children, while Discount is
		/// optional. With price 100, discount 80 and bExpire false, a slot that has Discount shows
		/// 80 in Discount/Num and 100 in Num_2; a slot without it shows 80 in Price/Num.
		/// </summary>
		void ShowSinglePrice(Transform priceRootT, USERDATETYPE priceType, int price, int discountPrice, bool bExpire)
		{
			var bgTransform = priceRootT.FindChild("Price/Bg");
			if(bgTransform) buyButtonBG = bgTransform.GetComponent<UISprite>();
			// The Price/Bg sprite is styled first, and the discount branch restyles Discount/Bg
			// after it.
			StoreItem_UI.SetPriceButtonTypeBg(buyButtonBG, priceType);
			//没有折扣 或者折扣过期：显示原价
			if (discountPrice == price || bExpire == true)
			{
				if (priceRootT.Find("Discount") != null)
				{
					priceRootT.Find("Discount").gameObject.SetActive(false);
				}
				priceRootT.Find("Price").gameObject.SetActive(true);
				priceRootT.Find("Price/Num").GetComponent<UILabel>().text = price.ToString();
				StoreItem_UI.SetPriceTypeIcon(priceRootT.Find("Price/Icon").GetComponent<UISprite>(), priceType);
			}
			else if (priceRootT.Find("Discount") != null)
			{
				priceRootT.Find("Price").gameObject.SetActive(false);
				priceRootT.Find("Discount").gameObject.SetActive(true);
				priceRootT.Find("Discount/Num").GetComponent<UILabel>().text = discountPrice.ToString();
				priceRootT.Find("Discount/Num_2").GetComponent<UILabel>().text = price.ToString();
				StoreItem_UI.SetPriceTypeIcon(priceRootT.Find("Discount/Icon").GetComponent<UISprite>(), priceType);
				if (priceRootT.Find("Discount/Num_2/Icon") != null)
				{
					StoreItem_UI.SetPriceTypeIcon(priceRootT.Find("Discount/Num_2/Icon").GetComponent<UISprite>(), priceType);
				}
				bgTransform = priceRootT.FindChild("Discount/Bg");
				if (bgTransform) buyButtonBG = bgTransform.GetComponent<UISprite>();
				StoreItem_UI.SetPriceButtonTypeBg(buyButtonBG, priceType);
			}
			else
			{
				priceRootT.Find("Price").gameObject.SetActive(true);
				priceRootT.Find("Price/Num").GetComponent<UILabel>().text = discountPrice.ToString();
				StoreItem_UI.SetPriceTypeIcon(priceRootT.Find("Price/Icon").GetComponent<UISprite>(), priceType);
			}
		}

		void OnClickTips(GameObject go)
		{
			// Fetches the MessageOKPanel through UIPrefabManager and shows UI string 3517 as a
			// long message.
			MessageOKPanel messageOKPan = PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine[MessageOKPanelString], true);
            messageOKPan.ShowMessage(UIStringHelper.GetUIStringInfo(3517), MessageTipType.Long);
		}
    }
}
