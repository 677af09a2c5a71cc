/*
 * Draws the combination tree around a selected shop item, linking it to its ingredients in earlier
 * columns and to what it combines into in later columns. Each instance sits on a slot whose
 * parent's name is the row index and whose own name is the column index. When
 * BattleShop_OnSelectItem names this slot's item, it first hides the lines of the previous
 * drawing, which every instance shares through a static list. It then raises
 * BattleShop_OnDrawLineStart so every instance clears its PreNodeList. PreLine walks left and
 * NextLine walks right, turning on line0, line1 and line2 sprites and recording each one.
 * BattleShop_OnDrawLineFinish is raised last. Column lookups and spacing come from
 * BattleShopUIHelper, so slots must be registered there before anything is selected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using selneRo.DataManager.Item;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using cybeZo;

namespace selneRo.Project.UIScript
{
    public class ShopItemDrawLineCtrl : MonoBehaviour
    {
        /// <summary>
        /// line0 is turned on for a node that is linked from the column to its left. line1 is the
        /// horizontal segment toward the next column, with its width set from the column spacing.
        /// line2 is the vertical connector, whose position and height come from row positions.
        /// </summary>
        public GameObject line0;
        public GameObject line1;
        public GameObject line2;

        Transform _cachedTrans;
        /// <summary>
        /// Row and column are parsed from GameObject names in InitColumn. Each stays 0 when parsing
        /// fails.
        /// </summary>
        int _curSlotRowIndex;
        int _curSlotColumnIndex;
        Transform _cachedParentTrans;
        BattleShopSlotDisplay _shopSlot;
        PrepareBattleShopSlotDisplay _prepareBattleShopSlotDisplay;
        /// <summary>
        /// Nodes in the previous column linked to this node during the current drawing. The list is
        /// emptied on every BattleShop_OnDrawLineStart.
        /// </summary>
        List<ShopItemDrawLineCtrl> _preNodeList = new List<ShopItemDrawLineCtrl>();
		
        public int CurSlotRowIndex
        {
            get
            {
                return _curSlotRowIndex;
            }
        }

        public int CurSlotColumnIndex
        {
            get
            {
                return _curSlotColumnIndex;
            }
        }

        /// <summary>
        /// Looks up the transform on first use and caches it.
        /// </summary>
        public Transform CachedTrans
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

        /// <summary>
        /// The parent is the row object. Its localPosition.y serves as the row's vertical position
        /// when line2 is measured.
        /// </summary>
        public Transform ParentTrans
        {
            get
            {
                if (null == _cachedParentTrans)
                {
                    _cachedParentTrans = CachedTrans.parent;
                }
                return _cachedParentTrans;
            }
        }
        /// <summary>
        /// The data-component values are copied first, then the slot components are found and the
        /// indices parsed. Both listeners added here are removed in OnDestroy.
        /// </summary>
        void Awake()
        {
            XDataShopItemDrawLineCtrl data = GetComponent<XDataShopItemDrawLineCtrl>();
            if (null != data)
            {
                enabled = data.enabled;
                line0 = data.line0;
                line1 = data.line1;
                line2 = data.line2;
            }
            _shopSlot = GetComponent<BattleShopSlotDisplay>();
            _prepareBattleShopSlotDisplay = GetComponent<PrepareBattleShopSlotDisplay>();
            InitColumn();

			UIHelper.CheckComponent(line0);
			UIHelper.CheckComponent(line1);
			UIHelper.CheckComponent(line2);

            UIEventManager.Instance.AddEventListener(UIEventDefine.NormalEvent.BattleShop_OnSelectItem, OnItemSelected);
            UIEventManager.Instance.AddEventListener(UIEventDefine.NormalEvent.BattleShop_OnDrawLineStart, _OnDrawLineStart);
        }

        private void Start()
        {
        }

        void OnDestroy()
        {
            UIEventManager.Instance.RemoveEventListener(UIEventDefine.NormalEvent.BattleShop_OnSelectItem, OnItemSelected);
            UIEventManager.Instance.RemoveEventListener(UIEventDefine.NormalEvent.BattleShop_OnDrawLineStart, _OnDrawLineStart);
        }

        void InitColumn()
        {
            // Example: parent named "2" and self named "1" give row 2, column 1. A non-numeric
            // name leaves the index at 0.
            int.TryParse(CachedTrans.parent.name, out _curSlotRowIndex);
            int.TryParse(CachedTrans.name, out _curSlotColumnIndex);
        }
        
        /// <summary>
        /// Prefers the battle shop slot, then the prepare slot, and returns 0 when the GameObject
        /// has neither.
        /// </summary>
        public int ItemID
        {
            get 
            {
                if (null != _shopSlot)
                {
                    return _shopSlot.ItemID;
                }
                if (null != _prepareBattleShopSlotDisplay)
                {
                    return _prepareBattleShopSlotDisplay.ItemID;
                }
                return 0;
            }
        }

        public List<ShopItemDrawLineCtrl> PreNodeList
        {
            get 
            {
                return _preNodeList;
            }
        }
        
        /// <summary>
        /// Shared by all instances: every line GameObject turned on by the current drawing, kept so
        /// the next selection or ClearLine can hide it. The IndexOf checks before each Add keep
        /// every line in the list once.
        /// </summary>
        static List<GameObject> _lineList = new List<GameObject>();
        /// <summary>
        /// Column count. NextLine follows links only from columns 0 and 1.
        /// </summary>
        static int MaxSlotColumnNum = 3;

        /// <summary>
        /// Hides every line that still exists, skipping destroyed (null) entries, and empties the
        /// shared list.
        /// </summary>
        public static void ClearLine()
        {
            for (int i = 0; i < _lineList.Count; ++i)
            {
                if (_lineList[i] != null)
                {
                    _lineList[i].SetActive(false);
                }
            }

            _lineList.Clear();
        }

        /// <summary>
        /// Every instance receives the event. Only one whose ItemID matches a shop or bag item
        /// reacts, and each matching slot would draw its own tree.
        /// </summary>
        private void OnItemSelected(object param)
        {
            BattleShopDefines.SelectItemParam p = param as BattleShopDefines.SelectItemParam;
            if (p == null)
            {
                return;
            }

            if ((p.belongType != BattleShopDefines.ItemBelongType.ShopItem && p.belongType != BattleShopDefines.ItemBelongType.BagItem) ||
                p.ItemTemplateID != ItemID)
            {
                return;
            }

            // The previous drawing is hidden and forgotten before the start event, so lines from
            // the old selection do not stay visible.
            for (int i = 0; i < _lineList.Count; ++i)
            {
                _lineList[i].SetActive(false);
            }
            _lineList.Clear();
            // This must run before PreLine and NextLine, because they fill the PreNodeList that
            // the start event clears.
            UIEventManager.Instance.RaiseEvent(UIEventDefine.NormalEvent.BattleShop_OnDrawLineStart, null);
            PreLine(this);
            NextLine(this);
            UIEventManager.Instance.RaiseEvent(UIEventDefine.NormalEvent.BattleShop_OnDrawLineFinish, null);
        }

        private void _OnDrawLineStart(object param)
        {
            _preNodeList.Clear();
        }

        /// <summary>
        /// For each ingredient ID in CombinItems that matches a node in the previous column, turns
        /// on that node's line1 and line2, recurses into it, and adds it to itemUI.PreNodeList.
        /// itemUI.line0 is turned on only if something matched. Column 0, or an item with no
        /// combination data, does nothing.
        /// </summary>
        private void PreLine(ShopItemDrawLineCtrl itemUI)
        {
            ShopItemCombinationData itemData = TSingleton<ShopItemCombinationDataMgr>.GetInstance().GetDateByID(itemUI.ItemID);
            if (null == itemData)
            {
                return;
            }

            if (itemUI.CurSlotColumnIndex > 0)
            {
                int preNodeColumnIndex = itemUI.CurSlotColumnIndex - 1;
                List<ShopItemDrawLineCtrl> preColumnNodes = TSingleton<BattleShopUIHelper>.GetInstance().GetDrawLinesByColum(preNodeColumnIndex);
                int distBetweenTwoColumns = (int)TSingleton<BattleShopUIHelper>.GetInstance().GetDistBetweenTwoColumns();
                bool hasPreNode = false;
                for (int i = 0; i < itemData.CombinItems.Count; ++i)
                {

                    for (int j = 0; j < preColumnNodes.Count; ++j)
                    {
                        if (itemData.CombinItems[i] == preColumnNodes[j].ItemID)
                        {
                            preColumnNodes[j].line1.SetActive(true);
                            // Example: a column spacing of 300 gives a line1 width of 189.
                            preColumnNodes[j].line1.GetComponent<UISprite>().width = distBetweenTwoColumns - 111;
                            if (_lineList.IndexOf(preColumnNodes[j].line1) < 0)
                            {
                                _lineList.Add(preColumnNodes[j].line1);
                            }

                            // The first time this predecessor's line2 is used in the current
                            // drawing, it is reset to y = 1 and height 0. Later links through the
                            // same predecessor keep the extent already reached, so the connector
                            // grows to cover every linked row.
                            Vector3 line2Position = preColumnNodes[j].line2.transform.localPosition;
                            if (_lineList.IndexOf(preColumnNodes[j].line2) < 0)
                            {
                                line2Position.y = 1;
                                preColumnNodes[j].line2.GetComponent<UISprite>().height = 0;
                            }
                            // Example: a spacing of 300 puts the connector at x 231.
                            line2Position.x = distBetweenTwoColumns - 69;

                            int diffY;

                            // diffY is positive when this item's row sits higher (larger y) than
                            // the predecessor's row.
                            diffY = (int)(itemUI.ParentTrans.localPosition.y - preColumnNodes[j].ParentTrans.localPosition.y);
                            if (diffY > 0)
                            {
                                // Upward case: if the connector's y is below diffY, it is raised
                                // to diffY and the height grows by the gap. Example: a fresh y = 1
                                // and height 0 with diffY 100 give height 99 and y 100.
                                if (line2Position.y < diffY)
                                {
                                    preColumnNodes[j].line2.GetComponent<UISprite>().height = preColumnNodes[j].line2.GetComponent<UISprite>().height + diffY - (int)line2Position.y;
                                    line2Position.y = diffY;
                                }
                            }
                            else
                            {
                                // Downward case: topWidth is y minus height, the lowest point
                                // reached so far. A lower diffY adds the difference to the height.
                                // Example: y = 1, height 0 and diffY -80 give topWidth 1 and
                                // height 81, while y stays at 1.
                                int topWidth = (int)line2Position.y - preColumnNodes[j].line2.GetComponent<UISprite>().height;
                                if (diffY < topWidth)
                                {
                                    preColumnNodes[j].line2.GetComponent<UISprite>().height = preColumnNodes[j].line2.GetComponent<UISprite>().height + (topWidth - diffY);
                                }
                            }
                            
                            preColumnNodes[j].line2.transform.localPosition = line2Position;
                            if (_lineList.IndexOf(preColumnNodes[j].line2) < 0)
                            {
                                _lineList.Add(preColumnNodes[j].line2);
                            }
                            preColumnNodes[j].line2.SetActive(true);
                            // Each recursion moves one column to the left, so the walk ends at
                            // column 0.
                            PreLine(preColumnNodes[j]);

                            // 子节点路过的父节点
                            itemUI.PreNodeList.Add(preColumnNodes[j]);
                            hasPreNode = true;
                        }
                    }
                }
                // line0 appears only when at least one ingredient was linked.
                if (hasPreNode)
                {
                    itemUI.line0.SetActive(true);
                    if (_lineList.IndexOf(itemUI.line0) < 0)
                    {
                        _lineList.Add(itemUI.line0);
                    }
                }
            }
        }

        /// <summary>
        /// For each item in CanCombin that is sold in the current map's shop and shown in the next
        /// column, turns on its line0, recurses rightward, and adds itemUI to its PreNodeList once.
        /// If any target matched, itemUI.line1 is shown. itemUI.line2 is also shown when the linked
        /// rows differ in height.
        /// </summary>
        private void NextLine(ShopItemDrawLineCtrl itemUI)
        {
            ShopItemCombinationData itemData = TSingleton<ShopItemCombinationDataMgr>.GetInstance().GetDateByID(itemUI.ItemID);
            if (null == itemData)
            {
                return;
            }
            // 下一级线
            if (itemUI.CurSlotColumnIndex < MaxSlotColumnNum - 1)
            {
                int nextNodeColumnIndex = itemUI.CurSlotColumnIndex + 1;
                List<ShopItemDrawLineCtrl> uiList = TSingleton<BattleShopUIHelper>.GetInstance().GetDrawLinesByColum(nextNodeColumnIndex);
                // Both bounds start at this node's own row, so the vertical span always includes
                // the source row. topPosY ends as the smallest y seen and bottomPosY as the
                // largest.
                int topPosY = (int)itemUI.ParentTrans.localPosition.y;
                int bottomPosY = (int)itemUI.ParentTrans.localPosition.y;
                bool hasNextNode = false;
                for (int i = 0; i < itemData.CanCombin.Count; ++i)
                {
                    // Targets not sold in the current map's shop are skipped, even when a slot
                    // shows them.
                    if (itemData.CanCombin == null || TSingleton<BattleShopShowListMgr>.GetInstance().HasItemInMapShop(itemData.CanCombin[i], TSingleton<LevelInfoManager>.GetInstance().CurrentMapID) == false)
                    {
                        continue;
                    }
                    for (int j = 0; j < uiList.Count; ++j)
                    {
                        if (itemData.CanCombin[i] == uiList[j].ItemID)
                        {
                            uiList[j].line0.SetActive(true);
                            if (_lineList.IndexOf(uiList[j].line0) < 0)
                            {
                                _lineList.Add(uiList[j].line0);
                            }
                            
                            // 取出最高的y 以及最低的y值
                            if (topPosY > uiList[j].ParentTrans.localPosition.y)
                            {
                                topPosY = (int)uiList[j].ParentTrans.localPosition.y;
                            }
                            if (bottomPosY < uiList[j].ParentTrans.localPosition.y)
                            {
                                bottomPosY = (int)uiList[j].ParentTrans.localPosition.y;
                            }
                            NextLine(uiList[j]);
                            // The Contains check keeps itemUI in a target's PreNodeList only once.
                            if (!uiList[j].PreNodeList.Contains(itemUI))
                            {
                                uiList[j].PreNodeList.Add(itemUI);
                            }
                            hasNextNode = true;
                        }
                    }
                }
                if (hasNextNode)
                {
                    int distBetweenTwoColumns = (int)TSingleton<BattleShopUIHelper>.GetInstance().GetDistBetweenTwoColumns();
                    itemUI.line1.SetActive(true);
                    itemUI.line1.GetComponent<UISprite>().width = distBetweenTwoColumns - 111;
                    if (_lineList.IndexOf(itemUI.line1) < 0)
                    {
                        _lineList.Add(itemUI.line1);
                    }

                    // When every target shares the source row, the span is zero and no vertical
                    // connector is drawn.
                    if (bottomPosY > topPosY)
                    {
                        // 竖线距起始点的偏移
                        Vector3 localPos = itemUI.line2.transform.localPosition;
                        localPos.x = distBetweenTwoColumns - 69;
                        // Example: source at y 0 with targets at 100 and -50 gives topPosY -50 and
                        // bottomPosY 100, so line2 sits at y 100 with height 150.
                        localPos.y = bottomPosY - itemUI.ParentTrans.localPosition.y;

                        itemUI.line2.transform.localPosition = localPos;
                        itemUI.line2.GetComponent<UISprite>().height = bottomPosY - topPosY;
                        itemUI.line2.SetActive(true);
                        if (_lineList.IndexOf(itemUI.line2) < 0)
                        {
                            _lineList.Add(itemUI.line2);
                        }
                    }
                }
            }
        }
    }
}
