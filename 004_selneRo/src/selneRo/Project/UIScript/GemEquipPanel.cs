/*
 * Shows one gem page's slots and the combined attribute bonuses of the gems on it, and passes
 * gem-list picks and buy clicks on to the gem system's equip manager. Show(pageId) records the
 * page, subscribes to the GemListPanel once, fetches the page info and calls InitShow. On the
 * first showing, the DelayInit coroutine activates the slot objects, collects their
 * GemPageSlotItem components, waits, and only then draws the slots. Later showings draw at once.
 * Attribute text is built from the equip manager's temporary equip array when one exists, and from
 * the page's saved slot instance IDs otherwise. Equip-manager and page-manager events, subscribed
 * in Initialize and removed in OnDestroy, redraw slots, attributes and a short effect.
 */
using selneRo.Project.UIScript;
using UnityEngine;
using System.Text;
using System.Collections;
using System.Collections.Generic;

namespace selneRo.Project.UIScript
{
    public class GemEquipPanel : NGUIBasePanel
    {
        /// <summary>
        /// Slot objects supplied by the XData component; index i here matches slotArray[i] of the
        /// page and mSlotItemArray[i].
        /// </summary>
        private GameObject[] mSlotObjArray;
        /// <summary>
        /// Filled only inside DelayInit; while it is null, ShowSlotInfo draws nothing.
        /// </summary>
        private GemPageSlotItem[] mSlotItemArray;
        private GameObject mNoAttrTipTag;
        private GemListPanel mListPanel;
        private GameObject mEffectTag;

        /// <summary>
        /// Static, so it can be set before the panel is shown; when it is 0 or more, each
        /// ShowSlotInfo selects that slot, and Hide puts it back to -1.
        /// </summary>
        private static int _defaultSelectSlotIndex = -1;
        public static int defaultSelectSlotIndex { get { return _defaultSelectSlotIndex; } set { _defaultSelectSlotIndex = value; } }
        public int CurrentGemPageID { get; private set; }

        /// <summary>
        /// Set at the end of DelayInit; InitShow uses it to choose between drawing immediately and
        /// starting the coroutine.
        /// </summary>
        private bool mIsInitFinished = false;

        /// <summary>
        /// Item IDs, not instance IDs, of the gems counted in the attribute summary; it is cleared
        /// and rebuilt on every ShowPageAttrInfo.
        /// </summary>
        private List<int> mEquipSettingList = new List<int>();
        private selneRo.GameLogic.Others.GemSystem.GemPageInfo mCurPageInfo;
        /// <summary>
        /// Labels and builders pair by index: builder k becomes the text of label k.
        /// </summary>
        private UILabel[] mPageAttrLbs = new UILabel[3];
        private StringBuilder[] mAttrSb = new StringBuilder[3];

        /// <summary>
        /// XData is read before components are looked up so that mSlotObjArray is known; the
        /// manager subscriptions made here are removed in OnDestroy.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            InitXData();
            InitComponent();

            AddListener();
        }

        protected override void OnDestroy()
        {
            RemoveListener();
            base.OnDestroy();
        }

        private void InitXData()
        {
            // Without this component mSlotObjArray stays null, and DelayInit skips slot setup but
            // still marks initialisation finished.
            XDataGemEquipPanel xDataPanel = GetComponent<XDataGemEquipPanel>();
            if (xDataPanel != null)
            {
                enabled = xDataPanel.enabled;
                mSlotObjArray = xDataPanel.slots;
            }
        }

        private void InitComponent()
        {
            Transform tra = transform;

            mNoAttrTipTag = UITools.GetUIGameObject(tra, "Anchor_Center/Content/Equip/Center/Property/Tips");
            mEffectTag = UITools.GetUIGameObject(tra, "effect");

            // Each label is optional; a missing one leaves its entry null, which the
            // empty-attribute branch checks for.
            UILabel lb = UITools.GetUIComponent<UILabel>(tra, "Anchor_Center/Content/Equip/Center/Property/Content");
            if (lb != null)
            {
                mPageAttrLbs[0] = lb;
            }

            lb = UITools.GetUIComponent<UILabel>(tra, "Anchor_Center/Content/Equip/Center/Property/Content2");
            if (lb != null)
            {
                mPageAttrLbs[1] = lb;
            }

            lb = UITools.GetUIComponent<UILabel>(tra, "Anchor_Center/Content/Equip/Center/Property/Content3");
            if (lb != null)
            {
                mPageAttrLbs[2] = lb;
            }

            for (int i = 0; i < mAttrSb.Length; ++i)
            {
                mAttrSb[i] = new StringBuilder();
            }
        }

