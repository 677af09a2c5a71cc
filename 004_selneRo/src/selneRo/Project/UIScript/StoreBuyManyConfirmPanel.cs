/*
 * Drives a dialog where the player picks how many units of one item to buy, either a regular store
 * item or a cloud store item, and then sends the purchase request. A Show overload stores the
 * item, runs the one-time _Init on first use, and fills in the icon, name, description and the
 * price for one unit. _Init finds the child widgets, wires the buttons and registers the result
 * callback. The minus and add buttons change BuyNumber by single clicks or, when held, by a
 * coroutine that repeats every 0.1 seconds after a 0.5 second delay, bounded by minNum, maxNum and
 * _IsCanBuy. Each change re-renders the total through _ShowPrice, which picks a one-button or
 * two-button layout, and the buy buttons send BuyNumber with the price type their label shows.
 * Store purchases end in _OnNotifyBuyItemResult, which hides the panel and reports the outcome,
 * while Hide resets the count and undoes the layout changes made for cloud items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Error;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using static selneRo.Project.Assets.Scripts.DataManager.UserData;
using selneRo.Project.Assets.Scripts.GameLogic.Store;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp.AttributeShow;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.DataManager.UIString;
using selneRo.GameLogic;
using selneRo.GameLogic.GameHallLogic;
using selneRo.GameLogic.Others.CloudSystem;
using selneRo.GameLogic.Others.ChargeSystem;
using selneRo.GameLogic.UILogic;

using UnityEngine;
using UnityEngine.Events;

using galvaTra = cybeZo;
using galvaTra.DataComponet;

using cybeZo;
namespace selneRo.Project.UIScript
{
    public class StoreBuyManyConfirmPanel : NGUIBasePanel
    {
        public UITexture IconTexture;
        public UITexture IconFrame;
        public UILabel StoreItemDesc;
        public UILabel ItemName;
        public UILabel Label_BuyNum;

        /// <summary>
        /// Holds the award item widget created for equip stone and imprint cloud items; Hide
        /// destroys its children.
        /// </summary>
        GameObject mDecorateRoot = null;
        /// <summary>
        /// The store item being bought. The cloud Show sets it to null, and the result callback
        /// only reacts while it is set and its ID matches.
        /// </summary>
        StoreItem _curStoreItem = null;
		/// <summary>
		/// Set while a cloud item is shown and cleared in Hide. _IsCanBuy and _ShowPrice check it
		/// before the store item, and Show(CloudItemInfo) uses its null state to know whether
		/// maxNum still holds the configured value.
		/// </summary>
		CloudItemInfo _curCloudItem = null;
        /// <summary>
        /// Original local position of lbType, saved when a cloud item shifts that label and
        /// restored by Hide.
        /// </summary>
        Vector3 mCloudPos = new Vector3();
        /// <summary>
        /// Whether the add or minus button is held down. Both hold coroutines read this one flag
        /// and stop at their next step after release.
        /// </summary>
        bool _bPress = false;
        /// <summary>
        /// Background sprite of the buy button last found by _ShowPrice; when a lookup fails it
        /// keeps the earlier sprite.
        /// </summary>
        UISprite buyButtonBg;
        /// <summary>
        /// Time of the last accepted click on buy buttons 1 or 2. Because it is static, the 0.5
        /// second gate is shared by both buttons and by every instance of the panel.
        /// </summary>
        static float waitTime = 0;
        /// <summary>
        /// Bounds of BuyNumber. Awake may replace them from the binding, and a cloud Show
        /// overwrites maxNum until Hide.
        /// </summary>
        public int minNum = 1;
        public int maxNum = 99;
        /// <summary>
        /// Copy of maxNum taken before a cloud item replaces it, so Hide can put the configured
        /// limit back.
        /// </summary>
        int _cfgMaxNum = 99;
        /// <summary>
        /// Count the player has chosen. Hide resets it to 1, matching the label that each Show
        /// writes.
        /// </summary>
        int BuyNumber = 1;

        /// <summary>
        /// Copies the inspector settings and references from an XDataStoreBuyManyConfirmPanel on
        /// the same object, including its enabled state, before the base Awake is called. Without
        /// that component, the fields of this class keep their own values.
        /// </summary>
        protected override void Awake()
        {
            XDataStoreBuyManyConfirmPanel bind = GetComponent<XDataStoreBuyManyConfirmPanel>();
            if (bind != null)
            {
                enabled = bind.enabled;
                minNum = bind.minNum;
                maxNum = bind.maxNum;
                IconTexture = bind.IconTexture;
                IconFrame = bind.IconFrame;
                StoreItemDesc = bind.StoreItemDesc;
                ItemName = bind.ItemName;
                Label_BuyNum = bind.Label_BuyNum;
                mDecorateRoot = bind.DecorateRoot;
            }
			
			base.Awake();
		}

        /// <summary>
        /// Stores the item before _Init and _InitWhenShow, since _InitWhenShow reads it and returns
        /// at once for null. The back key registration made here is undone in Hide through
        /// ResetKeyCheck.
        /// </summary>
        public void Show(StoreItem storeItem)
        {
            _curStoreItem = storeItem;
            if (!_bInit)
            {
                _Init();
            }
            base.Show();
            ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);
            _InitWhenShow();
        }

        /// <summary>
        /// Sets up the panel for a cloud store item. It uses one price button and a buy limit taken
        /// from stock and the per-player quota. Equip stone and imprint items also get an award
        /// item widget, with the icon and frame hidden.
        /// </summary>
        public void Show(CloudItemInfo cloudItem)
        {
            // maxNum is saved only while no cloud item is shown. A second cloud Show without Hide
            // would otherwise save the computed limit instead of the configured one.
            if (null == _curCloudItem)
            {
                _cfgMaxNum = maxNum;
            }
            _curCloudItem = cloudItem;
            // Clearing the store item makes the result callback ignore this purchase and sends buy
            // button 0 down its cloud branch.
            _curStoreItem = null;
            if (!_bInit)
            {
                _Init();
            }
            base.Show();
            ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);
            // The limit is the smaller of the stock left overall and the amount this player may
            // still buy. For example, with cfgMaxBuyTimes 50, hasBuyTimes 45, cfgMaxTimesPerOne 10
            // and 3 already bought, maxNum = min(5, 7) = 5. This replaces the inspector or binding
            // value until Hide sets it back.
            maxNum = Math.Min(cloudItem.cfgMaxBuyTimes - cloudItem.hasBuyTimes, cloudItem.cfgMaxTimesPerOne - TSingleton<CloudSystem>.GetInstance().GetMyBoughtNum(cloudItem));
            // The count label and total start at one unit; BuyNumber is already 1 if the previous
            // showing ended in Hide.
            if (Label_BuyNum != null)
            {
                Label_BuyNum.text = string.Format("{0}", 1);
            }
            _ShowPrice(1);

            _spOnePriceIcon.spriteName = StoreItem_UI.GetPriceTypeIcon((USERDATETYPE)_curCloudItem.costType);
            StoreCloudItem.SetTypeInfo( _curCloudItem.itemId, IconTexture, ItemName, StoreItemDesc, lbType, 1);

            // Stone and imprint items get a small award item under mDecorateRoot and hide
            // IconTexture and IconFrame; Hide shows them again and destroys the widget. Other
            // classes and ids with no prop data leave both visible.
            BattleProp prop = TSingleton<BattlePropManager>.GetInstance().GetData(_curCloudItem.itemId);
            if (null != prop)
            {
                switch (prop.ClassType)
                {
                    case PropClassType.EquipStoneItem:
                        StoreCloudItem.AddAwardItem(mDecorateRoot, _curCloudItem.itemId, 1, AwardItemSize.Scale_Small);
                        IconTexture.gameObject.SetActive(false);
                        IconFrame.gameObject.SetActive(false);
                        break;
                    case PropClassType.EquipImprintItem:
                        StoreCloudItem.AddAwardItem(mDecorateRoot, _curCloudItem.itemId, 1, AwardItemSize.Scale_Small);
                        IconTexture.gameObject.SetActive(false);
                        IconFrame.gameObject.SetActive(false);
                        break;
                }
            }

            // The type label is moved 20 units left of the description position. Its old place is
            // saved first so Hide can restore it.
            mCloudPos = lbType.transform.localPosition;
            lbType.transform.localPosition = StoreItemDesc.transform.localPosition - new Vector3(20.0f, 0.0f, 0.0f); ;
			
			// Only _UpdateShowInfo turns the percent object on, for store equip descriptions;
			// cloud items always hide it.
			Percent.SetActive(false);
        }

        /// <summary>
        /// Resets the count. When a cloud item was shown, it also undoes the changes made by
        /// Show(CloudItemInfo): label position, maxNum, icon visibility and the award widget.
        /// _curCloudItem is cleared last, so the next cloud Show saves maxNum again.
        /// </summary>
        public override bool Hide()
        {
            BuyNumber = 1;
            ThirdPtfMgr.Instance.ResetKeyCheck(GetInstanceID(), gameObject.name);

            if (null != _curCloudItem)
            {
                lbType.transform.localPosition = mCloudPos;
                maxNum = _cfgMaxNum;

                IconTexture.gameObject.SetActive(true);
                IconFrame.gameObject.SetActive(true);

                if (null != mDecorateRoot)
                {
                    NGUITools.DestroyChildren(mDecorateRoot.transform);
                }
                _curCloudItem = null;
            }

            return base.Hide();
        }

        /// <summary>
        /// Escape closes the panel only while ThirdPtfMgr reports back key support for this
        /// instance, which Show registered through SetCheckKeyBack.
        /// </summary>
        void Update()
        {
            if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
            {
                _OnClickClose(null);
                return;
            }
        }

        /// <summary>
        /// Unregisters the buy result callback that _Init added, before the base cleanup runs.
        /// </summary>
        protected override void OnDestroy()
        {
            _RemoveListener();
            base.OnDestroy();
        }

        /// <summary>
        /// Lowers the count by one step, never below minNum. With minNum 1 and BuyNumber 1 the
        /// click does nothing. No affordability check is made when lowering.
        /// </summary>
        void _OnClickMinus(GameObject go)
        {
            if (BuyNumber > minNum)
            {
                BuyNumber--;
                _UpdateShowPrice(BuyNumber);
            }
        }

        /// <summary>
        /// A press starts a repeat coroutine. A release only clears _bPress, which that coroutine
        /// checks before each step.
        /// </summary>
        void _OnPressMinus(GameObject go, bool bPress)
        {
            _bPress = bPress;
            if (bPress)
            {
                StartCoroutine(_ReduceNumber());
            }
        }

        /// <summary>
        /// After a 0.5 second hold, lowers the count by one every 0.1 seconds until it reaches
        /// minNum or the button is released. A press released within the first 0.5 seconds changes
        /// nothing here, because _bPress is checked before the first step. Example: holding from 9
        /// with minNum 1 reaches 1 after 0.5 + 7 × 0.1 = 1.2 seconds.
        /// </summary>
        private IEnumerator _ReduceNumber()
        {
            yield return new WaitForSeconds(0.5f);
            _bStartMinus = false;
            while (BuyNumber > minNum)
            {
                if (_bPress)
                {
                    BuyNumber--;
                    _UpdateShowPrice(BuyNumber);
                    yield return new WaitForSeconds(0.1f);
                }
                else
                {
                    break;
                }
            }
        }
        
        /// <summary>
        /// Raises the count by one step, but only when it is below maxNum and one more unit passes
        /// _IsCanBuy. With maxNum 5 and BuyNumber 5 nothing changes. With BuyNumber 4 and a balance
        /// too small for 5 units, nothing changes either.
        /// </summary>
        void _OnClickAdd(GameObject go)
        {
            Debug.Log(go);
            Debug.Log(BuyNumber);
            Debug.Log(maxNum);

            if (BuyNumber < maxNum && _IsCanBuy(BuyNumber + 1))
            {
           
                BuyNumber++;
                _UpdateShowPrice(BuyNumber);
            }
        }

        /// <summary>
        /// Same press handling as the minus button, and it shares _bPress with it.
        /// </summary>
        void _OnPressAdd(GameObject go, bool bPress)
        {
            _bPress = bPress;
            if (bPress)
            {
                StartCoroutine(_IncreaseNum());
            }
        }
        /// <summary>
        /// Held form of _OnClickAdd. After 0.5 seconds it raises the count every 0.1 seconds,
        /// stopping at maxNum, on release, or at the first count that _IsCanBuy rejects.
        /// </summary>
        private IEnumerator _IncreaseNum()
        {
            yield return new WaitForSeconds(0.5f);
            _bStartAdd = false;
            while (BuyNumber < maxNum)
            {
                if (_IsCanBuy(BuyNumber + 1) && _bPress)
                {
                    BuyNumber++;
                    _UpdateShowPrice(BuyNumber);
                    yield return new WaitForSeconds(0.1f);
                }
                else
                {
                    break;
                }
            }
        }
        /// <summary>
        /// Also called by Update on Escape, with null as the object.
        /// </summary>
        void _OnClickClose(GameObject go)
        {
            Hide();
        }

        /// <summary>
        /// Handles the single buy button, used for single-price store items and for cloud items.
        /// Unlike buttons 1 and 2, it has no 0.5 second gate.
        /// </summary>
        void _OnClickBuy_0(GameObject go)
        {
            Debug.Log("_OnClickBuy_0");
            if (null != _curStoreItem && _curStoreItem.ID > 0)
            {
                // Picks the same price that _ShowPrice shows in the one-button layout: price 1
                // when Price_1 is positive, otherwise price 2. Example: Price_1 0 and Price_2 50
                // pays with ItemPriceType_2.
                USERDATETYPE priceType = _curStoreItem.Price_1 <= 0 ? _curStoreItem.ItemPriceType_2 : _curStoreItem.ItemPriceType_1;
                GameStoreStrategy.RequestBuyGameStoreItem(_curStoreItem.ID, BuyNumber, priceType);
            }
			else if ( null != _curCloudItem && _curCloudItem.keyId > 0)
			{
				// ReqCloudStoreBuy is called only when RequestBuyCloudItem returns true for this
				// count and cost type; a false result closes the panel instead.
				if(GameStoreStrategy.RequestBuyCloudItem(_curCloudItem, BuyNumber, (USERDATETYPE)_curCloudItem.costType))
				{
					TSingleton<StoreLogic>.GetInstance().ReqCloudStoreBuy( _curCloudItem.keyId, BuyNumber, _curCloudItem.costType);
				}
				else
				{
					Hide();
				}
			}
        }

        void _OnClickBuy_1(GameObject go)
        {
            Debug.Log("_OnClickBuy_1");

            // Accepts a click only when more than 0.5 seconds have passed since the last accepted
            // click on either two-price button. Rejected clicks leave waitTime as it is, and
            // accepted ones store the time even when no store item is set.
            if ((Time.time - waitTime) > 0.5f)
            {
                if (null != _curStoreItem && _curStoreItem.ID > 0)
                {
                    // Button 1 pays with the price type that _ShowPrice put on its label.
                    USERDATETYPE priceType = _curStoreItem.ItemPriceType_1;
                    // Example: with ItemPriceType_1 DT_MONEY and ItemPriceType_2 DT_PRESENTCREDIT,
                    // this credit check keeps type 1. The present credit check below then switches
                    // to type 2, whose price the diamond label shows.
                    if (_curStoreItem.ItemPriceType_1 != USERDATETYPE.DT_CREDIT && _curStoreItem.ItemPriceType_2 == USERDATETYPE.DT_CREDIT)
                    {
                        priceType = _curStoreItem.ItemPriceType_2;
                    }
                    if (_curStoreItem.ItemPriceType_1 == USERDATETYPE.DT_PRESENTCREDIT)
                    {
                        priceType = _curStoreItem.ItemPriceType_1;
                    }
                    else if (_curStoreItem.ItemPriceType_2 == USERDATETYPE.DT_PRESENTCREDIT)
                    {
                        priceType = _curStoreItem.ItemPriceType_2;
                    }
                    GameStoreStrategy.RequestBuyGameStoreItem(_curStoreItem.ID, BuyNumber, priceType);
                }
                waitTime = Time.time;
            }
        }

        void _OnClickBuy_2(GameObject go)
        {
            Debug.Log("_OnClickBuy_2");

            // Shares the gate and waitTime with button 1, so a click here within 0.5 seconds of an
            // accepted button 1 click is ignored. When neither price type is DT_MONEY, type 2 is
            // sent.
            if ((Time.time - waitTime) > 0.5f)
            {
                if (null != _curStoreItem && _curStoreItem.ID > 0)
                {
                    // Button 2 pays with the money price type that _ShowPrice put on its label.
                    USERDATETYPE priceType = _curStoreItem.ItemPriceType_1 == USERDATETYPE.DT_MONEY ? _curStoreItem.ItemPriceType_1 : _curStoreItem.ItemPriceType_2;
                    GameStoreStrategy.RequestBuyGameStoreItem(_curStoreItem.ID, BuyNumber, priceType);
                }
                waitTime = Time.time;
            }
        }
        
        /// <summary>
        /// True only when both base prices are positive; discounted prices are not consulted. With
        /// no store item it returns false.
        /// </summary>
        bool _IsDoublePrice()
        {
            bool bDoublePrice = false;
            if (null == _curStoreItem)
            {
                return false;
            }
            if (_curStoreItem.Price_1 > 0 && _curStoreItem.Price_2 > 0)
            {
                bDoublePrice = true;
            }
            else
            {
                bDoublePrice = false;
            }
            return bDoublePrice;
        }

        /// <summary>
        /// Tells whether iBuyNum units may be bought. Cloud items are checked only against the
        /// per-player quota, and store items against the player's balances in UserData.
        /// </summary>
        bool _IsCanBuy(int iBuyNum)
        {
            bool bRet = false;
			
			// Example: with cfgMaxTimesPerOne 10 and 3 already bought, 7 units pass and 8 fail,
			// since 8 + 3 = 11. With no buy record the player counts as having bought 0. Remaining
			// stock is not checked here; Show folds it into maxNum.
			if( null != _curCloudItem )
			{
				CloudMineItemInfo myBuyInfo = TSingleton<CloudSystem>.GetInstance().FindBuyInfo(_curCloudItem.keyId);
				int iBuyNumber = 0;
				if( null != myBuyInfo )
				{
					iBuyNumber = myBuyInfo.buyNum;
				}
				
				if(iBuyNum + iBuyNumber <= _curCloudItem.cfgMaxTimesPerOne)
				{
					bRet = true;
				}
				
	            return bRet;
			}
			
            if (null == _curStoreItem)
            {
                return false;
            }
            // Double price: each side passes unless its total exceeds the matching balance, and
            // the count is allowed if either side passes. A type other than credit, money or
            // present credit leaves its side at true. Example: price 1 of 30 credit with 100
            // credit passes 3 units (90) but not 4 (120). 4 units still pass if the money total
            // for price 2 fits the gold.
            if (_IsDoublePrice())
            {
                bool bFirstPriceRet = true;
                if (_curStoreItem.ItemPriceType_1 == USERDATETYPE.DT_CREDIT)
                {
                    if (iBuyNum * _curStoreItem.GetDiscountPrice_1() <= cybeZo.TSingleton<UserData>.GetInstance().charCredit)
                    {
                        bFirstPriceRet = true;
                    }
                    else
                    {
                        bFirstPriceRet = false;
                    }
                }
                else if (_curStoreItem.ItemPriceType_1 == USERDATETYPE.DT_MONEY)
                {
                    if (iBuyNum * _curStoreItem.GetDiscountPrice_1() <= cybeZo.TSingleton<UserData>.GetInstance().charGold)
                    {
                        bFirstPriceRet = true;
                    }
                    else
                    {
                        bFirstPriceRet = false;
                    }
                }
                else if(_curStoreItem.ItemPriceType_1 == USERDATETYPE.DT_PRESENTCREDIT)
                {
                    // Present credit can be covered by charCredit and charMoneyAS together, so
                    // both are added before comparing.
                    if (iBuyNum * _curStoreItem.GetDiscountPrice_1() <= (cybeZo.TSingleton<UserData>.GetInstance().charCredit + cybeZo.TSingleton<UserData>.GetInstance().charMoneyAS))
                    {
                        bFirstPriceRet = true;
                    }
                    else
                    {
                        bFirstPriceRet = false;
                    }
                }

                bool bSecondPriceRet = true;
                if (_curStoreItem.ItemPriceType_2 == USERDATETYPE.DT_CREDIT)
                {
                    if (iBuyNum * _curStoreItem.GetDiscountPrice_2() <= cybeZo.TSingleton<UserData>.GetInstance().charCredit)
                    {
                        bSecondPriceRet = true;
                    }
                    else
                    {
                        bSecondPriceRet = false;
                    }
                }
                else if (_curStoreItem.ItemPriceType_2 == USERDATETYPE.DT_MONEY)
                {
                    if (iBuyNum * _curStoreItem.GetDiscountPrice_2() <= cybeZo.TSingleton<UserData>.GetInstance().charGold)
                    {
                        bSecondPriceRet = true;
                    }
                    else
                    {
                        bSecondPriceRet = false;
                    }
                }
                else if (_curStoreItem.ItemPriceType_2 == USERDATETYPE.DT_PRESENTCREDIT)
                {
                    if (iBuyNum * _curStoreItem.GetDiscountPrice_2() <= (cybeZo.TSingleton<UserData>.GetInstance().charCredit + cybeZo.TSingleton<UserData>.GetInstance().charMoneyAS))
                    {
                        bSecondPriceRet = true;
                    }
                    else
                    {
                        bSecondPriceRet = false;
                    }
                }
                bRet = bFirstPriceRet || bSecondPriceRet;
            }
            else
            {
                // Single price: bRet starts false and price 2 is checked first. If discounted
                // price 1 is positive and its type is credit, money or present credit, it
                // overwrites that outcome. If both discounted prices are zero or less, the result
                // stays false, so the add buttons cannot raise the count for such an item.
                if (_curStoreItem.GetDiscountPrice_2() > 0)
                {
                    if (_curStoreItem.ItemPriceType_2 == USERDATETYPE.DT_CREDIT)
                    {
                        if (iBuyNum * _curStoreItem.GetDiscountPrice_2() <= cybeZo.TSingleton<UserData>.GetInstance().charCredit)
                        {
                            bRet = true;
                        }
                        else
                        {
                            bRet = false;
                        }
                    }
                    else if (_curStoreItem.ItemPriceType_2 == USERDATETYPE.DT_MONEY)
                    {
                        if (iBuyNum * _curStoreItem.GetDiscountPrice_2() <= cybeZo.TSingleton<UserData>.GetInstance().charGold)
                        {
                            bRet = true;
                        }
                        else
                        {
                            bRet = false;
                        }
                    }
                    else if (_curStoreItem.ItemPriceType_2 == USERDATETYPE.DT_PRESENTCREDIT)
                    {
                        if (iBuyNum * _curStoreItem.GetDiscountPrice_2() <= (cybeZo.TSingleton<UserData>.GetInstance().charCredit + cybeZo.TSingleton<UserData>.GetInstance().charMoneyAS))
                        {
                            bRet = true;
                        }
                        else
                        {
                            bRet = false;
                        }
                    }
                }
                if (_curStoreItem.GetDiscountPrice_1() > 0)
                {
                    if (_curStoreItem.ItemPriceType_1 == USERDATETYPE.DT_CREDIT)
                    {
                        if (iBuyNum * _curStoreItem.GetDiscountPrice_1() <= cybeZo.TSingleton<UserData>.GetInstance().charCredit)
                        {
                            bRet = true;
                        }
                        else
                        {
                            bRet = false;
                        }
                    }
                    else if (_curStoreItem.ItemPriceType_1 == USERDATETYPE.DT_MONEY)
                    {
                        if (iBuyNum * _curStoreItem.GetDiscountPrice_1() <= cybeZo.TSingleton<UserData>.GetInstance().charGold)
                        {
                            bRet = true;
                        }
                        else
                        {
                            bRet = false;
                        }
                    }
                    else if (_curStoreItem.ItemPriceType_1 == USERDATETYPE.DT_PRESENTCREDIT)
                    {
                        if (iBuyNum * _curStoreItem.GetDiscountPrice_1() <= (cybeZo.TSingleton<UserData>.GetInstance().charCredit + cybeZo.TSingleton<UserData>.GetInstance().charMoneyAS))
                        {
                            bRet = true;
                        }
                        else
                        {
                            bRet = false;
                        }
                    }
                }

            }
            return bRet;
        }

        /// <summary>
        /// Fills the name, icon, frame, description and type label from the battle prop data, for
        /// equip items only. Other belonging types, or a missing prop, leave the panel content as
        /// it was.
        /// </summary>
        void _UpdateShowInfo(StoreItem storeItem)
        {
            if (null == storeItem)
            {
                return;
            }

            if (storeItem.Beloning == StoreItem.BelongingType.Equip)
            {
                if (_lbStoreItemType != null)
                {
                    UIStringData stringData = null;
                    // The type text comes from the UI string table entry for equip descriptions;
                    // if that entry is missing, the label keeps its old text.
                    TSingleton<UIStringDataManager>.GetInstance().GetData((int)GeneralStringEnum.EquipDesc, ref stringData);
                    if (null != stringData)
                    {
                        _lbStoreItemType.text = string.Format("{0}", stringData.Content);
                    }
                }
                BattleProp prop = TSingleton<BattlePropManager>.GetInstance().GetData(storeItem.ItemID);
                if (null != prop)
                {
                    if (IconTexture != null)
                    {
                        IconTexture.mainTexture = InscriptionImageManager.Instance.GetInscriptionTexture(prop.Icon);
                    }

                    if (ItemName != null)
                    {
                        ItemName.text = string.Format("{0}", prop.Name);
                    }
					
                    if (IconFrame != null)
                    {
                        IconFrame.mainTexture = InscriptionImageManager.Instance.GetInscriptionFrameTexture(prop.Icon, prop.SpellLevel);
                    }
					
                    if (StoreItemDesc != null)
                    {
                        // Every '%' is removed from the text and the Percent object is shown
                        // instead; a description without '%' hides it. Example: '+5%' becomes '+5'
                        // with Percent active.
                        string str = prop.Description;
                        bool bPercent = str.Contains("%");
                        if (bPercent)
                        {
                            str = str.Replace("%", string.Empty);
							Percent.SetActive(true);
                        }
						else
						{
							Percent.SetActive(false);
						}

                        StoreItemDesc.text = string.Format("{0}", str);
                    }

                    // lbType gets the attribute name for this item when attribute data exists.
                    _SetAttrDescription(storeItem.ItemID);
                }
            }
        }

        /// <summary>
        /// Used by the add and minus handlers: writes the new count, then the matching total.
        /// </summary>
        void _UpdateShowPrice(int iBuyNum)
        {
            if (Label_BuyNum != null)
            {
                Label_BuyNum.text = string.Format("{0}", iBuyNum);
            }
            _ShowPrice(iBuyNum);
        }

        /// <summary>
        /// Renders the total for iBuyNum units. Cloud items and single-price store items use the
        /// one-button root. Double-price store items use the two-button root, where button 1 shows
        /// the credit or present credit price and button 2 the money price.
        /// </summary>
        void _ShowPrice(int iBuyNum)
        {
			if( null != _curCloudItem)
			{
				_ObjOnePriceRoot.SetActive(true);
				_ObjTwoPriceRoot.SetActive(false);
				// The button background is looked up on every call; if the child is missing,
				// buyButtonBg keeps the previous sprite. Example: costUnit 20 and 3 units show 60.
				Transform cloudTsf = transform.FindChild("Animation/Content/OneButtonRoot/BuyButton_0/Bg");
				if (cloudTsf)
				{
					buyButtonBg = cloudTsf.GetComponent<UISprite>();
				}
				if (_lbOnePriceValue != null)
				{
					_lbOnePriceValue.text = string.Format("{0}", _curCloudItem.costUnit * iBuyNum);
				}
				StoreItem_UI.SetPriceButtonTypeBg(buyButtonBg, (USERDATETYPE)_curCloudItem.costType);
				_spOnePriceIcon.spriteName = StoreItem_UI.GetPriceTypeIcon((USERDATETYPE)_curCloudItem.costType);
				
				return;
			}
			
            if (_IsDoublePrice())
            {
                _ObjOnePriceRoot.SetActive(false);
                _ObjTwoPriceRoot.SetActive(true);

                Transform selfTransform = transform;
                Transform tsf = selfTransform.FindChild("Animation/Content/TwoButtonRoot/BuyButton_1/Bg");
                if (tsf)
                {
                    buyButtonBg = tsf.GetComponent <UISprite>();
                }
                // The credit price is written first, and a present credit price of either type
                // then replaces it on the same label, icon and background. With no credit type at
                // all, the label is set to 0 before that check.
                if (_curStoreItem.ItemPriceType_1 == USERDATETYPE.DT_CREDIT)
                {
                    if (_lbTwoPrice_Diamond != null)
                    {
                        _lbTwoPrice_Diamond.text = string.Format("{0}", _curStoreItem.GetDiscountPrice_1() * iBuyNum);
                    }
                    StoreItem_UI.SetPriceButtonTypeBg(buyButtonBg, _curStoreItem.ItemPriceType_1);
                    _spTwoPriceIcon1.spriteName = StoreItem_UI.GetPriceTypeIcon(_curStoreItem.ItemPriceType_1);
                }
                else if (_curStoreItem.ItemPriceType_2 == USERDATETYPE.DT_CREDIT)
                {
                    if (_lbTwoPrice_Diamond != null)
                    {
                        _lbTwoPrice_Diamond.text = string.Format("{0}", _curStoreItem.GetDiscountPrice_2() * iBuyNum);
                    }
                    StoreItem_UI.SetPriceButtonTypeBg(buyButtonBg, _curStoreItem.ItemPriceType_2);
                    _spTwoPriceIcon1.spriteName = StoreItem_UI.GetPriceTypeIcon(_curStoreItem.ItemPriceType_2);
                }
                else
                {
                    _lbTwoPrice_Diamond.text = string.Format("{0}", 0);
                }

                if (_curStoreItem.ItemPriceType_1 == USERDATETYPE.DT_PRESENTCREDIT)
                {
                    if (_lbTwoPrice_Diamond != null)
                    {
                        _lbTwoPrice_Diamond.text = string.Format("{0}", _curStoreItem.GetDiscountPrice_1() * iBuyNum);
                    }
                    StoreItem_UI.SetPriceButtonTypeBg(buyButtonBg, _curStoreItem.ItemPriceType_1);
                    _spTwoPriceIcon1.spriteName = StoreItem_UI.GetPriceTypeIcon(_curStoreItem.ItemPriceType_1);
                }
                else if (_curStoreItem.ItemPriceType_2 == USERDATETYPE.DT_PRESENTCREDIT)
                {
                    if (_lbTwoPrice_Diamond != null)
                    {
                        _lbTwoPrice_Diamond.text = string.Format("{0}", _curStoreItem.GetDiscountPrice_2() * iBuyNum);
                    }
                    StoreItem_UI.SetPriceButtonTypeBg(buyButtonBg, _curStoreItem.ItemPriceType_2);
                    _spTwoPriceIcon1.spriteName = StoreItem_UI.GetPriceTypeIcon(_curStoreItem.ItemPriceType_2);
                }
                // The second button's background reuses buyButtonBg, so the first button is styled
                // completely before this lookup.
                tsf = selfTransform.FindChild("Animation/Content/TwoButtonRoot/BuyButton_2/Bg");
                if (tsf)
                {
                    buyButtonBg = tsf.GetComponent<UISprite>();
                }

                // Button 2 shows the money price of whichever type is DT_MONEY, checking type 1
                // first. With neither, its label shows 0 and its icon and background stay as they
                // were.
                if (_curStoreItem.ItemPriceType_1 == USERDATETYPE.DT_MONEY)
                {
                    if (_lbTwoPrice_Coin != null)
                    {
                        _lbTwoPrice_Coin.text = string.Format("{0}", _curStoreItem.GetDiscountPrice_1() * iBuyNum);
                    }
                    StoreItem_UI.SetPriceButtonTypeBg(buyButtonBg, _curStoreItem.ItemPriceType_1);
                    _spTwoPriceIcon2.spriteName = StoreItem_UI.GetPriceTypeIcon(_curStoreItem.ItemPriceType_1);
                }
                else if (_curStoreItem.ItemPriceType_2 == USERDATETYPE.DT_MONEY)
                {
                    if (_lbTwoPrice_Coin != null)
                    {
                        _lbTwoPrice_Coin.text = string.Format("{0}", _curStoreItem.GetDiscountPrice_2() * iBuyNum);
                    }
                    StoreItem_UI.SetPriceButtonTypeBg(buyButtonBg, _curStoreItem.ItemPriceType_2);
                    _spTwoPriceIcon2.spriteName = StoreItem_UI.GetPriceTypeIcon(_curStoreItem.ItemPriceType_2);
                }
                else
                {
                    _lbTwoPrice_Coin.text = string.Format("{0}", 0);
                }
            }
            else
            {
                _ObjOnePriceRoot.SetActive(true);
                _ObjTwoPriceRoot.SetActive(false);

                Transform selfTransform = transform;
                Transform tsf = selfTransform.FindChild("Animation/Content/OneButtonRoot/BuyButton_0/Bg");
                if (tsf)
                {
                    buyButtonBg = tsf.GetComponent<UISprite>();
                }
                // Price 1 wins when positive, matching _OnClickBuy_0. When both base prices are
                // zero or less, the icon, label and background keep their earlier values. Example:
                // a discounted price 1 of 45 and 2 units show 90.
                if (_curStoreItem.Price_1 > 0)
                {
                    _spOnePriceIcon.spriteName = StoreItem_UI.GetPriceTypeIcon(_curStoreItem.ItemPriceType_1);
                    _lbOnePriceValue.text = string.Format("{0}", _curStoreItem.GetDiscountPrice_1() * iBuyNum);
                    StoreItem_UI.SetPriceButtonTypeBg(buyButtonBg, _curStoreItem.ItemPriceType_1);
                }
                else if (_curStoreItem.Price_2 > 0)
                {
                    _spOnePriceIcon.spriteName = StoreItem_UI.GetPriceTypeIcon(_curStoreItem.ItemPriceType_2);
                    _lbOnePriceValue.text = string.Format("{0}", _curStoreItem.GetDiscountPrice_2() * iBuyNum);
                    StoreItem_UI.SetPriceButtonTypeBg(buyButtonBg, _curStoreItem.ItemPriceType_2);
                }
            }
        }

        /// <summary>
        /// Looks up the attribute modifier for the item, then its display data for the BASEVALUE
        /// modify type, and writes that name to lbType. A missing step at any point leaves the
        /// label unchanged.
        /// </summary>
        void _SetAttrDescription(int ItemID)
        {
            AttributeModifierData attrMdfData = TSingleton<AttributeModifierDataMgr>.GetInstance().GetData(ItemID);
            if (null != attrMdfData)
            {
                int modifierTypeValue = attrMdfData.ModifyTypeValue;
                AttributeShowData attrShowData = TSingleton<AttributeShowManager>.GetInstance().GetData(modifierTypeValue, AttributeModifierData.MODIFIER_MODIFY_TYPE.BASEVALUE);
                if (null != attrShowData && lbType)
                {
                    lbType.text = string.Format("{0}", attrShowData.ChineseName);
                }
            }
        }

        /// <summary>
        /// Per-show setup for store items: replays the alpha fade from the start, fills the item
        /// info, and resets the count label and total to one unit.
        /// </summary>
        void _InitWhenShow()
        {
            if (null == _curStoreItem)
            {
                return;
            }
            if (_twnAlpha != null)
            {
                _twnAlpha.ResetToBeginning();
                _twnAlpha.PlayForward();
            }

            if (null != _curStoreItem)
            {
                _UpdateShowInfo(_curStoreItem);
            }

            if (Label_BuyNum != null)
            {
                Label_BuyNum.text = string.Format("{0}", 1);
            }

            _ShowPrice(1);
        }

        /// <summary>
        /// Guards the one-time child lookup and listener registration done on the first Show.
        /// </summary>
        bool _bInit = false;
        /// <summary>
        /// _InitComponent runs before _InitListener, and the flag is set only after both.
        /// </summary>
        private void _Init()
        {
            _InitComponent();
            _InitListener();
            _bInit = true;
        }
        
        /// <summary>
        /// Children found once by _InitComponent and reused by every later Show.
        /// </summary>
        TweenAlpha _twnAlpha;
        GameObject _ObjOnePriceRoot;
        GameObject _ObjTwoPriceRoot;
        UILabel _lbStoreItemType;
        UILabel _lbTwoPrice_Diamond;
        UILabel _lbTwoPrice_Coin;
        UISprite _spTwoPriceIcon1;
        UISprite _spTwoPriceIcon2;
        UISprite _spOnePriceIcon;
        UILabel _lbOnePriceValue;
        GameObject Percent;
        UILabel lbType;

        bool _bStartMinus = true;
        bool _bStartAdd = true;
        /// <summary>
        /// Each path must exist under the panel, because the result of Find is used directly.
        /// </summary>
        private void _InitComponent()
        {
            Transform selfTransform = transform;
            _twnAlpha = selfTransform.Find("Animation/DarkBg").GetComponent<TweenAlpha>();
            _ObjOnePriceRoot = selfTransform.Find("Animation/Content/OneButtonRoot").gameObject;
            _ObjTwoPriceRoot = selfTransform.Find("Animation/Content/TwoButtonRoot").gameObject;
            _spTwoPriceIcon1 = selfTransform.Find("Animation/Content/TwoButtonRoot/BuyButton_1/PriceIcon").GetComponent<UISprite>();
            _spTwoPriceIcon2 = selfTransform.Find("Animation/Content/TwoButtonRoot/BuyButton_2/PriceIcon").GetComponent<UISprite>();
            _spOnePriceIcon = selfTransform.Find("Animation/Content/OneButtonRoot/OneButtonPriceIcon").GetComponent<UISprite>();
            _lbOnePriceValue = selfTransform.Find("Animation/Content/OneButtonRoot/OneButtonPrice").GetComponent<UILabel>();
            _lbTwoPrice_Diamond = selfTransform.Find("Animation/Content/TwoButtonRoot/BuyButton_1/TwoButtonPrice_Diamond").GetComponent<UILabel>();
            _lbTwoPrice_Coin = selfTransform.Find("Animation/Content/TwoButtonRoot/BuyButton_2/TwoButtonPrice_Glod").GetComponent<UILabel>();
            Percent = selfTransform.Find("Animation/Content/StoreInfo/Percent").gameObject;
            lbType = selfTransform.Find("Animation/Content/StoreInfo/Desc_Label").GetComponent<UILabel>();

            // Wires the three buy buttons, the add and minus buttons for both click and press, and
            // the close button. Assigning onClick replaces any earlier handler on that listener.
            GameObject buyButton_one = selfTransform.Find("Animation/Content/OneButtonRoot/BuyButton_0").gameObject;
            if (null != buyButton_one)
            {
                UIEventListener.Get(buyButton_one).onClick = _OnClickBuy_0;
            }
            GameObject buyButton_1 = selfTransform.Find("Animation/Content/TwoButtonRoot/BuyButton_1").gameObject;
            if (null != buyButton_1)
            {
                UIEventListener.Get(buyButton_1).onClick = _OnClickBuy_1;
            }
            GameObject buyButton_2 = selfTransform.Find("Animation/Content/TwoButtonRoot/BuyButton_2").gameObject;
            if (null != buyButton_2)
            {
                UIEventListener.Get(buyButton_2).onClick = _OnClickBuy_2;
            }
            GameObject btnMinus = selfTransform.Find("Animation/Content/Button_Minus").gameObject;
            if (null != btnMinus)
            {
                UIEventListener.Get(btnMinus).onClick = _OnClickMinus;
                UIEventListener.Get(btnMinus).onPress = _OnPressMinus;
            }
            GameObject btnAdd = selfTransform.Find("Animation/Content/Button_Add").gameObject;
            if (null != btnAdd)
            {
                UIEventListener.Get(btnAdd).onClick = _OnClickAdd;
                UIEventListener.Get(btnAdd).onPress = _OnPressAdd;
            }
            GameObject closeButton = selfTransform.Find("Animation/Content/CloseButton/CloseButton").gameObject;
            if (null != closeButton)
            {
                UIEventListener.Get(closeButton).onClick = _OnClickClose;
            }
            UIHelper.CheckComponent(IconTexture);
            UIHelper.CheckComponent(StoreItemDesc);
            UIHelper.CheckComponent(Label_BuyNum);
            UIHelper.CheckComponent(IconFrame); 
        }

        /// <summary>
        /// Registered once in _Init and removed only in OnDestroy, so the callback stays active
        /// between showings; _OnNotifyBuyItemResult filters out results for other items.
        /// </summary>
        private void _InitListener()
        {
            GameStoreStrategy.AddBuyGameStoreItemResultCallback(_OnNotifyBuyItemResult);
        }

        private void _RemoveListener()
        {
            GameStoreStrategy.RemvoeBuyGameStoreItemResultCallback(_OnNotifyBuyItemResult);
        }
        
        /// <summary>
        /// Receives store purchase results. It ignores results that arrive while the panel is
        /// inactive, while a cloud item is shown, or for a different item ID. A matching result
        /// hides the panel first, then reports success or the error.
        /// </summary>
        private void _OnNotifyBuyItemResult(int id, ErrorData errorData, int iCount)
        {
            if (!gameObject.activeInHierarchy || null == _curStoreItem || id != _curStoreItem.ID)
            {
                return;
            }
            Hide();

            if (null == errorData)
            {//购买成功的提示
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(427), MessageTipType.Default);
            }
            else
            {
                if (errorData.ErrorCode == TSingleton<ChargeSystem>.GetInstance().QuickJumpChargeErrorID)
                {//钻石不足的错误提示，跳转到充值界面
                    TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NormalJumpToCharge, errorData.ErrorDesc);
                }
                else
                {//其他购买的错误提示
                    PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(errorData.ErrorDesc, MessageTipType.Default);
                }
            }
        }
    }
}
