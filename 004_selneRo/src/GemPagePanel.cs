/*
 * Drives the gem page screen. It lists the player's gem pages from the GemSystem page manager as
 * items under a grid, lets one page be selected, and shows that page's slots and summed attribute
 * bonuses. Initialize loads the config and prefabs, finds child widgets, and subscribes to page,
 * equip and tutorial events; OnDestroy unsubscribes them. Selecting a page sets currentPageID and
 * mCurrentPageInfo, which the slot and attribute views read. Slot item components are only
 * gathered by the DelayInit coroutine, so slot drawing waits on mIsInitFinished. Creating a page
 * goes through a purchase dialog, then a create request, then a list-changed event that selects
 * the new page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using selneRo.GameLogic.Others.GemSystem;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Helper;
using selneRo.Project.UIScript;
using selneRo.GameLogic.UILogic.GameHallLogic;
using cybeZo;
using PlayerUIManager;

public class GemPagePanel : NGUIBasePanel
{
    /// <summary>
    /// Crystal and coin prices for the next page. OnClickNewBtn fills them, and
    /// RequestCreateGemPage reads the crystal one when a purchase choice arrives.
    /// </summary>
    private int mCrystalCost;
    private int mCoinCost;
	/// <summary>
	/// Id reported by a successful create. OnPageListChanged selects that page after the list
	/// rebuilds, and OnSelectCreatePage resets the id to 0.
	/// </summary>
	private int mCreatePageID;
	/// <summary>
	/// Id of the shown page; 0 means none. Hide restores 0 through ResetData, so the next Show
	/// redraws even the same page, because OnSelectGemPage only acts when the id differs.
	/// </summary>
	public int currentPageID { get; private set; }

    /// <summary>
    /// Slot objects handed in by XDataGemPagePanel. DelayInit copies their GemPageSlotItem
    /// components into mSlotItemArray at the same indices.
    /// </summary>
    private GameObject[] mSlotArray;
    private Transform mPageRootTrans;

    private GameObject mPagePrefab;
    private GameObject mNewBtnPrefab;

    private GemPageSlotItem[] mSlotItemArray;

    /// <summary>
    /// Default name picked when the new-page button is clicked. It is reused by the create request
    /// once a currency is chosen.
    /// </summary>
    private string mNewPageName = string.Empty;    
    private BuyMessagePanel mCreatePanel;
    private GemPageItem mSelectedPageItem;
    private GemPageSlotItem mSelectedSlotItem;
    /// <summary>
    /// Scratch list of item ids equipped on the current page, rebuilt on every ShowPageAttrInfo
    /// call.
    /// </summary>
    private List<int> mEquipList = new List<int>();

    private GameObject mRightTag;
    private GameObject mSlotGemInfoTag;
    private GemInfoOfSlotPanel mSlotGemInfoPanel;

    /// <summary>
    /// Each check-button click flips this, so successive clicks alternate between playing the
    /// attribute animation forward and backward.
    /// </summary>
    private bool bForward = true;
    private UILabel mPageAttrNamLb;
    private UILabel mPageAttrValueLb;
	
	/// <summary>
	/// Name given to the new-page button child, so ShowPageList can find it among the page items
	/// and skip it.
	/// </summary>
	private string mNewBtnName = "Button_New";
	
	private GemMainPanel mMainPanel;
	
	/// <summary>
	/// Page limit. It stays 1 unless the global parameter lookup in InitData overwrites it; the
	/// new-page button only shows while the list is below it.
	/// </summary>
	private int m_MaxPageCount = 1;

    private Animation mAttrAnimation;
    private string mAttrAnim = "CheckAddAnimation";

	protected override void Initialize ()
	{
		base.Initialize ();
        // This order makes the slot array, prefabs and widgets exist before AddListener lets page
        // and equip events call into ShowPageList and the slot views.
        InitXData();
		InitData();
		InitComponent();
		AddListener();

	}

    private void InitXData()
    {
        XDataGemPagePanel xData = GetComponent<XDataGemPagePanel>();
        if (xData != null)
        {
            // Without this component, mSlotArray stays null and DelayInit builds no slot items.
            this.enabled = xData.enabled;
            mSlotArray = xData.slots;
        }
    }
    
    private void InitData()
    {
        // m_MaxPageCount is passed by ref so the global parameter can replace its default of 1.
        TSingleton<LevelInfoManager>.GetInstance().GetGloableParam(GlobalDefine.LUA_PARAM_MAX_INSCRIPTION_PAGE_NUM, ref m_MaxPageCount);
        mPagePrefab = UIPrefabManager.UIDefine["GemPageItem"].LoadUI() as GameObject;
        mNewBtnPrefab = UIPrefabManager.UIDefine["NewGemPageItem"].LoadUI() as GameObject;        
    }

    private void InitComponent()
    {
        Transform mainTrans = transform;

        // Grid that parents page items and the new-page button. ShowPageList returns early and
        // GetPageItem returns null when it is missing.
        mPageRootTrans = mainTrans.Find("Anchor_Right/Content/PanelAdjust/PageList/Grid");
        mRightTag = UITools.GetUIGameObject(mainTrans, "Anchor_Right/Content");
        if (mRightTag != null)
        {
            Transform propertyTrans = mRightTag.transform.Find("Property");
            if (propertyTrans != null)
            {
                mAttrAnimation = propertyTrans.animation;
                mPageAttrNamLb = UITools.GetUIComponent<UILabel>(propertyTrans, "Type");
                mPageAttrValueLb = UITools.GetUIComponent<UILabel>(propertyTrans,"Num");
                GameObject checkBtn = UITools.GetUIGameObject(propertyTrans, "CheckButton");
                if (checkBtn)
                {
                    UIEventListener.Get(checkBtn).onClick = OnClickCheck;
                }
            }
        }

        mSlotGemInfoTag = UITools.GetUIGameObject(mainTrans, "Anchor_Right/Upgrade");

        GameObject equipBtn = UITools.GetUIGameObject(mainTrans, "Anchor_Center/Button_Equip");
        if (equipBtn != null)
        {
            UIEventListener.Get(equipBtn).onClick = OnClickEquip;
        }
		
		// Main gem panel that OnJumpEquip asks to switch to its equip page.
		if(mMainPanel == null)
		{
			mMainPanel = UIManager.Instance.GetPanelWithType<GemMainPanel>();
		}
    }    

    #region 初始化延时处理

    /// <summary>
    /// OnSelectGemPage checks this flag to choose between redrawing slots directly and starting
    /// DelayInit.
    /// </summary>
    private bool mIsInitFinished = false;
    /// <summary>
    /// Started by name from the first page selection while the panel is active. It activates every
    /// slot object, waits until the frame ends, then reads each slot's GemPageSlotItem, marks init
    /// finished and draws the selected page.
    /// </summary>
    private IEnumerator DelayInit()
    {
        if (mSlotArray != null)
        {
            int arrayCount = mSlotArray.Length;
            mSlotItemArray = new GemPageSlotItem[arrayCount];
            for (int i = 0; i < arrayCount; i++)
            {
                mSlotArray[i].SetActive(true);
            }

            // The slot components are read only after the frame in which their objects were
            // activated has ended.
            yield return new WaitForEndOfFrame();

            for (int i = 0; i < arrayCount; i++)
            {
                mSlotItemArray[i] = mSlotArray[i].GetComponent<GemPageSlotItem>();
            }
        }

        mIsInitFinished = true;
        ShowSlotInfo();
    }
    #endregion

	protected override void OnDestroy ()
	{
		RemoveListener();
		base.OnDestroy();
	}

	public override void Show ()
	{
		// A full show reloads the page list and selects the grid's first child.
		base.Show ();
		InitShow();
	}
		
	/// <summary>
	/// Selects the given page only if its item already exists in the grid, without rebuilding the
	/// list, then refreshes the warn marks.
	/// </summary>
	public void Show (int pageId)
	{
		base.Show();
		GemPageItem pageItem = GetPageItem(pageId);
		if (pageItem!= null)
		{
			OnSelectGemPage(pageItem);
		}
        UpdatePageWarn();
	}

    public override bool Hide()
    {
        // Clearing currentPageID here makes the next selection after a Show count as new.
        ResetData();
        return base.Hide();
    }	

    private void InitShow()
    {
        mPageList = TSingleton<GemSystem>.GetInstance().pageMgr.pageList;
        ShowPageList();
        // The grid's first child is selected; if it carries no GemPageItem, nothing is selected.
        if(mPageRootTrans != null && mPageRootTrans.childCount>0)
        {
            Transform pageTrans = mPageRootTrans.GetChild(0);
            GemPageItem pageItem = pageTrans.GetComponent<GemPageItem>();
            if (pageItem != null)
            {
                OnSelectGemPage(pageItem);
            }
        }
    }

    #region GemPageList

    private List<GemPageInfo> mPageList;    
    /// <summary>
    /// Sizes the grid's children with UIHelper.PreparePrefab, names and wires each page item, and
    /// sends it its GemPageInfo. It then creates, shows or hides the new-page button against
    /// m_MaxPageCount, repositions the grid and refreshes the warn marks.
    /// </summary>
    private void ShowPageList()
    {
        if (mPageRootTrans == null || mPagePrefab == null || mPageList == null)
        {
            return;
        }
        Transform newBtnTrans = mPageRootTrans.FindChild(mNewBtnName);
        int itemCount = 0;
        // An existing button is hidden first and counted as one extra child, e.g. 3 pages plus the
        // button give itemCount 4.
        if (newBtnTrans != null)
        {
            newBtnTrans.gameObject.SetActive(false);
            itemCount = mPageList.Count + 1;
        }
        else
        {
            itemCount = mPageList.Count;
        }

        UIHelper.PreparePrefab(mPageRootTrans, itemCount, mPagePrefab);
        int listIndex = 0;
        for (int i = 0; i < itemCount; i++)
        {
            GemPageInfo page = null;
            if (i > mPageRootTrans.childCount)
            {
                break;
            }
            Transform itemTrans = mPageRootTrans.GetChild(i);
            // The button child is skipped by name, so listIndex advances only for page items and
            // stays aligned with mPageList.
            if (itemTrans != null && itemTrans.name != mNewBtnName)
            {                
                if (listIndex < mPageList.Count)
                {
                    page = mPageList[listIndex];
                }
                else
                {
                    page = mPageList[mPageList.Count-1];
                }
                
                // Two-digit names, e.g. index 3 becomes "03", keep text order equal to list order
                // for up to 100 items.
                itemTrans.name = listIndex.ToString("D2");
                UIEventListener.Get(itemTrans.gameObject).onClick = OnClickPageItem;
                // Sent as a message with DontRequireReceiver, so a child without UpdateItemInfo is
                // skipped silently.
                itemTrans.SendMessage("UpdateItemInfo", page, SendMessageOptions.DontRequireReceiver);
                listIndex++;
            }
        }

        // With a limit of 4, three pages show the button and four pages hide it.
        if (mPageList.Count < m_MaxPageCount)
        {
            if (newBtnTrans == null)
            {
                GameObject newBtnGo = NGUITools.AddChild(mPageRootTrans.gameObject, mNewBtnPrefab);
                newBtnGo.name = mNewBtnName;
                if (newBtnGo != null)
                {
                    UIEventListener.Get(newBtnGo).onClick = OnClickNewBtn;
                }
            }
            else
            {
                newBtnTrans.gameObject.SetActive(true);
            }
        }
        else
        {
            if(newBtnTrans!=null)
            {
                newBtnTrans.gameObject.SetActive(false);
            }
        }

        mPageRootTrans.SendMessage("Reposition", SendMessageOptions.DontRequireReceiver);
        // The delayed refresh only starts while the panel is active, since Unity cannot start a
        // coroutine on an inactive object.
        if (this.gameObject.activeInHierarchy && mPageRootTrans != null)
        {
            StartCoroutine(UITools.DelayFresh(mPageRootTrans, 0.5f));
        }

        UpdatePageWarn();
    }

    /// <summary>
    /// Sets each visible page item's warning: true when its page has an open, empty slot and some
    /// owned gem of that slot's type is not yet equipped on that page. Pages without an item in the
    /// grid are skipped.
    /// </summary>
    private void UpdatePageWarn()
    {
        List<GemPageInfo> pageList =  TSingleton<GemSystem>.GetInstance().pageMgr.pageList;
        for (int i = 0; i < pageList.Count;i++)
        {
            GemPageInfo page = pageList[i];
            if (page != null)
            {
                bool canEquip = false;
                for (int j = 0; j < page.slotArray.Length; j++)
                {
                    if (page.slotArray[j].slotState.state == GemPageSlotStateInfo.SlotState.Open && page.slotArray[j].equipInstanceID == 0)
                    {
                        List<GemInstanceItemInfo> tmpInfoList = TSingleton<GemSystem>.GetInstance().itemMgr.GetInstanceItemInfoList(page.slotArray[j].canEquipType);
                        if(tmpInfoList != null)
                        {
                            // Find returns the first gem instance whose equipPageList lacks this
                            // page id, or null when every candidate is already used on the page.
                            GemInstanceItemInfo tmpInfo = tmpInfoList.Find(data => !data.equipPageList.Contains(page.pageID));
                            if(tmpInfo!=null)
                            {
                                canEquip = true;
                                break;
                            }
                        }
                    }
                }
                var item = GetPageItem(page.pageID);
                if (item != null)
                {
                    item.UpdateWarn(canEquip);
                }
            }
        }
    }
		
	/// <summary>
	/// Reselecting the current page does nothing. Otherwise it highlights the new item,
	/// unhighlights the previous one, records the id and its GemPageInfo, then redraws the slots
	/// and the attribute summary.
	/// </summary>
	public void OnSelectGemPage(GemPageItem pageItem)
	{
		if(pageItem == null)
		{
			return;
		}
		if (this.currentPageID != pageItem.pageID)
		{
			pageItem.OnSelected(true);
			if (mSelectedPageItem != null && mSelectedPageItem != pageItem)
			{
				mSelectedPageItem.OnSelected(false);
			}
			mSelectedPageItem = pageItem;
			currentPageID = pageItem.pageID;
			// This is null when no page in mPageList has the id, which makes ShowSlotInfo and
			// ShowPageAttrInfo do nothing.
			mCurrentPageInfo = mPageList.Find(info => info.pageID == currentPageID);

            if (mIsInitFinished)
            {
                ShowSlotInfo();
            }
            else if (this.gameObject.activeInHierarchy)
            {
                // DelayInit calls ShowSlotInfo itself when done. If the panel is inactive, neither
                // path runs and the slots stay unbuilt until a later selection.
                StartCoroutine("DelayInit");
            }         
            ShowPageAttrInfo();
		}
	}

    #endregion

    #region Slot
	
	private GemPageInfo mCurrentPageInfo;
    /// <summary>
    /// Fills each slot item with the slot at the same index of the current page. Slot items beyond
    /// the page's slot count keep what they last showed.
    /// </summary>
    private void ShowSlotInfo()
    {
        if (mCurrentPageInfo == null || mSlotItemArray == null)
        {
            return;
        }
        for (int i = 0; i < mSlotItemArray.Length; i++)
        {
            if (i < mCurrentPageInfo.slotArray.Length)
            {
                mSlotItemArray[i].ShowInfo(GemPageSlotItem.ParentPanel.PageList, mCurrentPageInfo.slotArray[i]);
            }
        }
    }

    /// <summary>
    /// Handles three cases. An open slot holding a gem dims the other slots, swaps the right
    /// content for the gem info area and shows it. An open empty slot preselects its index for the
    /// equip panel and jumps there. Any other state opens the slot state panel.
    /// </summary>
    public void OnSelectSlot(GemPageSlotItem slotItem)
    {
        mSelectedSlotItem = slotItem;
        if (slotItem != null && slotItem.slotInfo != null)
        {
            if (slotItem.slotInfo.slotState.state == GemPageSlotStateInfo.SlotState.Open && slotItem.slotInfo.equipInstanceID > 0)
            {
                for (int i = 0; i < mSlotItemArray.Length; i++)
                {
                    if (mSlotItemArray[i] != slotItem)
                    {
                        // OnHideGemInfoPanel restores full alpha.
                        mSlotItemArray[i].SetAlpha(0.3f);
                    }
                }
                UITools.SetActive(mRightTag, false);
                UITools.SetActive(mSlotGemInfoTag, true);
                if (this.gameObject.activeInHierarchy)
                {
                    StartCoroutine("ShowSlotGemInfo");
                }
            }
            else if (slotItem.slotInfo.slotState.state == GemPageSlotStateInfo.SlotState.Open && slotItem.slotInfo.equipInstanceID <= 0)
            {
                //跳转到装备界面
                GemEquipPanel.defaultSelectSlotIndex = slotItem.slotInfo.index;
                OnJumpEquip();
            }
            else
            {
                UIManager.Instance.GetPanel<GemPageSlotStatePanel>(UIPrefabManager.UIDefine["GemPageSlotStatePanel"], true).Show(slotItem.slotInfo);
            }
        }
    }

    public void OnHideGemInfoPanel()
    {
        for (int i = 0; i < mSlotItemArray.Length; i++)
        {
            mSlotItemArray[i].SetAlpha(1f);
        }
    }

    /// <summary>
    /// On first use it waits a frame, fetches GemInfoOfSlotPanel from the upgrade area and hooks
    /// its hide event so the right content returns. Later calls show the selected slot's gem at
    /// once.
    /// </summary>
    private IEnumerator ShowSlotGemInfo()
    {
        if(mSlotGemInfoPanel == null)
        {
            yield return new WaitForEndOfFrame();
            mSlotGemInfoPanel = mSlotGemInfoTag.GetComponent<GemInfoOfSlotPanel>();
            if (mSlotGemInfoPanel != null)
            {
                mSlotGemInfoPanel.On_Hide += OnSlotGemInfoPanelHide;
            }
        }
        if (mSlotGemInfoPanel != null)
        {
            mSlotGemInfoPanel.Show(mSelectedSlotItem.slotInfo.equipInstanceID);
        }        
    }

    #endregion

    #region PageAttr

    /// <summary>
    /// One attribute line: name, summed value and add type. GetAttrDesc merges gems that share both
    /// name and add type into one entry.
    /// </summary>
    public struct AttrDesc
    {
        public string name;
        public float value;
        public GemAttributeInfo.AddType addType;
    }

   
    /// <summary>
    /// Collects the item ids of gems in the page's slots and merges their attributes. It writes
    /// names and values as parallel lines into two labels, so line n of each belongs together.
    /// </summary>
    private void ShowPageAttrInfo()
    {
        mEquipList.Clear();
        if (mCurrentPageInfo != null && mCurrentPageInfo.slotInstanceIDArray != null)
        {
            for (int i = 0; i < mCurrentPageInfo.slotArray.Length; i++)
            {
                int instanceId = mCurrentPageInfo.slotInstanceIDArray[i];
                // Only positive instance ids that the item manager resolves add an item id; empty
                // slots are skipped.
                if (instanceId > 0)
                {
                    GemInstanceItemInfo instanceInfo = TSingleton<GemSystem>.GetInstance().itemMgr.GetInstanceItemInfo(instanceId);
                    if (instanceInfo != null)
                    {
                        mEquipList.Add(instanceInfo.itemID);
                    }
                }
            }
            List<AttrDesc> attrDescList = GetAttrDesc(mEquipList);
            if (attrDescList != null)
            {
                StringBuilder nameBuilder = new StringBuilder();
                StringBuilder valueBuilder = new StringBuilder();
                for (int i = 0; i < attrDescList.Count; i++)
                {
                    nameBuilder.AppendLine(attrDescList[i].name);
                    // Random add type prints as a percent: a value of 2.5 shows "+2.50%", while
                    // other types show "+2.50".
                    if (attrDescList[i].addType == GemAttributeInfo.AddType.Random)
                    {
                        valueBuilder.AppendLine("+" + attrDescList[i].value.ToString("0.00") + "%");
                    }
                    else
                    {
                        valueBuilder.AppendLine("+" + attrDescList[i].value.ToString("0.00"));
                    }
                }

                if (mPageAttrNamLb)
                {
                    mPageAttrNamLb.text = nameBuilder.ToString();
                }
                if(mPageAttrValueLb)
                {
                    mPageAttrValueLb.text = valueBuilder.ToString();
                }
            }
        }
    }

    #endregion

    #region UIListener

    private void OnClickPageItem(GameObject go)
    {
        GemPageItem pageItem = go.GetComponent<GemPageItem>();
        if (pageItem != null)
        {
            OnSelectGemPage(pageItem);
        }
    }

    private void OnClickNewBtn(GameObject go)
    {
        mNewPageName = GetNewPageName();
        // The new page would be number Count + 1, e.g. with 2 pages the price of page 3 is asked
        // for, once per cost type id.
        int pageIndex = mPageList.Count + 1;
        mCrystalCost = GetCreateGemPageCost(pageIndex, 1011);
        mCoinCost = GetCreateGemPageCost(pageIndex,1004);

        // The dialog is fetched and its buy callback subscribed once; later clicks reuse it with
        // the updated prices.
        if (mCreatePanel == null)
        {
            mCreatePanel = UIManager.Instance.GetPanel<BuyMessagePanel>(UIPrefabManager.UIDefine["BuyMessagePanel"], true);
            if (mCreatePanel != null)
            {
                mCreatePanel.onClickBuy += RequestCreateGemPage;
            }
        }

        if (mCreatePanel != null)
        {
            mCreatePanel.Show(UIStringHelper.GetUIStringInfo(29),mCrystalCost,mCoinCost);
        }
    }

    #endregion

    #region Equip

    private void OnClickEquip(GameObject go)
    {
        OnJumpEquip();
    }

    /// <summary>
    /// Does nothing without a selected page, e.g. after Hide set the id to 0. The page id is
    /// published through the static GemMainPanel.currentPageID before the main panel switches
    /// pages.
    /// </summary>
    private void OnJumpEquip()
    {
        if(currentPageID<=0)
        {
            return;
        }
        if (mMainPanel != null)
        {
            GemMainPanel.currentPageID = this.currentPageID;
            mMainPanel.SetGemPage(GemPage.Equip);
        }
    }
    #endregion

    #region CheckTip

    private void OnClickCheck(GameObject go)
    {
        bForward = !bForward;
        if (mAttrAnimation != null)
        {
            UIAnimationHelper.Instance.PlayAnimation(mAttrAnimation,mAttrAnim,bForward, 1f);
        }
    }

    #endregion

    #region Name

    /// <summary>
    /// Appends increasing numbers to the localized prefix until no existing page has the name, e.g.
    /// with prefix1 and prefix2 taken it returns prefix3. The loop ends because the page list is
    /// finite.
    /// </summary>
    private string GetNewPageName()
    {
        int n = 1;
        string newName = string.Format("{0}{1}",UIStringHelper.GetUIStringInfo(92),n);
        while(!IsValidPageName(newName))
        {
            n += 1;
            newName = string.Format("{0}{1}", UIStringHelper.GetUIStringInfo(92), n);
        }
        return newName;
    }

    /// <summary>
    /// True only when the loop runs past the end without a match, so a duplicate name gives false
    /// and an empty list gives true.
    /// </summary>
    private bool IsValidPageName(string name)
    {
        bool valid = false;
        int i = 0;
        for (; i < mPageList.Count; i++)
        {
            if(mPageList[i].name == name)
            {
                valid = false;
                break;
            }
        }
        if(i>=mPageList.Count)
        {
            valid = true;
        }
        return valid;
    }
    
    #endregion

    #region Cost

    private int GetCreateGemPageCost(int pageIndex, int costTye)
    {
        return TSingleton<GemSystem>.GetInstance().luaMgr.CreateGemPageCost(pageIndex, costTye);
    }

    #endregion

    #region EventListener

    /// <summary>
    /// Every handler added here is removed in RemoveListener on destroy. An event left holding
    /// these delegates would keep referring to this panel after it is destroyed.
    /// </summary>
    private void AddListener()
    {
        addNewTeachEvent();
        GemPageMgr pageMgr  = TSingleton<GemSystem>.GetInstance().pageMgr;
        pageMgr.onGemPageListChanged += OnPageListChanged;
        pageMgr.onCreateGemPageOK += OnCreatGemPageOK;
        pageMgr.onModifyGemPageNameOK += OnModifyPageNameOK;
        pageMgr.onPageInfoChanged += OnPageInfoChanged;
        GemEquipMgr equipMgr = TSingleton<GemSystem>.GetInstance().equipMgr;
        equipMgr.onModifyOK += OnEquipModifyOK;
    }

    private void RemoveListener()
    {
        removeNewTeachEvent();
        GemPageMgr pageMgr = TSingleton<GemSystem>.GetInstance().pageMgr;
        pageMgr.onGemPageListChanged -= OnPageListChanged;
        pageMgr.onCreateGemPageOK -= OnCreatGemPageOK;
        pageMgr.onModifyGemPageNameOK -= OnModifyPageNameOK;
        pageMgr.onPageInfoChanged -= OnPageInfoChanged;
        GemEquipMgr equipMgr = TSingleton<GemSystem>.GetInstance().equipMgr;
        equipMgr.onModifyOK -= OnEquipModifyOK;

        // The dialog and gem info subscriptions are made lazily, so they are removed only if those
        // objects were obtained.
        if (mCreatePanel != null)
        {
            mCreatePanel.onClickBuy -= RequestCreateGemPage;
        }

        if(mSlotGemInfoPanel != null)
        {
            mSlotGemInfoPanel.On_Hide -= OnSlotGemInfoPanelHide;
        }
    }

    /// <summary>
    /// Rebuilds the list on any change. If a create response stored an id first, the new page is
    /// selected after a short wait.
    /// </summary>
    private void OnPageListChanged()
    {
        mPageList = TSingleton<GemSystem>.GetInstance().pageMgr.pageList;
        ShowPageList();
        if (mCreatePageID>0 && this.gameObject.activeInHierarchy)
        {
            StartCoroutine("OnSelectCreatePage");
        }
    }

    /// <summary>
    /// Only stores the id; the selection happens in OnPageListChanged, which relies on this event
    /// arriving before the list change.
    /// </summary>
    private void OnCreatGemPageOK(int pageId)
    {
        mCreatePageID = pageId;
    }

    private void OnModifyPageNameOK(int pageId)
    {
        GemPageItem pageItem = GetPageItem(pageId);
        if(pageItem!=null)
        {
            pageItem.UpdatePageItemName();
        }
    }

    /// <summary>
    /// Only redraws when visible and when the changed page is the selected one; other pages'
    /// changes are ignored here.
    /// </summary>
    private void OnPageInfoChanged(int pageId)
    {
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }
        if (currentPageID != pageId)
        {
            return;
        }
        ShowSlotInfo();
        ShowPageAttrInfo();
    }

    /// <summary>
    /// Recomputes one page's warn mark with the same rule UpdatePageWarn uses for every page.
    /// </summary>
    private void OnEquipModifyOK(int pageId)
    {
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }        
        GemPageInfo page = TSingleton<GemSystem>.GetInstance().pageMgr.GetPage(pageId);
        if (page != null)
        {
            bool canEquip = false;
            for (int i = 0; i < page.slotArray.Length; i++)
            {
                if (page.slotArray[i].slotState.state == GemPageSlotStateInfo.SlotState.Open && page.slotArray[i].equipInstanceID == 0)
                {
                    List<GemInstanceItemInfo> tmpInfoList = TSingleton<GemSystem>.GetInstance().itemMgr.GetInstanceItemInfoList(page.slotArray[i].canEquipType);
                    if (tmpInfoList != null)
                    {
                        GemInstanceItemInfo tmpInfo = tmpInfoList.Find(data => !data.equipPageList.Contains(page.pageID));
                        if (tmpInfo != null)
                        {
                            canEquip = true;
                            break;
                        }
                    }
                }
            }
            var item = GetPageItem(page.pageID);
            if (item != null)
            {
                item.UpdateWarn(canEquip);
            }
        }

    }

    /// <summary>
    /// Waits 0.1 seconds for the rebuilt grid, then selects the created page if its item is found.
    /// mCreatePageID returns to 0 either way, so later list changes do not reselect it.
    /// </summary>
    private IEnumerator OnSelectCreatePage()
    {
        yield return new WaitForSeconds(0.1f);
        GemPageItem pageItem = GetPageItem(mCreatePageID);
        if(pageItem!=null)
        {
            OnSelectGemPage(pageItem);
        }
        mCreatePageID = 0;
    }   

    #endregion

    #region UIHandler

    /// <summary>
    /// Coin purchases send the request at once. Diamond purchases pass it as a callback to
    /// UITools.CheckCrystal with the crystal cost. Any other price type sends nothing.
    /// </summary>
    private void RequestCreateGemPage(StorePriceDisplay.PriceType type)
    {
        if (type == StorePriceDisplay.PriceType.Coin)
        {
            TSingleton<GemSystem>.GetInstance().pageMgr.RequestCreateGemPage(mNewPageName, (byte)CurrencyType.Coin);
        }
        else if(type == StorePriceDisplay.PriceType.Diamond)
        {
            UITools.CheckCrystal(mCrystalCost, ()=> TSingleton<GemSystem>.GetInstance().pageMgr.RequestCreateGemPage(mNewPageName, (byte)CurrencyType.Crystal));
        }
    }

    private void OnSlotGemInfoPanelHide()
    {
        UITools.SetActive(mRightTag, true);
    }    

    #endregion

    private void ResetData()
    {
        currentPageID = 0;
    }
	
	private GemPageItem GetPageItem(int pageId)
	{
		// Linear search of the grid's children; returns the first item with a matching page id, or
		// null.
		if (mPageRootTrans != null)
        {
            for (int i = 0; i < mPageRootTrans.childCount; i++)
            {
                Transform itemTrans = mPageRootTrans.GetChild(i);
                GemPageItem pageItem = itemTrans.GetComponent<GemPageItem>();
                if (pageItem != null && pageItem.pageID == pageId)
                {
                    return pageItem;
                }
            }
        }
		return null;
	}

    #region Utility

    /// <summary>
    /// Sums attribute values per name and add type pair, in first-seen order. E.g. gems giving +5
    /// and +3 to the same attribute with the same add type yield one entry of 8. Ids the item
    /// manager cannot resolve are skipped.
    /// </summary>
    public static List<AttrDesc> GetAttrDesc(List<int> items)
    {
        if (items == null && items.Count == 0)
        {
            return null;
        }
        List<AttrDesc> result = new List<AttrDesc>();
        for (int i = 0; i < items.Count; i++)
        {
            GemItemInfo info = TSingleton<GemSystem>.GetInstance().itemMgr.GetItemInfo(items[i]);
            if (info != null)
            {
                string name = info.attributeInfo.attributeName;
                GemAttributeInfo.AddType type = info.attributeInfo.addType;
                int index = result.FindIndex(attr => attr.name == name && attr.addType == type);
                if (index >= 0)
                {
                    // AttrDesc is a struct, so the list entry is replaced with a new value rather
                    // than edited in place.
                    AttrDesc desc = new AttrDesc { name = name, addType = type, value = info.attributeInfo.value + result[index].value };
                    result[index] = desc;
                }
                else
                {
                    AttrDesc desc = new AttrDesc { name = name, addType = type, value = info.attributeInfo.value };
                    result.Add(desc);
                }
            }
        }
        return result;
    }

    #endregion
	
	#region 引导相关
    
    /// <summary>
    /// 增加引导相关的事件
    /// </summary>
    private void addNewTeachEvent()
    {
        NewComerSystem newComerSystem = TSingleton<NewComerSystem>.GetInstance();
        newComerSystem.AddEventListener(NewComerSystem.NewComerTeachEventType.TeachInsetGemButton, getInsetGemButton);
        newComerSystem.AddEventListener(NewComerSystem.NewComerTeachEventType.TeachClickInsetGemButton, clickInsetGemButton);
        newComerSystem.AddEventListener(NewComerSystem.NewComerTeachEventType.TutorialG_FindMofaZheng, GetMofaZhengButton);
        newComerSystem.AddEventListener(NewComerSystem.NewComerTeachEventType.TutorialG_ClickMofaZheng, ClickMofaZhengButton);
    }

    /// <summary>
    /// 删除引导相关的事件
    /// </summary>
    private void removeNewTeachEvent()
    {
       
        NewComerSystem newComerSystem = TSingleton<NewComerSystem>.GetInstance();
        newComerSystem.RemoveEventListener(NewComerSystem.NewComerTeachEventType.TeachInsetGemButton, getInsetGemButton);
        newComerSystem.RemoveEventListener(NewComerSystem.NewComerTeachEventType.TeachClickInsetGemButton, clickInsetGemButton);
        newComerSystem.RemoveEventListener(NewComerSystem.NewComerTeachEventType.TutorialG_FindMofaZheng, GetMofaZhengButton);
        newComerSystem.RemoveEventListener(NewComerSystem.NewComerTeachEventType.TutorialG_ClickMofaZheng, ClickMofaZhengButton);
    }

    /// <summary>
    /// 获取镶嵌宝石按钮
    /// </summary>
    /// <param name="obj"></param>
    private void getInsetGemButton(System.Object obj)
    {
        // Moves the equip button under the tutorial's object and saves its original parent on the
        // teach panel, so clickInsetGemButton can put it back.
        GameObject equipBtn = UITools.GetUIGameObject(transform, "Anchor_Center/Button_Equip");
        Transform tf = equipBtn.transform;
        NewComerTeachPanel n = UIManager.Instance.GetPanelWithType<NewComerTeachPanel>();
        n.TargetButtonSourceParent = tf.parent;
        tf.parent = ((GameObject)obj).transform;
        n.TargetButton = tf.gameObject;
    }
    
    /// <summary>
    /// 点击镶嵌宝石按钮
    /// </summary>
    /// <param name="obj"></param>
    private void clickInsetGemButton(System.Object obj)
    {
        NewComerTeachPanel n = UIManager.Instance.GetPanelWithType<NewComerTeachPanel>();
        Transform tf = ((GameObject)obj).transform;
        // Puts the button back under its saved parent, clears the teach panel's references, runs
        // the equip jump and marks the tutorial step finished.
        tf.parent = n.TargetButtonSourceParent;

        ((GameObject)obj).SetActive(false);
        ((GameObject)obj).SetActive(true);

        n.TargetButton = null;
        n.TargetButtonSourceParent = null;

        OnClickEquip((GameObject)obj);
        TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh = true;

    }
    
    
    /// <summary>
    /// 获取宝石页列表
    /// </summary>
    /// <param name="obj"></param>
    private void GetMofaZhengButton(System.Object obj)
    {
        // Same reparenting as getInsetGemButton, but for the whole page grid.
        Transform tf = mPageRootTrans;
        NewComerTeachPanel n = UIManager.Instance.GetPanelWithType<NewComerTeachPanel>();
        n.TargetButtonSourceParent = tf.parent;
        tf.parent = ((GameObject)obj).transform;
        n.TargetButton = tf.gameObject;
    }
    
    /// <summary>
    /// 点击宝石页列表
    /// </summary>
    /// <param name="obj"></param>
    private void ClickMofaZhengButton(System.Object obj)
    {
        NewComerTeachPanel n = UIManager.Instance.GetPanelWithType<NewComerTeachPanel>();
        Transform tf = ((GameObject)obj).transform;
        // Restores the grid's original parent and marks the step finished, without selecting any
        // page.
        tf.parent = n.TargetButtonSourceParent;

        ((GameObject)obj).SetActive(false);
        ((GameObject)obj).SetActive(true);

        n.TargetButton = null;
        n.TargetButtonSourceParent = null;
        
        TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh = true;

    }
    
    #endregion

}