        /// <summary>
        /// Slot objects are activated, then one frame passes before their components are fetched,
        /// so the components come from objects that have been active for a frame.
        /// </summary>
        private IEnumerator DelayInit()
        {
            if (mSlotObjArray != null)
            {
                int slotLength = mSlotObjArray.Length;

                mSlotItemArray = new GemPageSlotItem[slotLength];

                for (int i = 0; i < slotLength; ++i)
                {
                    mSlotObjArray[i].SetActive(true);
                }

                yield return new WaitForEndOfFrame();

                for (int i = 0; i < slotLength; ++i)
                {
                    mSlotItemArray[i] = mSlotObjArray[i].GetComponent<GemPageSlotItem>();
                }
            }

            // The flag stays false until this wait ends, so InitShow keeps taking the coroutine
            // branch during it; the slots are drawn afterwards.
            yield return new WaitForSeconds(0.4f);

            mIsInitFinished = true;

            ShowSlotInfo();
        }

        /// <summary>
        /// The list panel is looked up and subscribed only while mListPanel is null, so repeated
        /// Shows don't add duplicate handlers. If GetPage returns null, mCurPageInfo keeps the
        /// previously shown page.
        /// </summary>
        public void Show(int pageId)
        {
            base.Show();

            this.CurrentGemPageID = pageId;

            if (mListPanel == null)
            {
                mListPanel = PlayerUIManager.UIManager.Instance.GetPanelWithType<GemListPanel>();

                if (mListPanel != null)
                {
                    mListPanel.onSelectGemItem += OnSelectedGem;
                    mListPanel.onClickBuyGem += OnClickBuyGem;
                }
            }

            selneRo.GameLogic.Others.GemSystem.GemPageInfo pageInfo = cybeZo.TSingleton<selneRo.GameLogic.Others.GemSystem.GemSystem>.GetInstance().pageMgr.GetPage(pageId);
            if (pageInfo != null)
            {
                mCurPageInfo = pageInfo;
            }

            InitShow();
        }

        private void InitShow()
        {
            if (mIsInitFinished)
            {
                ShowSlotInfo();
            }
            else
            {
                // Unity cannot start a coroutine on an inactive object, so nothing is initialised
                // on an inactive show; a later Show retries.
                if (this.gameObject.activeInHierarchy)
                {
                    StartCoroutine("DelayInit");
                }
            }

            // Attributes need only mCurPageInfo and the labels, so they are drawn even before the
            // slot views exist.
            ShowPageAttrInfo();
        }

        public override bool Hide()
        {
            Reset();

            return base.Hide();
        }

        private void Reset()
        {
            defaultSelectSlotIndex = -1;
        }

        private void ShowSlotInfo()
        {
            // The loop runs over the page's slot count; page slots without a view are skipped, and
            // views beyond that count keep their old content.
            if (mCurPageInfo != null && mSlotItemArray != null)
            {
                int slotLength = mCurPageInfo.slotArray.Length;

                for (int i = 0; i < slotLength; ++i)
                {
                    if (i < mSlotItemArray.Length)
                    {
                        mSlotItemArray[i].ShowInfo(GemPageSlotItem.ParentPanel.Equip, mCurPageInfo.slotArray[i]);
                    }
                }

                // The default selection is reapplied after every redraw for as long as the static
                // index stays set.
                OnSelectDefaultSlot();
            }
        }

