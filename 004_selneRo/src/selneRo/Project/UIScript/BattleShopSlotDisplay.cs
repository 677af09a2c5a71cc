/*
 * Drives one cell of the battle shop grid. It reads its row and column from the names of its
 * parent and its own transform. For each shop category it finds which item sits at that cell in
 * the current map's show list, then displays the item's icon, name and price. Click, double-click,
 * category changes, gold changes, bag changes, battle start and end, and the super-item buy state
 * all feed into the same refresh of price, affordability and ownership marks. Awake wires
 * references and listeners and shows the Weapon category, and Start then registers the slot by row
 * and column. The bag used for ownership checks is static, so every slot shares it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using selneRo.GameLogic.Store.BattleShop;
using selneRo.Project.Assets.Scripts.DataManager.Item;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag.ConcreateBag;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag;

using galvaTra.Charactor;

namespace selneRo.Project.UIScript
{
    public class BattleShopSlotDisplay : MonoBehaviour
    {
        /// <summary>
        /// Number of categories that _InitNoneRcmdSlotItems walks; each index 0 to 5 maps to one
        /// ShopItemClass in its switch, and an index with no case hits the default branch, which
        /// returns out of the whole method.
        /// </summary>
        private const int ItemTypeCount = 6;
        /// <summary>
        /// Clip name looked up inside canBuyItemAnim; Awake logs an error when the Animation has no
        /// clip by this name, and SetCanBuyState addresses the clip state by it.
        /// </summary>
        private const string strCanBuyItemAnim = "CanBuyItem";
        /// <summary>
        /// SetCanBuyState plays the clip forward for a buyable item only while itemAlphaCtrl.alpha
        /// is below this value.
        /// </summary>
        private const float MaxAlpha = 0.9f;
        /// <summary>
        /// For an item that can't be bought, the clip is reset to time 0 only while alpha is above
        /// this value, unless it is the first time.
        /// </summary>
        private const float MinAlpha = 0.7f;

        /// <summary>
        /// Holds the visible slot content; _HideItemInfo turns it off for an empty slot, and Awake
        /// attaches the click and double-click handlers to it.
        /// </summary>
        public GameObject objComponentRoot;
        
        public UISprite sprItemIcon;
        public UISprite sprFrameIcon;
        public UILabel lbItemName;

        public GameObject objOnePriceNode;
        public UILabel lbItemPrice;

        public GameObject objTwoPriceNode;
        public UILabel lbFirstPrice;
        public UISprite sprSecondPriceIcon;
        public UILabel lbSecondPrice;

        /// <summary>
        /// Passed with each selection so the selection system can highlight this slot.
        /// </summary>
        public UIItemSelectState objSelectHighLight;

        /// <summary>
        /// canBuyItemAnim is played or sampled by SetCanBuyState. buyItemAnim is played by
        /// _OnRequestBuyItem when a buy request names this slot's item.
        /// </summary>
        public Animation canBuyItemAnim;
        public Animation buyItemAnim;

        /// <summary>
        /// checkMark_solid is turned on or off by UpdateOwnState from the bag contents.
        /// checkMark_empty is turned on by DrawEmptyCheckMark only while the solid mark is off.
        /// </summary>
        public GameObject checkMark_solid;
        public GameObject checkMark_empty;

        /// <summary>
        /// Only its alpha is read, to decide whether the can-buy clip needs to be played or reset.
        /// </summary>
        public UIWidget itemAlphaCtrl;

        //cached component
        private Transform _cachedTrans;
        /// <summary>
        /// Fetches the transform once and returns the cached reference afterwards.
        /// </summary>
        public Transform CachedTransform
        {
            get
            {
                if (null == _cachedTrans)
                {
                    _cachedTrans = this.transform;
                }
                return _cachedTrans;
            }
        }
        
        //////////////////////////////////////////////////////////////////////////
        //slot arg
        private int _slotRowIndex;
        /// <summary>
        /// Parsed from transform names in InitSlotRowColumn; a name that isn't an integer leaves 0.
        /// They index the show list and key the registration with BattleShopUIHelper.
        /// </summary>
        private int _slotColumnIndex;

        //////////////////////////////////////////////////////////////////////////
        private int _curShowItemID = -1;
        /// <summary>
        /// -1 means nothing is shown; _ShowItemInfo, UpdateCurrentPrice, UpdateOwnState and
        /// OnDoubleClickSlot all treat any value of 0 or below as empty.
        /// </summary>
        public int ItemID { get { return _curShowItemID; } }
        /// <summary>
        /// Category-to-item cache built by InitItems; it stays null until the first category
        /// change, and a category missing from it forces a rebuild.
        /// </summary>
        private Dictionary<ShopItemData.ShopItemClass, ShopSlotArg> _cachedNoneRcmdItems = null;
        
        /// <summary>
        /// Price of the shown item. Awake sets GoldPrice to -1, so UpdateCanBuyState skips the slot
        /// until UpdateCurrentPrice fetches a real price.
        /// </summary>
        private ItemPriceArg _curItemPriceArg;
        public bool canBuy { get; private set; }

        /// <summary>
        /// Gold and first-price labels use this colour when gold covers GoldPrice; the second-price
        /// label uses EnoughDiamondColor when credit or god power suffices, and both fall back to
        /// NotEnoughMoneyColor.
        /// </summary>
        private static Color EnoughGoldColor = new Color(0.807843f, 0.611764f, 0.019607f);
        private static Color EnoughDiamondColor = Color.white;
        private static Color NotEnoughMoneyColor = Color.red;

        /// <summary>
        /// Last gold amount from OnBattleGoldChanged; -1 until the first report, which keeps
        /// UpdateCanBuyState from deciding before gold is known.
        /// </summary>
        private int _curOwnedMoney = -1;
        
        /// <summary>
        /// Makes the first not-buyable state sample the clip at time 0 whatever the current alpha;
        /// SetCanBuyState then clears it.
        /// </summary>
        private bool _firstShow = true;
        /// <summary>
        /// Set by UpdateOwnState and read through _HasItem to decide whether empty marks are drawn.
        /// </summary>
        private bool _hasItem;

        /// <summary>
        /// Optional component on the same object; when it is absent, _HasLine is false and no empty
        /// marks are drawn from this slot.
        /// </summary>
        private ShopItemDrawLineCtrl _drawLineCtrl;

        /// <summary>
        /// Assigned by getBattleEye and read right after it in OnDoubleClickSlot's condition.
        /// </summary>
        private PlayerBag mPack = null;
        //////////////////////////////////////////////////////////////////////////
        private int _hostHeroInstanceId = -1;
        /// <summary>
        /// _hostHeroInstanceId stays -1 until battle start finds an active hero, and OnDestroy
        /// removes the bag listener only when it was set. _hostHeroBag is static: the first slot to
        /// see battle start fills it, and every slot reads it.
        /// </summary>
        private static PlayerBag _hostHeroBag = null;
        /// <summary>
        /// Shared sound ID played on both click and double-click of any slot.
        /// </summary>
        public static int ClickSlotSoundID = 0;
        public bool actived { get { return this.gameObject.activeInHierarchy; } }
        
        //////////////////////////////////////////////////////////////////////////
        // logic
        private void Awake()
        {
            // When an XDataBattleShopSlotDisplay sits on the same object, its references replace
            // the inspector fields, and its enabled flag becomes this component's enabled flag.
            XDataBattleShopSlotDisplay xDataComp = this.GetComponent<XDataBattleShopSlotDisplay>();
            if (xDataComp != null)
            {
                this.enabled = xDataComp.enabled;
                objComponentRoot = xDataComp.objComponentRoot;
                sprItemIcon = xDataComp.sprItemIcon;
                sprFrameIcon = xDataComp.sprFrameIcon;
                lbItemName = xDataComp.lbItemName;
                objOnePriceNode = xDataComp.objOnePriceNode;
                lbItemPrice = xDataComp.lbItemPrice;
                objTwoPriceNode = xDataComp.objTwoPriceNode;
                lbFirstPrice = xDataComp.lbFirstPrice;
                sprSecondPriceIcon = xDataComp.sprSecondPriceIcon;
                lbSecondPrice = xDataComp.lbSecondPrice;
                // Reuses a UIItemSelectState already on the highlight object or adds one, so the
                // field holds that component whenever a source object is given.
                if (xDataComp.objSelectHighLight != null)
                {
                    objSelectHighLight = xDataComp.objSelectHighLight.gameObject.GetComponent<UIItemSelectState>();
                    if(objSelectHighLight == null)
                    {
                        objSelectHighLight = xDataComp.objSelectHighLight.gameObject.AddComponent<UIItemSelectState>();
                    }
                }
                canBuyItemAnim = xDataComp.canBuyItemAnim;
                buyItemAnim = xDataComp.buyItemAnim;

                checkMark_solid = xDataComp.checkMark_solid;
                checkMark_empty = xDataComp.checkMark_empty;
                itemAlphaCtrl = xDataComp.itemAlphaCtrl;
            }
            
            // Negative price marks "no price yet" for UpdateCanBuyState.
            _curItemPriceArg.GoldPrice = -1;
            _curItemPriceArg.DiamondPrice = -1;

            _drawLineCtrl = this.gameObject.GetComponent<ShopItemDrawLineCtrl>();

            UIHelper.CheckComponent(objComponentRoot);
            UIHelper.CheckComponent(sprItemIcon);
            UIHelper.CheckComponent(lbItemName);
            UIHelper.CheckComponent(lbItemPrice);
            UIHelper.CheckComponent(objSelectHighLight);
            UIHelper.CheckComponent(canBuyItemAnim);
            UIHelper.CheckComponent(buyItemAnim);
            UIHelper.CheckComponent(checkMark_solid);
            UIHelper.CheckComponent(checkMark_empty);

            // Animation's string indexer gives null when no clip of that name exists; the error is
            // only logged, and Awake continues.
            if (null == canBuyItemAnim[strCanBuyItemAnim])
            {
                Debug.LogError(UIHelper.getString(250));
            }

            UIEventListener.Get(objComponentRoot).onClick += OnClickSlot;
            UIEventListener.Get(objComponentRoot).onDoubleClick += OnDoubleClickSlot;

            // The row and column must be parsed before the category call below, because it builds
            // the item cache from them; Weapon is the category shown at start.
            InitSlotRowColumn();
            InitEvent();
            _OnNotifyChangeItemType(ShopItemData.ShopItemClass.Weapon);
        }

        private void Start()
        {
            // Runs after this slot's Awake, so the row and column used as the key are already
            // parsed.
            BattleShopUIHelper.GetInstance().AddSlot(_slotRowIndex, _slotColumnIndex, this);
        }

        private void InitSlotRowColumn()
        {
            // TryParse writes 0 on failure. For example, parent "2" and self "3" give row 2 and
            // column 3.
            int.TryParse(this.CachedTransform.parent.name, out _slotRowIndex);
            int.TryParse(this.CachedTransform.name, out _slotColumnIndex);
        }

        private void InitEvent()
        {
            // The gold listener and the super-item state listener are not added here;
            // OnBattleStartStateChanged adds them once the battle has started.
            UIEventManager.Instance.AddEventListener(UIEventDefine.NormalEvent.BattleShop_NotifyChangeItemType, _OnNotifyChangeItemType);

            LevelInfoManager.GetInstance().m_BattleStarted.AddListener(OnBattleStartStateChanged);
            LevelEventManager.GetInstance().AddEventListener(LevelEventDefine.GameEnd, OnBattleEnd);

            UIEventManager.Instance.AddEventListener(UIEventDefine.NormalEvent.BattleShop_OnDrawLineFinish, _OnDrawLineFinish);

            UIEventManager.Instance.AddEventListener(UIEventDefine.NormalEvent.BattleShop_RequestBuyItem, _OnRequestBuyItem);

            UIEventManager.Instance.AddEventListener(UIEventDefine.NormalEvent.BattleShop_ShowPanel, _OnShowBattleShopPanel);
        }

        /// <summary>
        /// Removes every listener this class may add, including those added at battle start and the
        /// per-hero bag listener.
        /// </summary>
        private void OnDestroy()
        {
            UIEventManager.Instance.RemoveEventListener(UIEventDefine.NormalEvent.BattleShop_NotifyChangeItemType, _OnNotifyChangeItemType);

            LevelEventManager.GetInstance().RemoveEventListener(LevelEventDefine.GameEnd, OnBattleEnd);

            LevelInfoManager.GetInstance().m_BattleStarted.RemoveListener(OnBattleStartStateChanged);
            LevelEventManager.GetInstance().RemoveBattleGoldListener(OnBattleGoldChanged);
            BattleShopCanNotBuyItemMgr.GetInstance().BuySuperItemStateValue.RemoveListener(OnCanBuySuperItemStateChanged);

            UIEventManager.Instance.RemoveEventListener(UIEventDefine.NormalEvent.BattleShop_OnDrawLineFinish, _OnDrawLineFinish);

            if (_hostHeroInstanceId != -1)
            {
                BattlePlayerBagManager.GetInstance().RemoveBattleBagSlotChangeListener(_hostHeroInstanceId, OnBagSlotItemChanged);
            }

            UIEventManager.Instance.RemoveEventListener(UIEventDefine.NormalEvent.BattleShop_RequestBuyItem, _OnRequestBuyItem);
            
            UIEventManager.Instance.RemoveEventListener(UIEventDefine.NormalEvent.BattleShop_ShowPanel, _OnShowBattleShopPanel);

            // Because the bag is static, clearing it here affects every slot: UpdateOwnState
            // returns early for all of them until a battle-start handler assigns it again.
            if (_hostHeroBag != null)
            {
                _hostHeroBag = null;
            }
        }

        /// <summary>
        /// Acts only when the state turns true, and unsubscribes itself first, so hero binding runs
        /// once per slot. With no active hero at that moment, the slot gets no bag listener and
        /// _hostHeroInstanceId stays -1; the gold and super-item listeners are added either way.
        /// </summary>
        private void OnBattleStartStateChanged(bool cur, bool last)
        {
            if (cur)
            {
                LevelInfoManager.GetInstance().m_BattleStarted.RemoveListener(OnBattleStartStateChanged);

                if (BvEventProcess.Instance.CurActiveHero != null)
                {
                    BattlePlayerBagManager.GetInstance().AddBattleBagSlotChangeListener(BvEventProcess.Instance.CurActiveHero.InstanceID, OnBagSlotItemChanged);
                    if (_hostHeroBag == null)
                    {
                        _hostHeroBag = BattlePlayerBagManager.GetInstance().GetPlayerBag(BvEventProcess.Instance.CurActiveHero.InstanceID, BattleBagType.BATTLE_PACK_TYPE_LOCAL_FIRST);
                    }
                    _hostHeroInstanceId = BvEventProcess.Instance.CurActiveHero.InstanceID;
                }

                LevelEventManager.GetInstance().AddBattleGoldListener(OnBattleGoldChanged);
                BattleShopCanNotBuyItemMgr.GetInstance().BuySuperItemStateValue.AddListener(OnCanBuySuperItemStateChanged);
            }
        }
        
        /// <summary>
        /// Drops the gold and super-item listeners; the bag-change listener stays until OnDestroy.
        /// </summary>
        private void OnBattleEnd(object raiser, System.EventArgs e)
        {
            BattleShopCanNotBuyItemMgr.GetInstance().BuySuperItemStateValue.RemoveListener(OnCanBuySuperItemStateChanged);

            LevelEventManager.GetInstance().RemoveBattleGoldListener(OnBattleGoldChanged);
        }

        /// <summary>
        /// Loads the active hero's EYE bag into mPack and adds up ItemCount over slots holding
        /// equipment of the remote-eye subclass, skipping null slots. Slots with counts 2 and 1
        /// give 3, which returns true. It reads CurActiveHero directly, so an active hero must
        /// exist when it is called.
        /// </summary>
        private bool getBattleEye()
        {
            int eyeCount = 0;
            mPack = BattlePlayerBagManager.GetInstance().GetPlayerBag(BvEventProcess.Instance.CurActiveHero.InstanceID, BattleBagType.BATTLE_PACK_TYPE_EYE);
            for(int i=0; i<mPack.Count(); i++)
            {
                PlayerBagSlot slot = mPack.getSlot(i);
                if(slot == null)
                {
                    continue;
                }
                if (slot.PropItem != null && slot.ItemCount > 0 && slot.PropItem.ClassType == selneRo.Project.Assets.Scripts.Prop.GameProp.PropClassType.PROP_CLASS_EQUIPMENT && slot.PropItem.SubClass == (int)selneRo.Project.Assets.Scripts.Prop.GameProp.PropSubClassEquipment.EQUIP_REMOTE_EYE_TYPE)
                {        
                    eyeCount += slot.ItemCount;
                }
            }
            if(eyeCount >= 3)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Selects the slot's item without buying; an empty slot passes its -1 ID.
        /// </summary>
        private void OnClickSlot(GameObject go)
        {
            BattleShopDefines.SelectItemParam arg = new BattleShopDefines.SelectItemParam();
            arg.belongType = BattleShopDefines.ItemBelongType.ShopItem;
            arg.ItemTemplateID = _curShowItemID;
            arg.selectItemHighLight = objSelectHighLight;
            BattleShopSelection.SelectItem(arg);

            cybeZo.TSingleton<galvaTra.Audio.AudioController>.GetInstance().PlayAudio(ClickSlotSoundID);
        }

        private void OnDoubleClickSlot(GameObject go)
        {
            // Blocks the purchase with a tip when the EYE bag holds three or more remote-eye items
            // and its first slot holds this very item. Short-circuit order matters here:
            // getBattleEye runs first and assigns mPack for the checks after it.
            if(getBattleEye() && mPack != null && mPack.getSlot(0) != null && mPack.getSlot(0).PropItem != null && mPack.getSlot(0).PropItem.ID == _curShowItemID)
            {
                BattleViewTips.Instance.OutputTips(BattleViewTips.TipsSource.Default, UIHelper.getString(3012), Color.red);
                return;
            }
            // Selection still happens on a double-click, so the highlight moves even when no buy
            // request follows.
            BattleShopDefines.SelectItemParam arg = new BattleShopDefines.SelectItemParam();
            arg.belongType = BattleShopDefines.ItemBelongType.ShopItem;
            arg.ItemTemplateID = _curShowItemID;
            arg.selectItemHighLight = objSelectHighLight;
            BattleShopSelection.SelectItem(arg);            
            
            int tmpItemId = _curShowItemID;

            // A request is sent only for a real item and an existing active hero; the click sound
            // plays in every case that gets past the eye check.
            if (tmpItemId > 0 && BvEventProcess.Instance.CurActiveHero != null)
            {
                BvEventProcess mBvProcess = BvEventProcess.Instance;
                // Every slot receives this event, but only the one whose _curShowItemID matches
                // plays buyItemAnim.
                UIEventManager.Instance.RaiseEvent(UIEventDefine.NormalEvent.BattleShop_RequestBuyItem, tmpItemId);

                //购买物品
                if (mBvProcess.CurActiveHero.InstanceID != mBvProcess.CurActiveHero.OwnerID)
                {
                    // When the active hero's InstanceID differs from its OwnerID, the purchase is
                    // made for the character found by OwnerID; otherwise it is made for the active
                    // hero itself.
                    cybeZo.TSingleton<selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.Combat.CombatStrategy>.GetInstance().EventProcesser.RequestBuyBattleShopItem(
                    selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor.DynamicCharactorMgr.GetInstance().FindCharactor(mBvProcess.CurActiveHero.OwnerID), tmpItemId);
                }
                else
                {
                    cybeZo.TSingleton<selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.Combat.CombatStrategy>.GetInstance().EventProcesser.RequestBuyBattleShopItem(mBvProcess.CurActiveHero, tmpItemId);
                }

                // Counts this purchase against the auto-buy budget.
                SetIsAutoBuyEquip();
            }

            cybeZo.TSingleton<galvaTra.Audio.AudioController>.GetInstance().PlayAudio(ClickSlotSoundID);
        }

        /// <summary>
        /// Runs only while auto-buy is on and only in the map modes listed below. It reads the
        /// remaining auto-buy count from system settings, decrements it, and either saves the new
        /// value or switches auto-buy off.
        /// </summary>
        private void SetIsAutoBuyEquip()
        {
            // 自动继续购买装备功能开启时
            if (DefaultSettingDefine.IsAutoBuyEquip)
            {
                if (DefaultSettingDefine.IsAutoBuyEquip)
                {
                    // Mode test relies on enum order: any mode before DarkForest except None
                    // counts, and Dishnr and Tutorial are added explicitly.
                    if ((cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager>.GetInstance().MapMode < selneRo.Project.Assets.Scripts.DataManager.Combat.CombatMapMode.DarkForest
                        && cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager>.GetInstance().MapMode != selneRo.Project.Assets.Scripts.DataManager.Combat.CombatMapMode.None)
                        || (cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager>.GetInstance().MapMode == selneRo.Project.Assets.Scripts.DataManager.Combat.CombatMapMode.Dishnr)
                        || (cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager>.GetInstance().MapMode == selneRo.Project.Assets.Scripts.DataManager.Combat.CombatMapMode.Tutorial))
                    {
                        // The count is stored as a float. A value of 3 becomes 2 and is saved; a
                        // value of 1 becomes 0, which is below float.Epsilon, so AutoBuyEquip is
                        // saved as 0, the flag is cleared and a red tip is shown.
                        float curCircleTimes = cybeZo.TSingleton<selneRo.GameLogic.Others.SystemSettingManager>.GetInstance().GetSettingValue(selneRo.GameLogic.Others.SettingDefine.AutoBuyEquipTimes);
                        curCircleTimes--;

                        if (curCircleTimes < float.Epsilon)
                        {
                            DefaultSettingDefine.IsAutoBuyEquip = false;
                            cybeZo.TSingleton<selneRo.GameLogic.Others.SystemSettingManager>.GetInstance().SaveSetting(selneRo.GameLogic.Others.SettingDefine.AutoBuyEquip, 0);
                            BattleViewTips.Instance.OutputTips(BattleViewTips.TipsSource.Default, UIHelper.getString(1145), Color.red);
                        }
                        else
                        {
                            cybeZo.TSingleton<selneRo.GameLogic.Others.SystemSettingManager>.GetInstance().SaveSetting(selneRo.GameLogic.Others.SettingDefine.AutoBuyEquipTimes, curCircleTimes);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces any previous cache with a fresh dictionary and refills all categories.
        /// </summary>
        private void InitItems()
        {
            _cachedNoneRcmdItems = new Dictionary<ShopItemData.ShopItemClass, ShopSlotArg>();

            _InitNoneRcmdSlotItems(_slotRowIndex, _slotColumnIndex, _cachedNoneRcmdItems);
        }

        /// <summary>
        /// Adds one ShopSlotArg per category and sets its ItemID to the entry at
        /// [slotRow][slotColumn] of that category's show list. A category whose list, line or
        /// column is missing keeps the entry with the ItemID ShopSlotArg was constructed with. With
        /// no show list for the map, the method returns before adding anything.
        /// </summary>
        static void _InitNoneRcmdSlotItems(int slotRow, int slotColumn, Dictionary<ShopItemData.ShopItemClass, ShopSlotArg> cachedItems)
        {
            if (null == cachedItems)
            {
                return;
            }

            // The show list depends on the current map ID, so the items per cell follow the map.
            selneRo.DataManager.Item.BattleShowList battleShowList = cybeZo.TSingleton<selneRo.DataManager.Item.BattleShopShowListMgr>.GetInstance().GetMapBattleShowList(LevelInfoManager.GetInstance().CurrentMapID);
            if (null == battleShowList)
            {
                return;
            }
            for (int itemTypeIndex = 0; itemTypeIndex < ItemTypeCount; itemTypeIndex++)
            {
                ShopItemData.ShopItemClass showItemClass = ShopItemData.ShopItemClass.None;
                switch (itemTypeIndex)
                {
                    case 0:
                        showItemClass = ShopItemData.ShopItemClass.Weapon;
                        break;
                    case 1:
                        showItemClass = ShopItemData.ShopItemClass.Armor;
                        break;
                    case 2:
                        showItemClass = ShopItemData.ShopItemClass.Jewelry;
                        break;
                    case 3:
                        showItemClass = ShopItemData.ShopItemClass.Consumable;
                        break;
                    case 4:
                        showItemClass = ShopItemData.ShopItemClass.Other;
                        break;
                    case 5:
                        showItemClass = ShopItemData.ShopItemClass.ProduceConsumable;
                        break;
                    // Can't be reached while ItemTypeCount is 6.
                    default: return;
                }

                ShopSlotArg tmpDat = new ShopSlotArg();
                // Each class appears once in the switch and the dictionary comes fresh from
                // InitItems, so Add never meets a duplicate key.
                cachedItems.Add(showItemClass, tmpDat);
                selneRo.DataManager.Item.BattleShowListData showList = null;
                // The weapon list is chosen by the first selected hero's ID, or by 0 when no hero
                // is selected.
                if(showItemClass == ShopItemData.ShopItemClass.Weapon)
                {
                    int charId = 0;
                    if(cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.UserData>.GetInstance().selectedheroList != null && cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.UserData>.GetInstance().selectedheroList.Count>0)
                    {
                        charId = cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.UserData>.GetInstance().selectedheroList[0];
                    }
                    showList = battleShowList.GetPrepareBattleShowListData(ShopItemData.ShopItemClass.Weapon, charId);
                }
                else
                {
                    showList = battleShowList.GetShowListData(showItemClass, 0);
                }  
                
                if (null == showList)
                {
                    continue;
                }

                // The row picks a line of item IDs and the column picks an entry in that line.
                IList<int> firstLine = showList[slotRow];
                if (null == firstLine)
                {
                    continue;
                }

                // A line holding 4 IDs has columns 0 to 3, so column 4 is skipped.
                if (firstLine.Count <= slotColumn)
                {
                    continue;
                }

                cachedItems[showItemClass].ItemID = firstLine[slotColumn];
            }
        }

        /// <summary>
        /// Takes the category as a boxed ShopItemClass; any other value prints the exception
        /// message and returns. A cache miss rebuilds every category, and if the category is still
        /// missing afterwards the slot keeps its current display.
        /// </summary>
        private void _OnNotifyChangeItemType(object param)
        {
            ShopItemData.ShopItemClass itemClass;
            try
            {
                itemClass = (ShopItemData.ShopItemClass)param;
            }
            catch (System.Exception excp)
            {
                MonoBehaviour.print(excp.Message);
                return;
            }

            if (null != _cachedNoneRcmdItems && _cachedNoneRcmdItems.ContainsKey(itemClass))
            {
                _ShowItemInfo(_cachedNoneRcmdItems[itemClass]);
            }
            else
            {
                InitItems();
                if (_cachedNoneRcmdItems.ContainsKey(itemClass))
                {
                    _ShowItemInfo(_cachedNoneRcmdItems[itemClass]);
                }
            }
        }

        /// <summary>
        /// Hides the slot for a null argument, an ID of 0 or below, or an ID with no BattleProp.
        /// Otherwise it shows the root, records the ID and fills the icon and name. The refreshes
        /// run in this order because _UpdateEmptyCheckMark reads the _hasItem flag that
        /// UpdateOwnState has just set.
        /// </summary>
        private void _ShowItemInfo(ShopSlotArg arg)
        {
            if (null == arg || (arg.ItemID <= 0))
            {
                _HideItemInfo();
                return;
            }

            int itemId = arg.ItemID;
            BattleProp propData = BattlePropManager.GetInstance().GetData(itemId);
            if (null == propData)
            {
                Debug.LogError(UIHelper.getString(249));
                _HideItemInfo();
                return;
            }

            objComponentRoot.SetActive(true);
            _curShowItemID = itemId;

            if (null != sprItemIcon)
            {
                sprItemIcon.gameObject.SetActive(true);
                sprItemIcon.spriteName = propData.Icon;
            }
            
            if (null != sprFrameIcon)
            {
                sprFrameIcon.gameObject.SetActive(true);
            }

            if (null != lbItemName)
            {
                lbItemName.text = propData.Name;
            }

            UpdateCurrentPrice();
            UpdateOwnState();

            _UpdateEmptyCheckMark();
        }

        /// <summary>
        /// Resetting the ID to -1 makes the later price and ownership refreshes skip this slot.
        /// </summary>
        private void _HideItemInfo()
        {
            objComponentRoot.SetActive(false);
            _curShowItemID = -1;
        }
        
        /// <summary>
        /// Ignored while the slot is inactive. Otherwise it refreshes price, ownership and empty
        /// marks whichever bag slot changed.
        /// </summary>
        private void OnBagSlotItemChanged(int slotIndex)
        {
            if (null == this.gameObject || (false == this.gameObject.activeInHierarchy))
            {
                return;
            }

            UpdateCurrentPrice();
            UpdateOwnState();
            _UpdateEmptyCheckMark();
        }

        /// <summary>
        /// Needs a price label, a shown item and an active hero; without them the previous price
        /// stays. It fetches the price for the active hero, passes this slot's price widgets to
        /// BattleItemPriceDisplay, and then re-evaluates affordability.
        /// </summary>
        private void UpdateCurrentPrice()
        {
            if (null != lbItemPrice &&
                _curShowItemID > 0 &&
                null != BvEventProcess.Instance.CurActiveHero)
            {
                _curItemPriceArg = cybeZo.TSingleton<BattleShopManager>.GetInstance().GetItemSellPrice(_curShowItemID, BvEventProcess.Instance.CurActiveHero.InstanceID);

                BattleItemPriceDisplay.DispArg dArg = new BattleItemPriceDisplay.DispArg();
                dArg.objOnePriceNode = objOnePriceNode;
                dArg.lbItemPrice = lbItemPrice;
                dArg.objTwoPriceNode = objTwoPriceNode;
                dArg.lbFirstPrice = lbFirstPrice;
                dArg.sprSecondPriceIcon = sprSecondPriceIcon;
                dArg.lbSecondPrice = lbSecondPrice;
                BattleItemPriceDisplay.ShowPrice(dArg, _curItemPriceArg, PriceIconDefine.IconType.Normal);

                UpdateCanBuyState();
            }
        }

        /// <summary>
        /// Records gold first so that UpdateCanBuyState compares against the new amount.
        /// </summary>
        private void OnBattleGoldChanged(int cur, int last)
        {
            _curOwnedMoney = cur;
            UpdateCanBuyState();
        }

        private void OnCanBuySuperItemStateChanged(bool cur, bool last)
        {
            UpdateCanBuyState();
        }
        
        /// <summary>
        /// Decides whether the item is buyable and drives SetCanBuyState. Banned items,
        /// server-blocked items and diamond items without a super-item allowance are unbuyable
        /// whatever money the player has.
        /// </summary>
        private void UpdateCanBuyState()
        {
            // Waits until the slot is active, a price is known and gold has been reported at least
            // once.
            if (false == this.gameObject.activeInHierarchy ||
                _curItemPriceArg.GoldPrice < 0 ||
                _curOwnedMoney < 0)
            {
                return;
            }

            //禁售的物品不判断钱够不够金刚石
            if (BattleShopCanNotBuyItemMgr.GetInstance().IsCanNotBuyItem(_curShowItemID))
            {
                SetCanBuyState(false);
                return;
            }

            // An item blocked by a server notice is unbuyable in the same way as a banned one.
            if (BattleShopCanNotBuyItemMgr.GetInstance().IsServerNotifyCanNotBuyItem(_curShowItemID))
            {
                SetCanBuyState(false);
                return;
            }

            //如果是购买超级道具需要限轮
            if (BattleShopManager.GetInstance().IsDiamondItem(_curShowItemID) && !BattleShopCanNotBuyItemMgr.GetInstance().CanBuySuperItem())
            {
                SetCanBuyState(false);
                return;
            }

            //钱够不够
            bool isGoldEnough = (_curOwnedMoney >= _curItemPriceArg.GoldPrice);
            // Gold must cover GoldPrice, and either credit must cover DiamondPrice or god power
            // must cover GodPowerPrice. With 500 gold against 400 and a DiamondPrice of 0, the
            // item is buyable; with 250 gold against 300, it never is.
            bool haveGodPower = (cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.UserData>.GetInstance().charGodPower >= _curItemPriceArg.GodPowerPrice);
            bool haveDiamond = (cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.UserData>.GetInstance().charCredit >= _curItemPriceArg.DiamondPrice);
            if (isGoldEnough && (haveDiamond || haveGodPower))
            {
                SetCanBuyState(true);
            }
            else    //如果不够钱
            {
                SetCanBuyState(false);
            }
        }

        /// <summary>
        /// Stores the flag, moves the can-buy clip to match it, then recolours the price labels.
        /// </summary>
        private void SetCanBuyState(bool canBuy)
        {
            this.canBuy = canBuy;
            if (canBuy)
            {
                if (itemAlphaCtrl.alpha < MaxAlpha)
                {
                    // Plays forward without enabling or disabling objects at the end; when alpha
                    // is already at least 0.9, nothing is replayed.
                    ActiveAnimation.Play(canBuyItemAnim, null, AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DoNotDisable);
                }
            }
            else
            {
                // Stopping and then sampling at time 0, with the state enabled only for the
                // sample, poses the object at the clip's first frame without leaving the clip
                // running.
                canBuyItemAnim.Stop();

                if (_firstShow)
                {
                    canBuyItemAnim[strCanBuyItemAnim].time = 0;
                    canBuyItemAnim[strCanBuyItemAnim].enabled = true;
                    canBuyItemAnim.Play();
                    canBuyItemAnim.Sample();
                    canBuyItemAnim[strCanBuyItemAnim].enabled = false;
                    _firstShow = false;
                }
                else if (itemAlphaCtrl.alpha > MinAlpha)
                {
                    canBuyItemAnim[strCanBuyItemAnim].time = 0;
                    canBuyItemAnim[strCanBuyItemAnim].enabled = true;
                    canBuyItemAnim.Sample();
                    canBuyItemAnim[strCanBuyItemAnim].enabled = false;
                }
            }

            UpdatePriceTextColor();
        }
        
        /// <summary>
        /// Repeats the money tests but not the ban checks, so a banned item can show non-red prices
        /// while still being unbuyable. Labels that are missing are skipped.
        /// </summary>
        private void UpdatePriceTextColor()
        {
            bool isGoldEnough = (_curOwnedMoney >= _curItemPriceArg.GoldPrice);

            //钱够不够
            bool haveGodPower = (cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.UserData>.GetInstance().charGodPower >= _curItemPriceArg.GodPowerPrice);
            bool haveDiamond = (cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.UserData>.GetInstance().charCredit >= _curItemPriceArg.DiamondPrice);

            if (lbItemPrice)
            {
                lbItemPrice.color = isGoldEnough ? EnoughGoldColor : NotEnoughMoneyColor;
            }

            if (lbFirstPrice)
            {
                lbFirstPrice.color = isGoldEnough ? EnoughGoldColor : NotEnoughMoneyColor;
            }

            if (haveDiamond || haveGodPower)
            {
                if (lbSecondPrice)
                {
                    lbSecondPrice.color = EnoughDiamondColor;
                }
            }
            else
            {
                if (lbSecondPrice)
                {
                    lbSecondPrice.color = NotEnoughMoneyColor;
                }
            }
        }

        /// <summary>
        /// Searches the shared host bag for a slot holding the shown item with a count above zero.
        /// Without an item or a bag, both _hasItem and the solid mark keep their previous values.
        /// </summary>
        private void UpdateOwnState()
        {
            if (_curShowItemID <= 0 || null == _hostHeroBag)
            {
                return;
            }

            // find item
            IEnumerator itor = _hostHeroBag.FindSlotByFun((slot) =>
            {
                if (null != slot.PropItem && slot.PropItem.ID == _curShowItemID && slot.ItemCount > 0)
                {
                    return true;
                }

                return false;
            });

            // Only the first match is needed, since the question is whether the item is present at
            // all.
            if(itor.MoveNext())
            {
                _hasItem = true;
                checkMark_solid.SetActive(true);
            }
            else
            {
                _hasItem = false;
                checkMark_solid.SetActive(false);
            }
        }

        /// <summary>
        /// Lines may have been redrawn, so the empty marks are recomputed.
        /// </summary>
        private void _OnDrawLineFinish(object param)
        {
            _UpdateEmptyCheckMark();
        }

        /// <summary>
        /// Clears this slot's own empty mark first. Only when the slot has a visible line and the
        /// item is owned does it walk every node reachable through PreNodeList; each of those nodes
        /// shows an empty mark only if its own solid mark is off.
        /// </summary>
        private void _UpdateEmptyCheckMark()
        {
            checkMark_empty.SetActive(false);

            if (false == _HasLine())
            {
                return;
            }

            if (false == _HasItem())
            {
                return;
            }

            for (int lineIndex = 0; lineIndex < _drawLineCtrl.PreNodeList.Count; lineIndex++)
            {
                _DrawPreNodeEmptyCheckMark(_drawLineCtrl.PreNodeList[lineIndex]);
            }
        }

        /// <summary>
        /// True when any of line0, line1 or line2 exists and is active itself.
        /// </summary>
        private bool _HasLine()
        {
            if (null == _drawLineCtrl)
            {
                return false;
            }

            if (_drawLineCtrl.line0 != null && _drawLineCtrl.line0.activeSelf)
            {
                return true;
            }

            if (_drawLineCtrl.line1 != null && _drawLineCtrl.line1.activeSelf)
            {
                return true;
            }

            if (_drawLineCtrl.line2 != null && _drawLineCtrl.line2.activeSelf)
            {
                return true;
            }

            return false;
        }

        private bool _HasItem()
        {
            return _hasItem;
        }

        /// <summary>
        /// Recurses through PreNodeList depth-first. SendMessage calls DrawEmptyCheckMark on the
        /// node's GameObject, and DontRequireReceiver stops it from logging an error when nothing
        /// there handles the message.
        /// </summary>
        static void _DrawPreNodeEmptyCheckMark(ShopItemDrawLineCtrl drawLineCtrl)
        {
            if (null == drawLineCtrl)
            {
                return;
            }

            drawLineCtrl.SendMessage("DrawEmptyCheckMark", SendMessageOptions.DontRequireReceiver);
            for (int lineIndex = 0; lineIndex < drawLineCtrl.PreNodeList.Count; lineIndex++)
            {
                _DrawPreNodeEmptyCheckMark(drawLineCtrl.PreNodeList[lineIndex]);
            }
        }

        /// <summary>
        /// Reached only by name through SendMessage, so renaming it silently stops empty marks from
        /// appearing.
        /// </summary>
        private void DrawEmptyCheckMark()
        {
            if (false == checkMark_solid.activeSelf)
            {
                checkMark_empty.SetActive(true);
            }
        }

        /// <summary>
        /// Empty marks are not recomputed here; only the price and the solid ownership mark are
        /// refreshed.
        /// </summary>
        private void _OnShowBattleShopPanel(object param)
        {
            //处理切换角色
            UpdateCurrentPrice();
            UpdateOwnState();
        }

        /// <summary>
        /// 点击采购按钮
        /// </summary>
        /// <param name="param"></param>
        private void _OnRequestBuyItem(object param)
        {
            // Every slot receives this event. A value that isn't a boxed int is printed and
            // ignored, and only the slot showing that item plays the buy animation.
            int shopItemID = 0;
            try
            {
                shopItemID = (int)param;
            }
            catch (System.Exception excp)
            {
                MonoBehaviour.print(excp);
                return;
            }

            if (shopItemID != _curShowItemID)
            {
                return;
            }

            buyItemAnim.Play();
        }        
    }
}
