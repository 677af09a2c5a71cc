/*
 * Shows one item in a battle shop grid cell, chosen by the current recommend type and the item
 * class named in change-item-type events. Row and column come from the numeric names of the parent
 * and the slot's own transform, and Start registers the slot with BattleShopUIHelper under them.
 * On each class change the slot reads a per-recommend-type cache of ShopSlotArg (built from
 * BattleShopShowListMgr on first use) and either shows icon, name and gold price or hides itself.
 * A click sends the shown id to BattleShopSelection and plays a sound, and a draw-line-finish
 * event asks every predecessor node, recursively, to draw its empty check mark. Listeners added in
 * Awake are removed in OnDestroy.
 */
using selneRo.Project.Assets.Scripts.DataManager.Item;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using galvaTra.Audio;
using cybeZo;

namespace selneRo.Project.UIScript
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using Object = UnityEngine.Object;

	using Item = selneRo.DataManager.Item;
	using ShopItemClass = selneRo.Project.Assets.Scripts.DataManager.Item.ShopItemData.ShopItemClass;

	public class PrepareBattleShopSlotDisplay : MonoBehaviour
	{
        /// <summary>
        /// Number of classes cached per recommend type; indices 0–4 map to EQUIPMENT, GEM,
        /// MATERIAL, CONSUMABLE and QUEST.
        /// </summary>
        private const int ItemTypeCount = 5;

		private int ClickSlotSoundID = 1123; //选中商店槽位镶嵌点
        /// <summary>
        /// -1 means nothing is shown; OnClickSlot sends this value as is, so a hidden slot selects
        /// id -1.
        /// </summary>
        private int _curShowItemID = -1;

        private GameObject objComponentRoot = null;

        private UISprite sprItemIcon = null;
        private UISprite sprFrameIcon = null;
        private UILabel lbItemName = null;
        private UILabel lbItemPrice = null;
		private UIWidget itemAlphaCtrl = null;
		private UIItemSelectState objSelectHighLight = null;
        private ShopItemDrawLineCtrl _drawLineCtrl = null;

        /// <summary>
        /// Cache keyed by recommend type, then item class; entries are only added here, never
        /// replaced or cleared.
        /// </summary>
        private Dictionary<PrepareBattleRecomendType, Dictionary<ShopItemClass, ShopSlotArg>> shopItemData = new Dictionary<PrepareBattleRecomendType, Dictionary<ShopItemClass, ShopSlotArg>>();

        /// <summary>
        /// int.TryParse leaves these at 0 when a transform name is not a number.
        /// </summary>
        private int _slotRowIndex = 0;
        private int _slotColumnIndex = 0;

        private Transform _cachedTrans = null;
        private Transform cachedTransform
        {
            get
            {
                if (null == _cachedTrans)
                {
                    _cachedTrans = transform;
                }

                return _cachedTrans;
            }
        }

        public int ItemID
        {
            get { return _curShowItemID; }
        }

        public Transform CachedTransform
        {
            get { return cachedTransform; }
        }

        /// <summary>
        /// All widget references come from the XDataPrepareBattleShopSlotDisplay component when it
        /// exists; without it they stay null.
        /// </summary>
        void Awake()
		{
            XDataPrepareBattleShopSlotDisplay dataTable = GetComponent<XDataPrepareBattleShopSlotDisplay>();
            if (null != dataTable)
            {
                enabled = dataTable.enabled;
                sprItemIcon = dataTable.sprItemIcon;
                sprFrameIcon = dataTable.sprFrameIcon;
                lbItemName = dataTable.lbItemName;
                lbItemPrice = dataTable.lbItemPrice;
                objComponentRoot = dataTable.objComponentRoot;
                _drawLineCtrl = gameObject.GetComponent<ShopItemDrawLineCtrl>();
				if (dataTable.objSelectHighLight != null)
				{
					// Ensures the highlight object carries a UIItemSelectState, adding one if
					// needed, because OnClickSlot passes it as selectItemHighLight.
					objSelectHighLight = dataTable.objSelectHighLight.gameObject.GetComponent<UIItemSelectState>();
					if (objSelectHighLight == null)
					{
						objSelectHighLight = dataTable.objSelectHighLight.gameObject.AddComponent<UIItemSelectState>();
					}
				}
				itemAlphaCtrl = dataTable.itemAlphaCtrl;
            }
            initEvent();
            initData();
		}

        void Start()
        {
            // Runs after Awake has parsed the row and column, so the helper receives the real
            // indices.
            TSingleton<BattleShopUIHelper>.GetInstance().AddSlot(_slotRowIndex, _slotColumnIndex, this);
        }

        void initEvent()
		{
            UIEventListener.Get(objComponentRoot).onClick += OnClickSlot;
            UIEventManager.Instance.AddEventListener(UIEventDefine.NormalEvent.BattleShop_NotifyChangeItemType, onNotifyChangeItemType);
            UIEventManager.Instance.AddEventListener(UIEventDefine.NormalEvent.BattleShop_OnDrawLineFinish, _OnDrawLineFinish);
		}

        void initData()
        {
            // Called from every slot's Awake, so the item data manager is re-initialised once per
            // slot.
            TSingleton<BattleShopItemDataMgr>.GetInstance().ReInit();

            initSlotRowColumn();
        }

        void initSlotRowColumn()
        {
            // A parent named "2" and a slot named "3" give row 2, column 3.
            int.TryParse(CachedTransform.parent.name, out _slotRowIndex);
            int.TryParse(CachedTransform.name, out _slotColumnIndex);
        }

        void initItems()
        {
            initNoneRcmdSlotItems(_slotRowIndex, _slotColumnIndex);
        }

        void initNoneRcmdSlotItems(int slotRow, int slotColumn)
        {
            PrepareBattleRecomendType curRecomendType = TSingleton<PrepareBattleManager>.GetInstance().PrepareBattleRecomendType;
            if (curRecomendType == PrepareBattleRecomendType.None)
            {
                return;
            }

            // Builds the whole type at once; later calls for a cached type do nothing. If the
            // show-list map is missing, nothing is cached and the next event retries.
            if (! shopItemData.ContainsKey(curRecomendType)) // init all
            {
                Dictionary<ShopItemClass, ShopSlotArg> singleTypeDic = new Dictionary<ShopItemClass, ShopSlotArg>();
                if (null == singleTypeDic)
                {
                    return;
                }

                var map = TSingleton<selneRo.DataManager.Item.BattleShopShowListMgr>.GetInstance().GetMapBattleShowList((int)curRecomendType);
                if (null == map)
                {
                    return;
                }

                for (int i = 0; i < ItemTypeCount; ++i )
                {
                    ShopItemClass itemClass = ShopItemClass.CLASS_DEFAULT;
                    switch (i)
                    {
                        case 0:
                            itemClass = ShopItemClass.EQUIPMENT;
                            break;
                        case 1:
                            itemClass = ShopItemClass.GEM;
                            break;
                        case 2:
                            itemClass = ShopItemClass.MATERIAL;
                            break;
                        case 3:
                            itemClass = ShopItemClass.CONSUMABLE;
                            break;
                        case 4:
                            itemClass = ShopItemClass.QUEST;
                            break;
                        default:
                            return;
                    }

                    // The arg is added before any lookup, so a class with no list, no row or too
                    // short a row still gets an entry whose ItemID is not set here.
                    singleTypeDic.Add(itemClass, new ShopSlotArg());

                    Item.BattleShowListData curTypeSlotList = null;
                    curTypeSlotList = map.GetShowListData(itemClass, 0);
                    if (null == curTypeSlotList)
                    {
                        continue;
                    }

                    // Example: slotRow 1 whose list is {101, 205, 307} and slotColumn 2 gives
                    // ItemID 307; with only {101, 205} the Count check skips it.
                    IList<int> showIDList = curTypeSlotList[slotRow];
                    if (null == showIDList)
                    {
                        continue;
                    }

                    if (showIDList.Count <= slotColumn)
                    {
                        continue;
                    }

                    singleTypeDic[itemClass].ItemID = showIDList[slotColumn];
                }

                shopItemData.Add(curRecomendType, singleTypeDic);
            }
        }

        void onNotifyChangeItemType(object param)
        {
            ShopItemClass classType;

            try
            {
                // A payload that cannot be unboxed to ShopItemClass throws, is printed and ends
                // the handler.
                classType = (ShopItemClass)param;
            }
            catch (System.Exception e)
            {
                print(e.Message);
                return;
            }
            
            PrepareBattleRecomendType curRecomendType = TSingleton<PrepareBattleManager>.GetInstance().PrepareBattleRecomendType;
            if (curRecomendType == PrepareBattleRecomendType.None)
            {
                return;
            }

            if (null != shopItemData && shopItemData.ContainsKey(curRecomendType) 
                && null != shopItemData[curRecomendType] && shopItemData[curRecomendType].ContainsKey(classType) )
            {
                _ShowItemInfo(shopItemData[curRecomendType][classType]);
            }
            else 
            {
                // Fills the cache for the current type, then retries once; if it still lacks the
                // class, the slot keeps its current display.
                initItems();

                if (null != shopItemData && shopItemData.ContainsKey(curRecomendType)
                    && null != shopItemData[curRecomendType] && shopItemData[curRecomendType].ContainsKey(classType))
                {
                    _ShowItemInfo(shopItemData[curRecomendType][classType]);
                }
            }
        }

        void _OnDrawLineFinish(object param)
        {
            if (null == _drawLineCtrl)
            {
                _drawLineCtrl = gameObject.GetComponent<ShopItemDrawLineCtrl>();
            }

            // Walks only this node's direct predecessors here; _DrawPreNodeEmptyCheckMark recurses
            // into theirs.
            for (int i = 0; i < _drawLineCtrl.PreNodeList.Count; ++i)
            {
                _DrawPreNodeEmptyCheckMark(_drawLineCtrl.PreNodeList[i]);
            }
        }

        void OnClickSlot(GameObject go)
        {
            // Marks the item as coming from the shop and carries this slot's highlight for the
            // selection logic.
            BattleShopDefines.SelectItemParam data = new BattleShopDefines.SelectItemParam()
            {
                belongType = BattleShopDefines.ItemBelongType.ShopItem,
                ItemTemplateID = _curShowItemID,
                selectItemHighLight = objSelectHighLight,
            };
            BattleShopSelection.SelectItem(data);
            // 播放选中音效
            TSingleton<AudioController>.GetInstance().PlayAudio(ClickSlotSoundID);
		}

        void OnDestroy()
        {
            UIEventManager.Instance.RemoveEventListener(UIEventDefine.NormalEvent.BattleShop_NotifyChangeItemType, onNotifyChangeItemType);
            UIEventManager.Instance.RemoveEventListener(UIEventDefine.NormalEvent.BattleShop_OnDrawLineFinish, _OnDrawLineFinish);
        }

        void _DrawPreNodeEmptyCheckMark(ShopItemDrawLineCtrl drawLineCtrl)
        {
            if (null == drawLineCtrl)
            {
                return;
            }

            // DontRequireReceiver lets nodes without a DrawEmptyCheckMark handler pass silently;
            // the walk then continues depth-first into that node's predecessors.
            drawLineCtrl.gameObject.SendMessage("DrawEmptyCheckMark", SendMessageOptions.DontRequireReceiver);

            for (int i = 0; i < drawLineCtrl.PreNodeList.Count; ++i)
            {
                _DrawPreNodeEmptyCheckMark(drawLineCtrl.PreNodeList[i]);
            }
        }

        private void _ShowItemInfo(ShopSlotArg arg)
        {
            // An ItemID of 0 or below hides the slot, which also covers args left unset by the
            // cache builder.
            if (null == arg || arg.ItemID <= 0)
            {
                _HideItemInfo();
                return;
            }

            int itemID = arg.ItemID;
            // The price row may be missing from the shop list while the item data exists, in which
            // case the slot is hidden like a failed item lookup.
            ShopItemData data = TSingleton<BattleShopItemDataMgr>.GetInstance().GetList(false).Find(data2 => data2.ID == itemID);
            BattleProp equipData = TSingleton<BattlePropManager>.GetInstance().GetData(itemID);
            if (null == equipData || null == data)
            {
                // Logs a localized message from UIHelper.getString before hiding.
                Debug.LogError(UIHelper.getString(249));
                _HideItemInfo();
                return;
            }
            objComponentRoot.SetActive(true);
            // Updated only after both lookups succeed, so clicks never carry an id without shop
            // data.
            _curShowItemID = itemID;
            //ShowItemInfo
            if (sprItemIcon != null)
            {
                sprItemIcon.gameObject.SetActive(true);
                sprItemIcon.spriteName = equipData.Icon;
            }
            if (sprFrameIcon != null)
            {
                sprFrameIcon.gameObject.SetActive(true);
            }
            if (lbItemName != null)
            {
                lbItemName.text = equipData.Name;
            }
            if (lbItemPrice != null)
            {
                lbItemPrice.text = data.BuyGoldPrice.ToString();
            }
        }

        private void _HideItemInfo()
        {
            // Hiding the root also hides the clickable area, and the id reset makes ItemID report
            // -1.
            objComponentRoot.SetActive(false);
            _curShowItemID = -1;
        }
	}
}
