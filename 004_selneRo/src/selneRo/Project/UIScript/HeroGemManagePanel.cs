/*
 * Shows one gem page for the hero screen: the gems on that page and the total of their attribute
 * bonuses, with buttons that jump to the gem screen and the gem store. The first Show links the
 * child components, labels and the page menu listener once. Every Show then reloads the page list
 * from GemSystem's page manager and draws the page selected in the page menu. Changing the menu
 * selection redraws through the same two display methods. Both methods look pages up in mPageList,
 * which only InitShow fills, so Show must have run before either one is called.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using selneRo.GameLogic.Others.GemSystem;
using selneRo.Project.Assets.Scripts.GameStates;
using cybeZo;
using selneRo.DataManager.UI;

namespace selneRo.Project.UIScript
{
    public class HeroGemManagePanel : NGUIBasePanel
    {
        /// <summary>
        /// Taken from the page menu in InitShow and whenever the menu changes. The equip button
        /// reads it to tell the gem screen which page to open.
        /// </summary>
        public int CurrentGemPageID { get; private set; }

        /// <summary>
        /// Item IDs, not instance IDs, of the gems counted in the attribute total. It is cleared
        /// and rebuilt on each ShowAttrTotalInfo call.
        /// </summary>
        private List<int> mEquipSettingList = new List<int>();
        private GemEquipInfo mEquipInfo;
        private ChooseInscriptionPage mGemPageMenu;
        private InscriptionPageAttrTotal mPageAttr;

        /// <summary>
        /// Keeps _Init to a single run across repeated Show calls. Without it the page menu handler
        /// would be added again on every Show and would run once for each time it was added.
        /// </summary>
        private bool bInit = false;
        private GameObject objPageAttrTips;
        /// <summary>
        /// Three attribute columns, one label per column. Entries are spread over them in turn by
        /// ShowAttrTotalInfo.
        /// </summary>
        private UILabel[] mPageAttrLbs = new UILabel[3];
        /// <summary>
        /// One reusable text buffer per column. Each is emptied and refilled before it is written
        /// to the matching label.
        /// </summary>
        private StringBuilder[] mAttrSb = new StringBuilder[3];

        /// <summary>
        /// Points at the page manager's own list and is reassigned on every Show, so lookups see
        /// the current pages.
        /// </summary>
        private List<GemPageInfo> mPageList;

        public override void Show()
        {
            if(!bInit)
            {
                _Init();
            }
            base.Show();
            // Page data is read again on every Show, after the base panel has been shown.
            InitShow();
        }

        public override bool Hide()
        {
            return base.Hide();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Unsubscribing a handler that was never added does nothing to a C# event or delegate,
            // so this also works when the panel was never shown.
            _RemoveListener();
        }

        private void _Init()
        {
            _InitComponent();
            _InitListener();
            bInit = true;
        }

        private void _InitComponent()
        {
            //主菜单面板中的
            XDataHeroGemManagePanel heroPanel = base.GetComponent<XDataHeroGemManagePanel>();
            // If the data component is missing, mEquipInfo and mGemPageMenu stay null, and
            // InitShow, ShowGemEquipInfo and the listener methods skip their work.
            if (heroPanel != null)
            {
                this.enabled = heroPanel.enabled;
                // Reuses a GemEquipInfo already on the object and adds one only when there is
                // none. The page menu is handled the same way, so the prefab works with or without
                // these components.
                mEquipInfo = heroPanel.xGemEquipInfo.gameObject.GetComponent<GemEquipInfo>();
                if (mEquipInfo == null)
                {
                    mEquipInfo = heroPanel.xGemEquipInfo.gameObject.AddComponent<GemEquipInfo>();
                }
                mGemPageMenu = heroPanel.xGemPageList.gameObject.GetComponent<ChooseInscriptionPage>();
                if (mGemPageMenu == null)
                {
                    mGemPageMenu = heroPanel.xGemPageList.gameObject.AddComponent<ChooseInscriptionPage>();
                }
            }

            Transform trans = this.transform;
            // ShowAttrTotalInfo turns this tips object on when no gem contributes and off
            // otherwise.
            objPageAttrTips = trans.Find("Animation/Anchor_Center/Property/Tips").gameObject;

            var tempTransform = trans.Find("Animation/Anchor_Center/Button_Equip");
            if (tempTransform != null)
            {
                UIEventListener.Get(tempTransform.gameObject).onClick = _OnClickEquip;
            }
            tempTransform = trans.Find("Animation/Anchor_Center/BuyGem");
            if (tempTransform != null)
            {
                UIEventListener.Get(tempTransform.gameObject).onClick = _OnClickBuy;
            }

            // A label that is not found leaves its slot null. The empty-page branch skips null
            // slots.
            var tempUILabel = UITools.GetUIComponent<UILabel>(trans, "Animation/Anchor_Center/Property/Content");
            if (tempUILabel != null)
            {
                mPageAttrLbs[0] = tempUILabel;
            }
            tempUILabel = UITools.GetUIComponent<UILabel>(trans, "Animation/Anchor_Center/Property/Content2");
            if (tempUILabel != null)
            {
                mPageAttrLbs[1] = tempUILabel;
            }
            tempUILabel = UITools.GetUIComponent<UILabel>(trans, "Animation/Anchor_Center/Property/Content3");
            if (tempUILabel != null)
            {
                mPageAttrLbs[2] = tempUILabel;
            }

            // The buffers are made once here and reused for every redraw.
            for (int i = 0; i < mAttrSb.Length; ++i)
            {
                mAttrSb[i] = new StringBuilder();
            }
        }

        private void _InitListener()
        {
            if(mGemPageMenu != null)
            {
                var popList = mGemPageMenu.InscriptionPagePopupList;
                popList.OnChanged += _OnGemPageChanged;
            }
        }

        private void _RemoveListener()
        {
            if (mGemPageMenu != null)
            {
                var popList = mGemPageMenu.InscriptionPagePopupList;
                popList.OnChanged -= _OnGemPageChanged;
            }
        }

        private void InitShow()
        {
            mPageList = TSingleton<GemSystem>.GetInstance().pageMgr.pageList;
            if (mGemPageMenu != null)
            {
                mGemPageMenu.Show();
                // The menu is shown first, and its current page then decides what both displays
                // draw.
                CurrentGemPageID = mGemPageMenu.CurrentPageID;
                ShowGemEquipInfo(CurrentGemPageID);
                // The attribute total is drawn only when the menu's page exists in the list. The
                // equip view does its own lookup.
                var tempPage = _GetGemPage(CurrentGemPageID);
                if (tempPage != null)
                {
                    ShowAttrTotalInfo(CurrentGemPageID);
                }
            }
        }

        public void ShowGemEquipInfo(int pageId)
        {
            // Does nothing when the page ID is not in the list or there is no equip view.
            var page = _GetGemPage(pageId);
            if(page != null && mEquipInfo != null)
            {
                mEquipInfo.ShowGemPageInfo(page);
            }
        }

        public void ShowAttrTotalInfo(int pageId)
        {
            // Gathers item IDs from the gem slots, then either clears the columns or fills them
            // with the formatted bonuses.
            var page = _GetGemPage(pageId);
            if (page != null)
            {
                mEquipSettingList.Clear();
                int[] tempArray = TSingleton<GemSystem>.GetInstance().equipMgr.tempEquipArray;
                // When the equip manager holds a temporary equip array, that array is used in
                // place of the page's saved slots, whatever pageId was passed in. The page lookup
                // above only gates whether anything is drawn.
                if (tempArray == null)
                {
                    // Loops over slotArray's length but reads slotInstanceIDArray, so this needs
                    // the second array to be at least as long as the first.
                    for (int index = 0; index < page.slotArray.Length; ++index)
                    {
                        int tempInstanceId = page.slotInstanceIDArray[index];
                        // An instance ID of zero or less marks an empty slot. Slots whose item
                        // info cannot be found are skipped. The same gem in two slots adds its
                        // item ID twice, so both count toward the total.
                        if (tempInstanceId > 0)
                        {
                            var iteminfo = TSingleton<GemSystem>.GetInstance().itemMgr.GetInstanceItemInfo(tempInstanceId);
                            if (iteminfo != null)
                            {
                                mEquipSettingList.Add(iteminfo.itemID);
                            }
                        }
                    }
                }
                else
                {
                    for (int index = 0; index < tempArray.Length; ++index)
                    {
                        int tempInstanceId = tempArray[index];
                        if (tempInstanceId > 0)
                        {
                            var iteminfo = TSingleton<GemSystem>.GetInstance().itemMgr.GetInstanceItemInfo(tempInstanceId);
                            if (iteminfo != null)
                            {
                                mEquipSettingList.Add(iteminfo.itemID);
                            }
                        }
                    }
                }
                // With no gems counted, the tips are shown and every label is blanked.
                if (mEquipSettingList.Count == 0)
                {
                    UITools.SetActive(objPageAttrTips, true);
                    for (int i = 0; i < mPageAttrLbs.Length; ++i)
                    {
                        if (mPageAttrLbs[i] != null)
                        {
                            mPageAttrLbs[i].text = string.Empty;
                        }
                    }
                }
                else
                {
                    UITools.SetActive(objPageAttrTips, false);
                    var tempList = GemPagePanel.GetAttrDesc(mEquipSettingList);
                    // If GetAttrDesc returns null, the labels keep the text from the previous
                    // draw.
                    if (tempList != null)
                    {
                        for (int i = 0; i < mAttrSb.Length; ++i)
                        {
                            if (mAttrSb[i].Length > 0)
                            {
                                // Remove(0, Length) empties the buffer while keeping the same
                                // object.
                                mAttrSb[i].Remove(0, mAttrSb[i].Length);
                            }
                        }
                        for (int i = 0; i < tempList.Count; ++i)
                        {
                            // Entries go to the columns in turn. With 7 entries, indices 0, 3 and
                            // 6 go to column 0, indices 1 and 4 to column 1, and indices 2 and 5
                            // to column 2.
                            int tempRow = i % 3;
                            var recordInfo = tempList[i];
                            // Percent bonuses get a trailing "%". Every value is formatted with
                            // two decimals, so a value of 5 reads "+5.00%" and a flat value of
                            // 12.5 reads "+12.50". Each entry ends with a newline, so entries
                            // stack as lines within their column.
                            if (recordInfo.addType == GemAttributeInfo.AddType.Percent)
                            {
                                if (tempRow < mAttrSb.Length)
                                {
                                    mAttrSb[tempRow].AppendFormat("{0} +{1}%\n", tempList[i].name, recordInfo.value.ToString("0.00"));
                                }
                            }
                            else
                            {
                                if (tempRow < mAttrSb.Length)
                                {
                                    mAttrSb[tempRow].AppendFormat("{0} +{1}\n", tempList[i].name, recordInfo.value.ToString("0.00"));
                                }
                            }
                        }
                        for (int i = 0; i < mPageAttrLbs.Length; ++i)
                        {
                            if (i < mAttrSb.Length)
                            {
                                // Each label is set to its column's buffer, including the trailing
                                // newline left by the last entry.
                                mPageAttrLbs[i].text = mAttrSb[i].ToString();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Linear search by pageID. It returns the first match, or null when no page has that ID.
        /// </summary>
        private GemPageInfo _GetGemPage(int pageId)
        {
            for (int i = 0; i < mPageList.Count; ++i)
            {
                if (mPageList[i].pageID == pageId)
                {
                    return mPageList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Redraws both the gem view and the attribute total for the newly selected page.
        /// </summary>
        private void _OnGemPageChanged()
        {
            if(mGemPageMenu != null)
            {
                CurrentGemPageID = mGemPageMenu.CurrentPageID;
                ShowGemEquipInfo(CurrentGemPageID);
                ShowAttrTotalInfo(CurrentGemPageID);
            }
        }

        private void _OnClickEquip(GameObject go)
        {
            // The page is handed over through a static field on GemMainPanel. The gem screen opens
            // on its equip tab, and its return state is set so that leaving it comes back to this
            // hero gem screen.
            GemMainPanel.currentPageID = CurrentGemPageID;
            TSingleton<UIJumpStateManager>.GetInstance().gemInitPanel = GemPage.Equip;
            TSingleton<UIJumpStateManager>.GetInstance().gemReturnState = GameState.HeroGemMain;
            TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.GemMain);
        }

        private void _OnClickBuy(GameObject go)
        {
            // The store opens on its gem category and returns to this hero gem screen when closed.
            TSingleton<UIJumpStateManager>.GetInstance().storeInitPanel = UIMenuData.StoreItemType.Gem;
            TSingleton<StorePanelJumpMgr>.GetInstance().QuitJumpState = GameState.HeroGemMain;
            TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.Store);
        }
    }
}
