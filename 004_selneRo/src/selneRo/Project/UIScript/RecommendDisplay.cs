/*
 * Shows up to two recommended shop items and buys one when the player taps it. A UI logic event
 * delivers candidate ids. Ids that already occupy a slot in the active hero's ShopBag are dropped,
 * and the rest are applied after one second by UpdateRecommendInfo. UpdateRecommendInfo compares
 * the new ids with _rList, the ids on screen, and calls Remove and Add on RecommendAniamtion to
 * match. A _rList index is also the slot index that OnBuy receives, so every change to the list
 * must keep the two aligned. Gold from the battle gold listener decides which tip is shown when a
 * purchase is refused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.Combat;
using selneRo.GameLogic.UILogic;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag.ConcreateBag;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.GameLogic.Store.BattleShop;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// the ui for battle shop displayer
    /// </summary>
    public class RecommendDisplay : MonoBehaviour
    {
        private int[] itemIds = new int[2] { -1, -1 };
        private const int DisplayEquipNum = 2;
        private const float AdjustAnimSpeed = 2.3f;
        /// <summary>
        /// Ids currently displayed, where index 0 is the first slot; both UpdateRecommendInfo and
        /// OnBuy keep it in step with the animation.
        /// </summary>
        private List<int> _rList = new List<int>();
        public RecommendAniamtion rAnimation;

        /// <summary>
        /// The price of the item most recently tried in OnBuy, used only to choose the failure tip.
        /// </summary>
        private ItemPriceArg _curItemPriceArg;
        void Start()
        {
            UIHelper.CheckComponent(animation);
            // The gold listener is removed when the battle ends; the other two listeners are
            // removed in OnDestroy.
            UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.Event_UpdateRecommendEquipment, OnNotifyRecommendEquipment);
            LevelEventManager.GetInstance().AddBattleGoldListener(OnBattleGoldChanged);
            LevelEventManager.GetInstance().AddEventListener(LevelEventDefine.BattleEnd, OnBattleEnd);
			// Tapping a displayed item calls OnBuy with its slot index.
			rAnimation._onBuy = OnBuy;
			if (rAnimation != null && rAnimation.transform.FindChild("ButtonClose") != null)
			{
				GameObject closeButton = rAnimation.transform.FindChild("ButtonClose").gameObject;
				if (closeButton != null)
				{
					UIEventListener.Get(closeButton).onClick = closeGoButtonClick;
				}
			}

        }

        void closeGoButtonClick(GameObject go)
        {
			rAnimation.gameObject.SetActive(false);
        }
        void openGoButton()
        {
			if(null != rAnimation && !rAnimation.gameObject.activeSelf)
			{
				rAnimation.gameObject.SetActive(true);
			}
        }
        /// <summary>
        /// Stays -1 until the first gold notification, so a refused purchase before then compares
        /// as less than any non-negative price.
        /// </summary>
        private int _curOwnedMoney = -1;

        /// <summary>
        /// i is a slot index, and an out-of-range index is ignored. The owner character must pass
        /// CheckBuyBattleShopItem. On success the slot's buy animation plays, the id leaves _rList
        /// and the buy request is sent.
        /// </summary>
        void OnBuy(int i)
        {
            if (_rList == null || i >= _rList.Count)
                return;

            int itemId = _rList[i];

            _curItemPriceArg = BattleShopManager.GetInstance().GetItemSellPrice(itemId, BvEventProcess.Instance.CurActiveHero.InstanceID, null);
            bool isOverCond = CombatStrategy.GetInstance().EventProcesser.CheckBuyBattleShopItem(DynamicCharactorMgr.GetInstance().FindCharactor(BvEventProcess.Instance.CurActiveHero.OwnerID), itemId);
            if (isOverCond)
            {
                var item = BattlePropManager.GetInstance().GetData(_rList[i]);
                rAnimation.BuyEquip(i, item.Icon, 0);

                // Remove drops the first matching value, which with distinct ids is slot i; later
                // slots shift down to match the animation.
                _rList.Remove(_rList[i]);

                CombatStrategy.GetInstance().EventProcesser.RequestBuyBattleShopItem(DynamicCharactorMgr.GetInstance().FindCharactor(BvEventProcess.Instance.CurActiveHero.OwnerID), itemId);
            }
            else
            {
                // When gold is below the gold price, tip 553 is shown; otherwise tip 257 is shown
                // for any other refusal.
                if (_curOwnedMoney < _curItemPriceArg.GoldPrice)
                {
                    BattleViewTips.Instance.OutputTips(BattleViewTips.TipsSource.Default, UIHelper.getString(553), Color.red);
                }
                else
                {
                    BattleViewTips.Instance.OutputTips(BattleViewTips.TipsSource.Default, UIHelper.getString(257), Color.red);
                }
            }
        }

        void OnBattleGoldChanged(int cur, int last)
        {
            _curOwnedMoney = cur;
        }

        void OnDestroy()
        {
            UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.Event_UpdateRecommendEquipment, OnNotifyRecommendEquipment);
            LevelEventManager.GetInstance().RemoveEventListener(LevelEventDefine.BattleEnd, OnBattleEnd);
        }

        private void OnBattleEnd(object raiser, System.EventArgs e)
        {
            // Only the gold listener is detached here, so later gold changes no longer update
            // _curOwnedMoney.
            LevelEventManager.GetInstance().RemoveBattleGoldListener(OnBattleGoldChanged);
        }

        private void OnNotifyRecommendEquipment(object param)
        {
            // Payloads that are not an integer list are ignored.
            IList<int> equipList = param as IList<int>;
            if (equipList == null)
            {
                return;
            }

            var bag = BattlePlayerBagManager.GetInstance().GetPlayerBag(BvEventProcess.Instance.CurActiveHero.OwnerID, BattleBagType.ShopBag);
            if (bag == null)
            {
                return;
            }

            var recommendEquipes = new List<int>();

            //1. recommend equipemt is in shop
            for (int i = 0; i < equipList.Count; i++)
            {
                // FindSlotByFun returns an enumerator, and a false MoveNext means no slot holds
                // this id, so only ids absent from the bag are kept.
                var foundSlots = bag.FindSlotByFun(slot => slot.PropItem != null && slot.PropItem.ID == equipList[i]);
                if (!foundSlots.MoveNext())
                {
                    recommendEquipes.Add(equipList[i]);
                }
            }

            // The panel reopens on every update, even after the close button hid it.
            openGoButton();
            // The filtered list is applied after a one-second delay.
            StartCoroutine(UpdateRecommendInfo(1.0f, recommendEquipes));
        }

        /// <summary>
        /// Each branch issues enough Remove calls to drop the items no longer shown and adds the
        /// new ones. When two items are added, equipList[1] is always added before equipList[0].
        /// _rList is then rewritten to the new ids, for example [A,B] with new [A,C] gives two
        /// removes, adds C then A, and ends as [A,C].
        /// </summary>
        private IEnumerator UpdateRecommendInfo(float t, IList<int> equipList)
        {
            yield return new WaitForSeconds(t);

            if (equipList.Count > 1)
            {
                if (_rList.Count > 1)
                {
                    if (_rList[0] == equipList[0])
                    {
                        if (_rList[1] != equipList[1])
                        {
                            rAnimation.Remove();
                            rAnimation.Remove();

                            var prop1 = BattlePropManager.GetInstance().GetData(equipList[1]);
                            if (prop1 != null)
                            {
                                rAnimation.Add(prop1.Icon);
                            }
                            var prop = BattlePropManager.GetInstance().GetData(equipList[0]);
                            if (prop != null)
                            {
                                rAnimation.Add(prop.Icon);
                            }
                        }
                    }
                    else if (_rList[1] == equipList[1])
                    {
                        rAnimation.Remove();

                        var prop = BattlePropManager.GetInstance().GetData(equipList[0]);
                        if (prop != null)
                        {
                            rAnimation.Add(prop.Icon);
                        }
                    }
                    else if (_rList[0] == equipList[1])
                    {
                        var prop = BattlePropManager.GetInstance().GetData(equipList[0]);
                        if (prop != null)
                        {
                            rAnimation.Add(prop.Icon);
                        }
                    }
                    else
                    {
                        var prop1 = BattlePropManager.GetInstance().GetData(equipList[1]);
                        if (prop1 != null)
                        {
                            rAnimation.Add(prop1.Icon);
                        }
                        var prop = BattlePropManager.GetInstance().GetData(equipList[0]);
                        if (prop != null)
                        {
                            rAnimation.Add(prop.Icon);
                        }
                    }
                    _rList[0] = equipList[0];
                    _rList[1] = equipList[1];
                }
                else if (_rList.Count == 1)
                {
                    // The single shown item becomes the second one, so only the new first item is
                    // added and inserted ahead of it.
                    if (_rList[0] == equipList[1])
                    {
                        var prop = BattlePropManager.GetInstance().GetData(equipList[0]);
                        if (prop != null)
                        {
                            rAnimation.Add(prop.Icon);
                        }

                        _rList.Insert(0, equipList[0]);
                    }
                    else
                    {
                        var prop1 = BattlePropManager.GetInstance().GetData(equipList[1]);
                        if (prop1 != null)
                        {
                            rAnimation.Add(prop1.Icon);
                        }
                        var prop = BattlePropManager.GetInstance().GetData(equipList[0]);
                        if (prop != null)
                        {
                            rAnimation.Add(prop.Icon);
                        }

                        // The list is rebuilt so that its order matches the two items just added.
                        _rList.Clear();
                        _rList.Add(equipList[0]);
                        _rList.Add(equipList[1]);
                    }
                }
                else
                {
                    var prop1 = BattlePropManager.GetInstance().GetData(equipList[1]);
                    if (prop1 != null)
                    {
                        rAnimation.Add(prop1.Icon);
                    }
                    var prop = BattlePropManager.GetInstance().GetData(equipList[0]);
                    if (prop != null)
                    {
                        rAnimation.Add(prop.Icon);
                    }

                    _rList.Add(equipList[0]);
                    _rList.Add(equipList[1]);
                }
            }
            else if (equipList.Count > 0)
            {
                if (_rList.Count > 1)
                {
                    // For example, [A,B] with new [B] removes once; _rList becomes [B,B], and
                    // Remove then drops the first B, leaving [B].
                    if (_rList[1] == equipList[0])
                    {
                        rAnimation.Remove();
                    }
                    else
                    {
                        rAnimation.Remove();
                        rAnimation.Remove();
                        var prop = BattlePropManager.GetInstance().GetData(equipList[0]);
                        if (prop != null)
                        {
                            rAnimation.Add(prop.Icon);
                        }
                    }
                    _rList[0] = equipList[0];
                    _rList.Remove(_rList[1]);
                }
                else if (_rList.Count == 1)
                {
                    // An unchanged single item needs no animation.
                    if (_rList[0] != equipList[0])
                    {
                        rAnimation.Remove();
                        var prop = BattlePropManager.GetInstance().GetData(equipList[0]);
                        if (prop != null)
                        {
                            rAnimation.Add(prop.Icon);
                        }
                        _rList[0] = equipList[0];
                    }
                }
                else
                {
                    var prop = BattlePropManager.GetInstance().GetData(equipList[0]);
                    if (prop != null)
                    {
                        rAnimation.Add(prop.Icon);
                    }
                    _rList.Add(equipList[0]);
                }
            }
            else
            {
                // With no candidates, both slots are removed and the list is emptied.
                rAnimation.Remove();
                rAnimation.Remove();
                _rList.Clear();
            }
        }

        private List<int> _curRecommendItems = new List<int>();
        private void OnClick(GameObject go)
        {
            var slotId = 0;
            switch (go.name)
            {
                case "Equipment1":
                    slotId = 0;
                    break;
                case "Equipment2":
                    slotId = 1;
                    break;
                default:
                    return;
            }

            print("RequestBuy " + slotId);

            if (_curRecommendItems.Count > slotId)
            {
            }
        }
        
        /// <summary>
        /// Copies the enabled flag from the XData component and gets or adds RecommendAniamtion on
        /// its referenced object, so that Start finds rAnimation set.
        /// </summary>
        void Awake()
        {
            var shop = GetComponent<XDataRecommendDisplay>();
            if (shop != null)
            {
                enabled = shop.enabled;
                if(shop.rAnimation != null)
                {
                    rAnimation = shop.rAnimation.gameObject.GetComponent<RecommendAniamtion> ();
                    if(rAnimation == null )
                    {
                        rAnimation = shop.rAnimation.gameObject.AddComponent<RecommendAniamtion> ();
                    }
                }
            }
        }
    }
}