        private void OnSelectDefaultSlot()
        {
            if (defaultSelectSlotIndex < 0)
            {
                return;
            }

            if (mSlotItemArray != null && defaultSelectSlotIndex < mSlotItemArray.Length)
            {
                OnSelectSlot(mSlotItemArray[defaultSelectSlotIndex]);
            }
        }

        /// <summary>
        /// Unsaved edits take precedence: a non-null temp equip array is read instead of the page's
        /// saved instance IDs.
        /// </summary>
        private void ShowPageAttrInfo()
        {
            if (mCurPageInfo != null)
            {
                mEquipSettingList.Clear();

                int[] equipArray = cybeZo.TSingleton<selneRo.GameLogic.Others.GemSystem.GemSystem>.GetInstance().equipMgr.tempEquipArray;

                // Null means there is no pending modification. The saved IDs are read with
                // slotArray.Length as the bound, and an ID of 0 or less is an empty slot.
                if (equipArray == null)
                {
                    for (int jj = 0; jj < mCurPageInfo.slotArray.Length; ++jj)
                    {
                        int instanceId = mCurPageInfo.slotInstanceIDArray[jj];
                        if (instanceId > 0)
                        {
                            selneRo.GameLogic.Others.GemSystem.GemInstanceItemInfo insItemInfo = cybeZo.TSingleton<selneRo.GameLogic.Others.GemSystem.GemSystem>.GetInstance().itemMgr.GetInstanceItemInfo(instanceId);

                            if (insItemInfo != null)
                            {
                                mEquipSettingList.Add(insItemInfo.itemID);
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < equipArray.Length; ++i)
                    {
                        int insId = equipArray[i];

                        if (insId > 0)
                        {
                            selneRo.GameLogic.Others.GemSystem.GemInstanceItemInfo insItemInfo = cybeZo.TSingleton<selneRo.GameLogic.Others.GemSystem.GemSystem>.GetInstance().itemMgr.GetInstanceItemInfo(insId);

                            if (insItemInfo != null)
                            {
                                mEquipSettingList.Add(insItemInfo.itemID);
                            }
                        }
                    }
                }

                // With no gems counted, the tip is shown and every existing label is cleared.
                if (mEquipSettingList.Count == 0)
                {
                    UITools.SetActive(mNoAttrTipTag, true);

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
                    UITools.SetActive(mNoAttrTipTag, false);

                    List<GemPagePanel.AttrDesc> attrList = GemPagePanel.GetAttrDesc(mEquipSettingList);

                    if (attrList != null)
                    {
                        // The three builders are reused across calls and emptied rather than
                        // reallocated.
                        for (int i = 0; i < mAttrSb.Length; ++i)
                        {
                            if (mAttrSb[i].Length > 0)
                            {
                                mAttrSb[i].Remove(0, mAttrSb[i].Length);
                            }
                        }

                        // Entries are spread round-robin over three labels: with five entries (0
                        // to 4), labels get 0,1,2,0,1, so label 0 shows entries 0 and 3. RATE
                        // entries get a % suffix, and every value uses two decimals, so 12.5
                        // prints as "12.50".
                        for (int k = 0; k < attrList.Count; ++k)
                        {
                            int lbIndex = k % 3;

                            if (attrList[k].addType == selneRo.GameLogic.Others.GemSystem.GemAttributeInfo.AddType.RATE)
                            {
                                if (lbIndex < mAttrSb.Length)
                                {
                                    mAttrSb[lbIndex].AppendFormat("{0} +{1}%\n", attrList[k].name, attrList[k].value.ToString("0.00"));
                                }
                            }
                            else
                            {
                                if (lbIndex < mAttrSb.Length)
                                {
                                    mAttrSb[lbIndex].AppendFormat("{0} +{1}\n", attrList[k].name, attrList[k].value.ToString("0.00"));
                                }
                            }
                        }

                        for (int k = 0; k < mPageAttrLbs.Length; ++k)
                        {
                            if (k < mAttrSb.Length)
                            {
                                mPageAttrLbs[k].text = mAttrSb[k].ToString();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscriptions go on the singleton managers, which outlive this panel, so RemoveListener
        /// must mirror each one.
        /// </summary>
        private void AddListener()
        {
            selneRo.GameLogic.Others.GemSystem.GemEquipMgr equipMgr = cybeZo.TSingleton<selneRo.GameLogic.Others.GemSystem.GemSystem>.GetInstance().equipMgr;
            equipMgr.onTempModifyGemPageChanged += OnTempModifyChanged;

            selneRo.GameLogic.Others.GemSystem.GemPageMgr pageMgr = cybeZo.TSingleton<selneRo.GameLogic.Others.GemSystem.GemSystem>.GetInstance().pageMgr;
            pageMgr.onOpenSlotOK += OnOpenSlotOK;
        }

        private void RemoveListener()
        {
            selneRo.GameLogic.Others.GemSystem.GemEquipMgr equipMgr = cybeZo.TSingleton<selneRo.GameLogic.Others.GemSystem.GemSystem>.GetInstance().equipMgr;
            equipMgr.onTempModifyGemPageChanged -= OnTempModifyChanged;

            selneRo.GameLogic.Others.GemSystem.GemPageMgr pageMgr = cybeZo.TSingleton<selneRo.GameLogic.Others.GemSystem.GemSystem>.GetInstance().pageMgr;
            pageMgr.onOpenSlotOK -= OnOpenSlotOK;

            if (mListPanel != null)
            {
                mListPanel.onSelectGemItem -= OnSelectedGem;
                mListPanel.onClickBuyGem -= OnClickBuyGem;
            }
        }

        /// <summary>
        /// Only reacts while active and for the page being shown; each slot view is updated from
        /// the temp array entry at the same index.
        /// </summary>
        private void OnTempModifyChanged(int pageId, int slotIndex)
        {
            if (!this.gameObject.activeInHierarchy)
            {
                return;
            }

            if (CurrentGemPageID == pageId)
            {
                int[] equipInsID = cybeZo.TSingleton<selneRo.GameLogic.Others.GemSystem.GemSystem>.GetInstance().equipMgr.tempEquipArray;

                // A null temp array ends the handler before attributes or the effect are
                // refreshed.
                if (equipInsID == null)
                {
                    return;
                }

                for (int i = 0; i < equipInsID.Length; ++i)
                {
                    if (i < mSlotItemArray.Length)
                    {
                        mSlotItemArray[i].UpdateInfo(equipInsID[i]);
                    }
                }
                ShowPageAttrInfo();

                SetEffectState(slotIndex);
            }
        }

        /// <summary>
        /// The effect is moved to the changed slot's world position, shown, and hidden after 0.3 s
        /// by DelayHideEffect; when the panel is inactive no coroutine starts and the effect stays
        /// on.
        /// </summary>
        private void SetEffectState(int slotIndex)
        {
            if (slotIndex < mSlotItemArray.Length && mEffectTag != null)
             {
                mEffectTag.transform.position = mSlotItemArray[slotIndex].transform.position;

                mEffectTag.SetActive(true);
                
				if (this.gameObject.activeInHierarchy)
				{
                    StartCoroutine("DelayHideEffect");
                }
            }
        }

        private IEnumerator DelayHideEffect()
        {
            yield return new WaitForSeconds(0.3f);
            UITools.SetActive(mEffectTag, false);
        }

        /// <summary>
        /// Opening slot index also redraws slot index + 1. Each of the two is redrawn only when it
        /// lies inside the page's slot array and has a slot view.
        /// </summary>
        private void OnOpenSlotOK(int pageId, int index)
        {
            if (!this.gameObject.activeInHierarchy || this.CurrentGemPageID != pageId)
            {
                return;
            }

            // The page is fetched again so the opened slot's new state comes from the page manager
            // rather than from the cached info.
            selneRo.GameLogic.Others.GemSystem.GemPageInfo pageInfo = cybeZo.TSingleton<selneRo.GameLogic.Others.GemSystem.GemSystem>.GetInstance().pageMgr.GetPage(pageId);

            if (pageInfo != null)
            {
                mCurPageInfo = pageInfo;

                if (index < mCurPageInfo.slotArray.Length && mSlotItemArray != null && index < mSlotItemArray.Length && mSlotItemArray[index] != null)
                {
                    mSlotItemArray[index].ShowInfo(GemPageSlotItem.ParentPanel.Equip, mCurPageInfo.slotArray[index]);
                }

                if (index + 1 < mCurPageInfo.slotArray.Length && mSlotItemArray != null && index + 1 < mSlotItemArray.Length && mSlotItemArray[index + 1] != null)
                {
                    mSlotItemArray[index + 1].ShowInfo(GemPageSlotItem.ParentPanel.Equip, mCurPageInfo.slotArray[index + 1]);
                }
            }
        }

        /// <summary>
        /// Only picks from the Equip list are handled; the gem is equipped on the page currently
        /// shown.
        /// </summary>
        private void OnSelectedGem(GemListPanel.ListType listType, int insId)
        {
            if (!this.gameObject.activeInHierarchy)
            {
                return;
            }

            if (listType == GemListPanel.ListType.Equip)
            {
                cybeZo.TSingleton<selneRo.GameLogic.Others.GemSystem.GemSystem>.GetInstance().equipMgr.EquipGem(CurrentGemPageID, insId);
            }
        }

        /// <summary>
        /// When unsaved temp edits exist, the confirm dialog (string 317) lets the player save them
        /// with RequestUpdateGemPageSetting or drop them with CancelModify; both choices then jump
        /// to the store, and without edits the jump happens directly.
        /// </summary>
        private void OnClickBuyGem(GemListPanel.ListType listType)
        {
            if (!this.gameObject.activeInHierarchy)
            {
                return;
            }

            if (listType == GemListPanel.ListType.Equip)
            {
                if (cybeZo.TSingleton<selneRo.GameLogic.Others.GemSystem.GemSystem>.GetInstance().equipMgr.tempEquipArray != null)
                {
                    PlayerUIManager.UIManager.Instance.GetPanel<MessageCheckPanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["MessageCheckPanel"], true).ShowMessage(UIHelper.getString(317),
                        () =>
                        {
                            cybeZo.TSingleton<selneRo.GameLogic.Others.GemSystem.GemSystem>.GetInstance().equipMgr.RequestUpdateGemPageSetting(CurrentGemPageID);
                            JumpGemStore();
                        },
                        () =>
                        {
                            cybeZo.TSingleton<selneRo.GameLogic.Others.GemSystem.GemSystem>.GetInstance().equipMgr.CancelModify(CurrentGemPageID);
                            JumpGemStore();
                        },
                        MessageTipType.Default);
                }
                else
                {
                    JumpGemStore();
                }
            }
        }

        /// <summary>
        /// The store's initial tab is set first, so it is already in place when the game state
        /// changes to the store.
        /// </summary>
        private void JumpGemStore()
        {
            cybeZo.TSingleton<UIJumpStateManager>.GetInstance().storeInitPanel = selneRo.DataManager.UI.UIMenuData.StoreItemType.GemStore;
            cybeZo.TSingleton<GameStateManager>.GetInstance().ChangeState(selneRo.Project.Assets.Scripts.GameStates.GameState.GameState_Store);
        }

        /// <summary>
        /// A null item or slot info is ignored. An IDLE_LOCK slot opens the slot-state panel; any
        /// other state opens the list filtered by the slot's canEquipType.
        /// </summary>
        public void OnSelectSlot(GemPageSlotItem slotItem)
        {
            if (slotItem != null && slotItem.slotInfo != null)
            {
                if (slotItem.slotInfo.slotState.state == selneRo.GameLogic.Others.GemSystem.GemPageSlotStateInfo.SlotState.IDLE_LOCK)
                {
                    PlayerUIManager.UIManager.Instance.GetPanel<GemPageSlotStatePanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["GemPageSlotStatePanel"], true).Show(slotItem.slotInfo);
                }
                else
                {
                    selneRo.GameLogic.Others.GemSystem.GemItemInfo.GemType itemType = slotItem.slotInfo.canEquipType;

                    if (mListPanel != null)
                    {
                        mListPanel.OpenTypeItem((GemType)itemType);
                    }
                }
            }
        }
    }
}
