/*
 * Shows the player's depot items in a list where the player can switch categories and sell checked
 * items. The page listener is registered in Awake so that a category request arriving early is
 * stored in _loadTtemType. The UI lookup and the other listeners wait for Start, which sets _start
 * and does the first fill. Each show refills the list for _loadTtemType and enters Normal state.
 * Sell state swaps the visible buttons, refills with a differently sorted list and puts items into
 * checkbox mode. Selling sends the checked instance ids to PlayerDepot, and the UPDATE_ITEM event
 * redraws whichever list is current.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameLogic;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.GameLogic.Store;
using selneRo.Project.Assets.Scripts.DataManager.Error;
using selneRo.GameLogic.UILogic;


namespace selneRo.Project.UIScript
{
    public class PlayerDepotPanel : NGUIBasePanel
    {
        /// <summary>
        /// Set at the end of Start. ProcessWhenShow and _OnNotifyPage skip filling until then,
        /// because _itemRoot and _itemPrefab are found only in InitComponent.
        /// </summary>
        private bool _start = false;


        /// <summary>
        /// Starts at Default, which neither EnterPanelState nor ExitPanelState handles, so the
        /// first ChangePanelState only enters the new state.
        /// </summary>
        private DepotPanelState _curPanelState = DepotPanelState.Default;
        /// <summary>
        /// Category last filled by UpdateDisplayItemList; the sell list and the UPDATE_ITEM refresh
        /// reuse it.
        /// </summary>
        private DepotItemType _curItemType = DepotItemType.Default;
        /// <summary>
        /// Category to load on the next show; _OnNotifyPage sets it and Hide resets it to Default.
        /// </summary>
        private DepotItemType _loadTtemType = DepotItemType.Default;

        private Transform _itemRoot = null;               // 道具父节点
        private GameObject _itemPrefab = null;            // 道具预制件

        /// <summary>
        /// Item components matching the current fill. It can be shorter than the item list when a
        /// child lacks PlayerDepotItem, and the select-all, confirm and checkbox-reset loops walk
        /// only this list.
        /// </summary>
        private List<PlayerDepotItem> _itemComponentList = new List<PlayerDepotItem>();


        private GameObject _sellButton = null;            // 出售按钮
        private GameObject _allButton = null;             // 全选按钮
        private GameObject _cancelButton = null;          // 取消按钮
        private GameObject _confirmButton = null;         // 确认按钮


        protected override void Awake()
        {
            // Registered here rather than in Start so that a page notification arriving before the
            // first Start still records the category; OnDestroy removes it together with the
            // others.
            UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EVENT_PLAYER_DEPOT_PAGE, _OnNotifyPage);

            base.Awake();
        }

        void Start()
        {
            InitComponent();

            TSingleton<UserData>.GetInstance().AddEventListener("UPDATE_ITEM", _OnPlayerDepotUpdated);
            UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EVENT_NOTIFY_SHOW_BOX_CONTENTS, _OnNotifyOpenBoxContents);
            UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EVENT_NOTIFY_DEPOT_SELL_RESULT,_OnNotifySellDepotItemResult);
            GameStoreStrategy.AddBuyGameStoreItemResultCallback(_OnNotifyBuyItemCallBack);
            // _start must be true before ProcessWhenShow, which returns early while it is false.
            _start = true;

            ProcessWhenShow();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.EVENT_PLAYER_DEPOT_PAGE, _OnNotifyPage);
            TSingleton<UserData>.GetInstance().RemoveEventListener("UPDATE_ITEM", _OnPlayerDepotUpdated);
            UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.EVENT_NOTIFY_SHOW_BOX_CONTENTS, _OnNotifyOpenBoxContents);
            UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.EVENT_NOTIFY_DEPOT_SELL_RESULT, _OnNotifySellDepotItemResult);
            GameStoreStrategy.RemvoeBuyGameStoreItemResultCallback(_OnNotifyBuyItemCallBack);
        }

        private void InitComponent()
        {
            Transform transRoot = transform;

            _itemRoot = transRoot.Find("ItemList/ItemRoot");
            // The item prefab is loaded once and reused for every list fill.
            _itemPrefab = FS.LoadUI("UIPrefab/PlayerDepot/PlayerDepotItem", typeof(GameObject)) as GameObject;

            _sellButton = GetObj("ComPanel/Buttons/Sell");
            _allButton = GetObj("ComPanel/Buttons/All");
            _cancelButton = GetObj("ComPanel/Buttons/Cancel");
            _confirmButton = GetObj("ComPanel/Buttons/Confirm");

            {   // 返回
                Transform curTrans = transRoot.Find("ComPanel/Buttons/Return");
                if (curTrans != null)
                {
                    UIEventListener.Get(curTrans.gameObject).onClick = OnClickReturn;
                }
            }

            {   // 类型切换按钮
                // The type buttons are children named "0", "1" and "2"; OnClickTypeButton parses
                // the clicked object's name back into a DepotItemType.
                for (int typeIndex = 0; typeIndex < 3; ++typeIndex)
                {
                    Transform curTrans = transRoot.Find("ComPanel/Buttons/" + typeIndex);
                    if (curTrans != null)
                    {
                        UIEventListener.Get(curTrans.gameObject).onClick = OnClickTypeButton;
                    }
                }
            }
            {   // 出售按钮
                if (null != _sellButton)
                {
                    UIEventListener.Get(_sellButton).onClick = OnClickSell;
                }
            }
            {   // 全选按钮
                if (null != _allButton)
                {
                    UIEventListener.Get(_allButton).onClick = OnClickAll;
                }
            }
            {   // 取消按钮
                if (null != _cancelButton)
                {
                    UIEventListener.Get(_cancelButton).onClick = OnClickCancel;
                }
            }
            {   // 确定出售按钮
                if (null != _confirmButton)
                {
                    UIEventListener.Get(_confirmButton).onClick = OnClickConfirm;
                }
            }
        }


        public override void Show()
        {
            // Registers this instance for back-key handling with ThirdPtfMgr; Update polls Escape
            // only while that registration is reported, and Hide resets it.
            ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);
            base.Show();
            // On a show before Start has run, this returns early and Start performs the fill
            // instead.
            ProcessWhenShow();
        }

        public override bool Hide()
        {
            ThirdPtfMgr.Instance.ResetKeyCheck(GetInstanceID(),gameObject.name);
            base.Hide();

            // The next show loads the Default category unless a page notification arrives in
            // between.
            _loadTtemType = DepotItemType.Default;

            return true;
        }

        private void ProcessWhenShow()
        {
            if (!_start)
                return;

            UpdateDisplayItemList(_loadTtemType);
            ChangePanelState(DepotPanelState.Normal);
        }

        private void _OnNotifyBuyItemCallBack(int id, ErrorData errorData, int iCount)
        {
            // Purchase results are ignored while the panel is inactive. A null errorData counts as
            // success; otherwise its ErrorDesc is shown.
            if (false == gameObject.activeSelf)
                return;

            if (null == errorData)
            {
                string strContent = UIHelper.getString(353);
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(strContent, MessageTipType.Default);
            }
            else
            {
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(errorData.ErrorDesc, MessageTipType.Default);
            }
        }
        void Update()
        {
            #region 三方平台获取玩家输入的返回键
            // Escape is polled every frame only while ThirdPtfMgr supports the back key for this
            // instance, and it acts like the return button.
            if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()))
            {
                if (Input.GetKeyUp(KeyCode.Escape))
                {
                    OnClickReturn(null);
                }
            }
            #endregion
        }


        #region 刷新道具显示列表
        private void UpdateDisplayItemList(DepotItemType type)
        {
            if (null == _itemRoot || null == _itemPrefab)
                return;

            List<AbstractProp> itemList = TSingleton<UserData>.GetInstance().GetItemTypeList(type);

            if (null == itemList)
                return;

            // Items with BagType 0 come first, then the rest, and higher Quality comes first
            // within each group. For example, (BagType 1, Q5), (0, Q2), (0, Q4) sorts to (0, Q4),
            // (0, Q2), (1, Q5).
            itemList.Sort((AbstractProp item1, AbstractProp item2) =>
            {
                if (0 == item1.BagType)
                {
                    if (0 == item2.BagType)
                    {
                        return (-(item1.Quality.CompareTo(item2.Quality)));
                    }
                    else
                        return -1;
                }
                else
                {
                    if (0 == item2.BagType)
                        return 1;
                    else
                        return (-(item1.Quality.CompareTo(item2.Quality)));
                }
            });

            _itemComponentList.Clear();

            UIHelper.PreparePrefab(_itemRoot, itemList.Count, _itemPrefab);

            for (int i = 0;i < itemList.Count ;++ i)
            {
                AbstractProp item = itemList[i];

                // Stops at the first missing child in case fewer children exist than items after
                // PreparePrefab.
                if (_itemRoot.childCount <= i)
                    break;

                Transform transItemRoot = _itemRoot.GetChild(i);

                PlayerDepotItem depotItem = transItemRoot.GetComponent<PlayerDepotItem>();

                // Children without a PlayerDepotItem are skipped and not added to
                // _itemComponentList.
                if (null == depotItem)
                    continue;

                
                _itemComponentList.Add(depotItem);

                depotItem.UpdateDepotItem(item);
            }

            // With DontRequireReceiver, nothing happens if the list's parent has no ResetPosition
            // handler.
            _itemRoot.parent.SendMessage("ResetPosition", SendMessageOptions.DontRequireReceiver);
            // Assigned only after a fill, so an early return for a missing root, prefab or list
            // keeps the previous category.
            _curItemType = type;

            // An empty category forces Normal state, so the sell-mode buttons disappear when
            // nothing is left.
            if (itemList.Count <= 0)
            {
                ChangePanelState(DepotPanelState.Normal);
            }

            // In Sell state every checkbox is cleared after the refill, so no selection carries
            // over onto reused children.
            if (_curPanelState == DepotPanelState.Sell)
            {
                for (int index = 0;index < _itemComponentList.Count ;++ index)
                {
                    _itemComponentList[index].sellCheckBox.value = false;
                }
            }
        }

        private void UpdateDisplaySellList()
        {
            if (null == _itemRoot || null == _itemPrefab)
                return;

            // Fills from the category currently shown, passing the extra argument 3, and leaves
            // _curItemType unchanged.
            List<AbstractProp> itemList = TSingleton<UserData>.GetInstance().GetItemTypeList(_curItemType, 3);

            if (null == itemList)
                return;

            // The reverse of the display order: non-zero BagType first, lower Quality first. The
            // same example sorts to (1, Q5), (0, Q2), (0, Q4).
            itemList.Sort((AbstractProp item1, AbstractProp item2) =>
            {
                if (0 == item1.BagType)
                {
                    if (0 == item2.BagType)
                    {
                        return (item1.Quality.CompareTo(item2.Quality));
                    }
                    else
                        return 1;
                }
                else
                {
                    if (0 == item2.BagType)
                        return -1;
                    else
                        return (item1.Quality.CompareTo(item2.Quality));
                }
            });

            _itemComponentList.Clear();

            UIHelper.PreparePrefab(_itemRoot, itemList.Count, _itemPrefab);

            for (int i = 0; i < itemList.Count; ++i)
            {
                AbstractProp item = itemList[i];

                if (_itemRoot.childCount <= i)
                    break;

                Transform transItemRoot = _itemRoot.GetChild(i);

                PlayerDepotItem depotItem = transItemRoot.GetComponent<PlayerDepotItem>();

                if (null == depotItem)
                    continue;


                _itemComponentList.Add(depotItem);

                depotItem.UpdateDepotItem(item);
            }

            _itemRoot.parent.SendMessage("ResetPosition", SendMessageOptions.DontRequireReceiver);

            if (itemList.Count <= 0)
            {
                ChangePanelState(DepotPanelState.Normal);
            }

            if (_curPanelState == DepotPanelState.Sell)
            {
                for (int index = 0; index < _itemComponentList.Count; ++index)
                {
                    _itemComponentList[index].sellCheckBox.value = false;
                }
            }
        }

        #endregion

        #region 按钮点击回调

        private void OnClickReturn(GameObject go)
        {
            // Returning changes the game state to OnlineState rather than calling Hide; Update
            // also calls this with null on Escape.
            TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.OnlineState);
        }

        private void OnClickSell(GameObject go)
        {
            // The fill comes before the state change so that the Sell item-state broadcast reaches
            // the newly prepared children.
            UpdateDisplaySellList();

            ChangePanelState(DepotPanelState.Sell);
        }

        private void OnClickAll(GameObject go)
        {
            for (int index = 0;index < _itemComponentList.Count ;++ index)
            {
                // Checks only items in _itemComponentList; skipped children are untouched.
                _itemComponentList[index].sellCheckBox.value = true;
            }
        }

        private void OnClickCancel(GameObject go)
        {
            ChangePanelState(DepotPanelState.Normal);
        }

        private void OnClickConfirm(GameObject go)
        {
            List<int> list = new List<int>();

            // Only items with a positive instance id and a checked box are collected. With nothing
            // checked, an empty list is still passed to SellDepotItem.
            for (int index = 0;index < _itemComponentList.Count ;++ index)
            {
                if (_itemComponentList[index].CurrentItemInstanceId <= 0)
                    continue;

                if (!_itemComponentList[index].sellCheckBox.value)
                    continue;

                list.Add(_itemComponentList[index].CurrentItemInstanceId);
            }

            // The outcome arrives later through the sell-result event and the UPDATE_ITEM refresh.
            TSingleton<PlayerDepot>.GetInstance().SellDepotItem(list);


        }

        private void OnClickTypeButton(GameObject go)
        {
            int type;
            // Clicks on buttons whose names are not numbers are ignored.
            if (!int.TryParse(go.name, out type))
                return;

            UpdateDisplayItemList((DepotItemType)type);
            ChangePanelState(DepotPanelState.Normal);
        }
        #endregion

        #region 操作状态转换
        /// <summary>
        /// Exit runs before enter so the old state's buttons are hidden first. Re-entering the same
        /// state hides and then re-shows its buttons and repeats the item broadcast; _curPanelState
        /// is assigned last.
        /// </summary>
        private void ChangePanelState(DepotPanelState panelState)
        {
            ExitPanelState(_curPanelState);
            EnterPanelState(panelState);
            _curPanelState = panelState;
        }

        private void EnterPanelState(DepotPanelState panelState)
        {
            switch (panelState)
            {
                case DepotPanelState.Normal:
                    {
                        if (null != _sellButton)
                        {
                            _sellButton.SetActive(true);
                        }

                        if (null != _itemRoot)
                        {
                            // Broadcasts to every component under _itemRoot that handles
                            // ChangeItemState.
                            _itemRoot.BroadcastMessage("ChangeItemState", DepotItemState.Normal, SendMessageOptions.DontRequireReceiver);
                        }
                    }
                    break;
                case DepotPanelState.Sell:
                    {
                        if (null != _allButton)
                        {
                            _allButton.SetActive(true);
                        }

                        if (null != _cancelButton)
                        {
                            _cancelButton.SetActive(true);
                        }

                        if (null != _confirmButton)
                        {
                            _confirmButton.SetActive(true);
                        }

                        if (null != _itemRoot)
                        {
                            _itemRoot.BroadcastMessage("ChangeItemState", DepotItemState.Sell, SendMessageOptions.DontRequireReceiver);
                        }
                    }
                break;
            }
        }

        private void ExitPanelState(DepotPanelState panelState)
        {
            switch (panelState)
            {
                case DepotPanelState.Normal:
                    {
                        if (null != _sellButton)
                        {
                            _sellButton.SetActive(false);
                        }
                    }
                    break;
                case DepotPanelState.Sell:
                    {
                        if (null != _allButton)
                        {
                            _allButton.SetActive(false);
                        }
                        if (null != _cancelButton)
                        {
                            _cancelButton.SetActive(false);
                        }
                        if (null != _confirmButton)
                        {
                            _confirmButton.SetActive(false);
                        }
                    }
                break;
            }
        }

        #endregion

        #region 事件响应
        void _OnPlayerDepotUpdated(object sender, EventArgs param)
        {
            // The sell fill may drop the panel to Normal when the list is empty, so Sell is
            // re-entered only if it still holds. That re-shows the buttons and sends the Sell item
            // state to the refilled children.
            if (_curPanelState == DepotPanelState.Sell)
            {
                UpdateDisplaySellList();
                if (_curPanelState == DepotPanelState.Sell)
                    ChangePanelState(DepotPanelState.Sell);
                return;
            }
            // Outside Sell state, the category last shown is redrawn.
            UpdateDisplayItemList(_curItemType);
        }

        void _OnNotifyOpenBoxContents(object param)
        {
            List<BoxItemParam> itemList = param as List<BoxItemParam>;

            // Parameters that are not a List<BoxItemParam> are ignored.
            if (null == itemList)
                return;

           PlayerUIManager.UIManager.Instance.GetPanel<ShowBoxContentPanel>(UIPrefabManager.UIDefine["ShowBoxContentPrefab"], true).Show(itemList);
        }

        void _OnNotifyPage(object param)
        {
            // Cash or Coin pages map to Consumables and Gift to CompetitiveProps; other values
            // leave _loadTtemType as it was. The list redraws at once only after Start, otherwise
            // Start's ProcessWhenShow uses the stored value.
            if (((StoreItem.BelongingType)param == StoreItem.BelongingType.EBelongingType_Cash) || ((StoreItem.BelongingType)param == StoreItem.BelongingType.EBelongingType_Coin))
            {
                _loadTtemType = DepotItemType.Consumables;

                if(_start)
                    UpdateDisplayItemList(_loadTtemType);
            }
            else  if ((StoreItem.BelongingType)param == StoreItem.BelongingType.EBelongingType_Gift)
            {
                _loadTtemType = DepotItemType.CompetitiveProps;

                if (_start)
                    UpdateDisplayItemList(_loadTtemType);
            }
        }

        void _OnNotifySellDepotItemResult(object param)
        {
            int value = (int)param;

            // The message is string 354, the count from the event, string 355 and a period.
            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(string.Format("{0}{1}{2}.", UIHelper.getString(354), value, UIHelper.getString(355)), MessageTipType.Default);
        }

        #endregion
    }
}
