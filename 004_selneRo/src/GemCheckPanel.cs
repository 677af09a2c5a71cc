/*
 * Lists the player's gem pages from InscriptionSystem, narrowed to league or single pages by the
 * parent GemManagePanel, and shows the equipped gems and attribute totals of the selected page.
 * Show runs _Init once to find components and subscribe listeners, then starts _InitWhenShow,
 * which rebuilds the page list and either selects the first page or redraws CurrentGemPageID after
 * an equip click. mListGemPage is the shared local copy that filtering, lookup and name checks all
 * read. New pages go through a cached BuyMessagePanel whose confirmation sends the creation
 * request. Tutorial listeners added in Awake can temporarily reparent the equip button or the page
 * grid.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.GameLogic.Others.InscriptionSystem;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.GameLogic.UILogic;
using static selneRo.GameLogic.UILogic.UILogicEventDefine;
using selneRo.GameLogic.UILogic.GameHallLogic;
using selneRo.GameLogic.Others;
using selneRo.Project.Helper;
using cybeZo;

/// <summary>
/// _InitComponent finds children by fixed paths under Anchor_Right/Content and Anchor_Center, so
/// the prefab hierarchy must keep those names.
/// </summary>
public class GemCheckPanel : NGUIBasePanel
{
    //! 宝石页子项
    private selneRo.Project.UIScript.InscriptionPageAttrTotal PageAttrTotal;
    private GameObject GemPageItemPrefab;//!< 符文页子条目预设
    private GameObject NewPageItemPrefab;//!< 新符文页按钮预设

    //! 点击自动装备回调接口
    public UnityEngine.Events.UnityAction<int> OnClickEquipCallback;

    /// <summary>
    /// Both costs are stored by _OnClickNew; crystalCost is read again by the Diamond branch of
    /// _RequestNewGemPage when the purchase is confirmed.
    /// </summary>
    private int crystalCost = 0;//!< 水晶消耗
    private int coinCost = 0;//!< 金钱消耗

    /// <summary>
    /// Used both as the new-page button's GameObject name and to skip that child when page items
    /// are filled, and to find it again on later refreshes.
    /// </summary>
    private string strNewButtonName = "Button_New";//!< 点击新建的Btn名字

    private bool bInit = false;//!< 初始化标志
    /// <summary>
    /// Set by _OnClickEquip and cleared at the end of _InitWhenShow, so only the show right after
    /// an equip click keeps CurrentGemPageID instead of selecting the first page.
    /// </summary>
    private bool bEquip = false;//!< 点击自动装备标志
    private int iPrePageID = 0;//!< 上一个选择的宝石符文页ID
    /// <summary>
    /// Overwritten in _InitComponent from a global parameter; _ShowPageList compares the page count
    /// with it to decide whether the new-page button appears.
    /// </summary>
    private int iMax_GemPage_Count = 1;//!< 可拥有的最大符文页

    private Transform transPageRoot;//!< 符文页滚动条游戏对象
    private Transform transGemRoot;//!< 符文面板上宝石根结点
    private GameObject btnCheck;

    private UILabel lbType;
    private UILabel lbNum;

    private UIGrid uiPageGrid;
    private Animation mRightAnimation;
    private Animation mAnimation;
    private Animation mPropertyAnimation;

    /// <summary>
    /// Keeps _RequestNewGemPage from being subscribed to the cached buy panel more than once across
    /// repeated new-page clicks.
    /// </summary>
    bool mIsInitEvent = false;
    private BuyMessagePanel mBuyPanel = null;
    private GemManagePanel mMgrPanel = null;

    /// <summary>
    /// Flipped before each play in _OnClickCheck, so the first click passes false and later clicks
    /// alternate the direction.
    /// </summary>
    private bool bForward = true;

    private string strCheckPropertyAnim = "CheckAddAnimation";

    /// <summary>
    /// Reloaded whole from InscriptionSystem and then narrowed in place by FilterGemPageList;
    /// GetGemPageByPageID and _IsValidName search only what remains.
    /// </summary>
    private List<InscriptionPage> mListGemPage = new List<InscriptionPage>();//!< 宝石符文页容器
    /// <summary>
    /// Chosen in _OnClickNew and sent later by _RequestNewGemPage once the buy panel reports a
    /// purchase.
    /// </summary>
    private string strNewGemPageName = string.Empty;//!< 新加入的符文页名字
    private UIWidget mBgWgt;

    /// <summary>
    /// 当前符文页ID
    /// </summary>
    public int CurrentGemPageID { get; private set; }

    /// <summary>
    /// Copies the serialized references from the sibling XDataGemCheckPanel and makes sure the
    /// attribute-total object carries an InscriptionPageAttrTotal, adding one when missing.
    /// Tutorial listeners registered here are removed in OnDestroy through _RemoveListener.
    /// </summary>
    protected override void Awake()
    {
        XDataGemCheckPanel checkPanel = GetComponent<XDataGemCheckPanel>();
        if (checkPanel != null)
        {
            enabled = checkPanel.enabled;
            PageAttrTotal = checkPanel.PageAttrTotal.gameObject.GetComponent<InscriptionPageAttrTotal>();
            if (PageAttrTotal == null)
                PageAttrTotal = checkPanel.PageAttrTotal.gameObject.AddComponent<InscriptionPageAttrTotal>();
            GemPageItemPrefab = checkPanel.GemPageItemPrefab;//!< 宝石符文页预设初始化
            NewPageItemPrefab = checkPanel.NewPageItemPrefab;//!< 新符文页按钮预设初始化
        }

        addNewTeachEvent();

        base.Awake();
    }

    public override void Show()
    {
        base.Show();

        if (!bInit)
        {
            _Init();
        }

        // The manager lookup happens after _Init and before _InitWhenShow starts, which matters
        // because FilterGemPageList does nothing while mMgrPanel is null. In League mode the
        // background is moved 140 left and widened by 140 once.
        if (mMgrPanel == null)
        {
            mMgrPanel = NGUITools.FindInParents<GemManagePanel>(gameObject);
            if (mMgrPanel.panelType == GemPanelType.League && mBgWgt)
            {
                float offset = 140f;
                mBgWgt.cachedTransform.localPosition = new Vector3(-offset, 0, 0);
                mBgWgt.width = mBgWgt.width + Mathf.CeilToInt(offset);
            }
        }

        // Started by name, so the rebuild and selection happen in a coroutine rather than inside
        // Show.
        StartCoroutine("_InitWhenShow");
  }

    public override bool Hide()
    {
        return base.Hide();
    }

    protected override void OnDestroy()
    {
        // Detaches this panel from the singletons and the buy panel so they stop calling into a
        // destroyed object.
        _RemoveListener();
        base.OnDestroy();
    }

    /// <summary>
    // 初始化界面信息
    /// </summary>
    private void _Init()
    {
        _InitComponent();//!< 初始化组件
        _InitListener();//!< 初始化UI响应

        // Set only after both steps, so Show repeats neither on later shows.
        bInit = true;
    }

    /// <summary>
    /// 初始化组件
    /// </summary>
    private void _InitComponent()
    {
        mAnimation = animation;
        Transform tfTransform = transform;
        mPropertyAnimation = tfTransform.Find("Anchor_Right/Content/Property").animation;
        lbType = tfTransform.Find("Anchor_Right/Content/Property/Type").GetComponent<UILabel>();
        lbNum = tfTransform.Find("Anchor_Right/Content/Property/Num").GetComponent<UILabel>();
        mRightAnimation = tfTransform.Find("Anchor_Right/Content").animation;
        GameObject btnEquip = tfTransform.Find("Anchor_Center/Button_Equip").gameObject;
        if (btnEquip != null)
        {
            UIEventListener.Get(btnEquip).onClick = _OnClickEquip;
        }

        transPageRoot = tfTransform.Find("Anchor_Right/Content/PanelAdjust/PageList/Grid");//!< 符文页滚动条子控件初始化
        uiPageGrid = transPageRoot.GetComponent<UIGrid>();

        transGemRoot = tfTransform.Find("Anchor_Center/InsSlot");
        mBgWgt = UITools.GetUIComponent<UIWidget>(tfTransform, "Anchor_Center/Bg/Bg/Check_Bg");

        btnCheck = tfTransform.Find("Anchor_Right/Content/Property/CheckButton").gameObject;
        if (btnCheck != null)
        {
            UIEventListener.Get(btnCheck).onClick = _OnClickCheck;
        }

        // Loaded unfiltered here; the league or single filter is applied later in _ShowPageList
        // once mMgrPanel is known.
        mListGemPage.Clear();
        mListGemPage.AddRange(TSingleton<InscriptionSystem>.GetInstance().InscriptionPageList);

        TSingleton<LevelInfoManager>.GetInstance().GetGloableParam(GlobalDefine.LUA_PARAM_MAX_INSCRIPTION_PAGE_NUM, ref iMax_GemPage_Count);
    }

    /// <summary>
    /// 初始化监听UI事件
    /// </summary>
    private void _InitListener()
    {
        TSingleton<InscriptionSystem>.GetInstance().AddInscriptionPageListChangedCallBack(_OnNotifyInscriptionPageListChanged);
        TSingleton<UILogicManager>.GetInstance().AddEventListener(EUILogicEvent.EUILogicEvent_UpdateEquipInscription, _OnNotifyUpdateEquipSetting);
    }

    /// <summary>
    /// 删除监听UI事件
    /// </summary>
    private void _RemoveListener()
    {
        removeNewTeachEvent();

        TSingleton<InscriptionSystem>.GetInstance().RemoveInscriptionPageListChangedCallBack(_OnNotifyInscriptionPageListChanged);
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(EUILogicEvent.EUILogicEvent_UpdateEquipInscription, _OnNotifyUpdateEquipSetting);

        // mBuyPanel is only set after a new-page click, so before that there is nothing to
        // unsubscribe.
        if (mBuyPanel != null)
            mBuyPanel.onClickBuy -= _RequestNewGemPage;
    }

    /// <summary>
    /// Removes pages in place, walking backwards so RemoveAt never shifts an index still to be
    /// visited. League keeps only isLeague pages, Single keeps only the rest, and any other type or
    /// a null manager leaves the list as loaded. Example: [A league, B, C league] in League becomes
    /// [A, C].
    /// </summary>
    private void FilterGemPageList() 
    {
        if (mMgrPanel != null)
        {
            if (mMgrPanel.panelType == GemPanelType.League)
            {
                if (mListGemPage.Count > 0)
                {
                    for (int i = mListGemPage.Count - 1; i >= 0; i-- )
                    {
                        if (!mListGemPage[i].isLeague)
                            mListGemPage.RemoveAt(i);
                    }
                }
            }
            else if (mMgrPanel.panelType == GemPanelType.Single)
            {
                if (mListGemPage.Count > 0)
                {
                    for (int i = mListGemPage.Count - 1; i >= 0; i--)
                    {
                        if (mListGemPage[i].isLeague)
                            mListGemPage.RemoveAt(i);
                    }
                }
            }
        }
    }

    private IEnumerator _InitWhenShow()
    {
        // Waits one frame only if initialisation has not happened yet; after that the list is
        // rebuilt at once.
        if (!bInit)
        {
            yield return new WaitForEndOfFrame();
        }

        _ShowPageList();

        // StartCoroutine needs an active GameObject, so selection is skipped while the panel sits
        // in an inactive hierarchy.
        if (gameObject.activeInHierarchy)
        {
            if (!bEquip)
            {
                StartCoroutine("_SelectFirstPage");
            }
            else
            {
                ShowPageEquipInscription(CurrentGemPageID);
            }
        }

        // Cleared in every case, so the next show selects the first page again unless another
        // equip click sets it.
        bEquip = false;

        StartCoroutine(DelayFreshPanel());
    }

    private IEnumerator DelayFreshPanel()
    {
        yield return new WaitForSeconds(0.1f);

        UIHelper.FreshUI(transform);
    }

    //! 刷新符文页列表
    private void _ShowPageList()
    {
        // Without the grid root or the item prefab nothing is rebuilt and the old items stay.
        if (transPageRoot == null || GemPageItemPrefab == null)
            return;

        // The button may exist from an earlier refresh; it is hidden while items are filled and
        // counted in totalCount. Example: 3 pages with an existing button give totalCount 4.
        Transform tfNewBtn = transPageRoot.FindChild(strNewButtonName);

        FilterGemPageList();

        int totalCount = 0;//!< 刷新列表总数
        if (tfNewBtn != null)
        {
            tfNewBtn.gameObject.SetActive(false);
            totalCount = mListGemPage.Count + 1;
        }
        else
        {
            totalCount = mListGemPage.Count;
        }

        UIHelper.PreparePrefab(transPageRoot, totalCount, GemPageItemPrefab);

        int pageIndex = 0;//!< 符文页容器下标

        // 刷新已有的符文页
        for (int i = 0; i < totalCount; i++)
        {
            InscriptionPage gemPageItem = null;

            if (i > transPageRoot.childCount)
                break;

            Transform tf = transPageRoot.GetChild(i);
            // Page children are renamed to two-digit indexes such as "00" and "03", get the click
            // handler and receive their InscriptionPage through UpdateItemInfo; children with no
            // such handler are skipped silently.
            if (tf != null && tf.name.CompareTo(strNewButtonName) != 0)
            {
                // When there are more item children than pages, the extra items show the last
                // page.
                if (pageIndex < mListGemPage.Count)
                    gemPageItem = mListGemPage[pageIndex];
                else
                    gemPageItem = mListGemPage[mListGemPage.Count - 1];

                tf.name = pageIndex.ToString("D2");
                UIEventListener.Get(tf.gameObject).onClick = _OnClickPageItem;
                tf.SendMessage("UpdateItemInfo", gemPageItem, SendMessageOptions.DontRequireReceiver);
                pageIndex++;
            }
        }

        // 添加新创符文页按钮
        if (mListGemPage.Count < iMax_GemPage_Count)
        {
            if (tfNewBtn == null)
            {
                GameObject goNew = NGUITools.AddChild(transPageRoot.gameObject, NewPageItemPrefab);
                goNew.name = strNewButtonName;
                if (goNew != null)
                {
                    UIEventListener.Get(goNew).onClick = _OnClickNew;
                }
            }
            else
            {
                tfNewBtn.gameObject.SetActive(true);
            }
        }
        else
        {
            if (tfNewBtn != null)
                tfNewBtn.gameObject.SetActive(false);
        }

        // Re-laid out after the button's visibility changes, so the grid spacing matches the
        // visible children.
        uiPageGrid.Reposition();

        if (gameObject.activeSelf && transPageRoot != null)
        {
            StartCoroutine(UITools.DelayFresh(transPageRoot, 0.5f));
        }
    }

    //! 选择默认的符文页
    private IEnumerator _SelectFirstPage()
    {
        // Runs after the frame that rebuilt the list, so child 0 is picked from the refreshed
        // children.
        yield return new WaitForEndOfFrame();
        
        if (mListGemPage != null && mListGemPage.Count > 0 &&
            transPageRoot != null && transPageRoot.childCount > 0)
        {
            Transform Item = transPageRoot.GetChild(0);
            // Every item receives the chosen object and can set its own highlight from it before
            // the page's gems are drawn.
            transPageRoot.BroadcastMessage("CheckIsChoosed", Item.gameObject, SendMessageOptions.RequireReceiver);
            InscriptionPageItem_UI PageItem = Item.GetComponent<InscriptionPageItem_UI>();
            if (PageItem != null)
            {
                ShowPageEquipInscription(PageItem.CurrentPageID);
            }
        }
    }

    //!< 显示当前符文页的宝石
    public void ShowPageEquipInscription(int PageID)
    {
        // Negative IDs are ignored and leave CurrentGemPageID unchanged.
        if (PageID < 0)
            return;

        CurrentGemPageID = PageID;
        InscriptionPage gemPage = GetGemPageByPageID(PageID);
        if (gemPage == null)
            return;

        // Index i of the array belongs to slot child i under transGemRoot; a value above 0 is an
        // instance ID and 0 or below hides that slot's icon.
        int[] EquipInscriptions = gemPage.EquipInscriptions;

        if (EquipInscriptions == null)
            return;

        if (transGemRoot != null)
        {
            //!< 更新宝石的信息
            for (int i = 0; i < transGemRoot.childCount; i++)
            {
                Transform slotTrans = transGemRoot.GetChild(i);
                // Slots with no icon child are skipped, but i still advances, so array and slot
                // positions stay aligned.
                if (slotTrans.childCount > 0)
                {
                    Transform tfGemIcon = slotTrans.GetChild(0);
                    if (i >= EquipInscriptions.Length)
                        break;
                    if (tfGemIcon != null)
                    {
                        if (EquipInscriptions[i] > 0)
                        {
                            InscriptionItem inscription = null;

                            // League pages resolve IDs through the league gem manager; other pages
                            // use InscriptionSystem's instance lookup. A failed lookup or a
                            // missing PropItem leaves the icon as it was.
                            if (mMgrPanel != null && mMgrPanel.panelType == GemPanelType.League)
                                inscription = TSingleton<InscriptionSystem>.GetInstance().leagueGemMgr.GetOwnGemItem(EquipInscriptions[i]);
                            else
                                inscription = TSingleton<InscriptionSystem>.GetInstance().GetInscriptionItemByInstanceID(EquipInscriptions[i]);

                            if (inscription != null)
                            {
                                BattleProp propItem = inscription.PropItem;
                                if (propItem != null)
                                {
                                    tfGemIcon.gameObject.SetActive(true);
                                    InscriptionIcon gemIcon = tfGemIcon.GetComponent<InscriptionIcon>();
                                    if (gemIcon != null)
                                    {
                                        gemIcon.UpdataInscriptionIconInfo(propItem);
                                    }
                                }
                            }
                        }
                        else
                        {
                            tfGemIcon.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }

        //!< 显示属性加成数据
        _ShowAttrTotalInfo(EquipInscriptions);
    }

    /// <summary>
    /// 显示属性加成信息
    /// </summary>
    private void _ShowAttrTotalInfo(int[] pageArray)
    {
        // Names and values go into two parallel labels, one entry per line, so row i of lbType
        // lines up with row i of lbNum. Each entry is first appended with a literal backslash-n,
        // then replaced with a real newline. Example: (Atk, 5), (Def, 3) gives "Atk\nDef\n" and
        // "5\n3\n".
        if (PageAttrTotal != null)
        {
            PageAttrTotal.Show(pageArray);

            List<AttributeStringContent> dicAttrList = PageAttrTotal.GetAttributeList();
            if (dicAttrList != null)
            {
                string strName = string.Empty;
                string strValue = string.Empty;
                for (int i = 0, count = dicAttrList.Count; i < count; i++)
                {
                    strName += string.Format("{0}\\n", dicAttrList[i].Name);
                    strValue += string.Format("{0}\\n", dicAttrList[i].Value);
                }

                if (lbType)
                {
                    strName = strName.Replace("\\n", "\n");
                    lbType.text = strName;
                }

                if (lbNum)
                {
                    strValue = strValue.Replace("\\n", "\n");
                    lbNum.text = strValue;
                }
            }
        }
    }

    /// <summary>
    /// 播放符文页滚动条移动动画
    /// </summary>
    public void PlayListMoveAnim()
    {
        // Only schedules a list refresh after 0.1 seconds, and only while the panel is active,
        // since the coroutine needs an active GameObject.
        if (transPageRoot != null && gameObject.activeSelf)
        {
            StartCoroutine(UITools.DelayFresh(transPageRoot, 0.1f));
        }
    }

    /// <summary>
    /// Linear search of the filtered list; returns the first page with a matching ID, or null, so
    /// pages removed by the filter are never found.
    /// </summary>
    public InscriptionPage GetGemPageByPageID(int pageID)
    {
        InscriptionPage tmpPage = null;

        for (int i = 0; i < mListGemPage.Count; i++)
        {
            if (mListGemPage[i].PageID == pageID)
            {
                tmpPage = mListGemPage[i];
                break;
            }
        }

        return tmpPage;
    }

    /// <summary>
    /// 点击符文页子条目
    /// </summary>
    private void _OnClickPageItem(GameObject go)
    {
        if (transPageRoot != null)
        {
            // Lets every item update its chosen state against the clicked object, then draws that
            // item's page.
            transPageRoot.BroadcastMessage("CheckIsChoosed", go, SendMessageOptions.DontRequireReceiver);
            InscriptionPageItem_UI PageItem = go.GetComponent<InscriptionPageItem_UI>();
            if (PageItem != null)
            {
                ShowPageEquipInscription(PageItem.CurrentPageID);
            }
        }
    }

    /// <summary>
    /// 新建宝石符文页响应方法
    /// </summary>
    private void _OnClickNew(GameObject go) 
    { 
        Debug.Log("Click New");

        // 有序命名新符文页
        int count = mListGemPage.Count;
        // count++ only changes the local, so index is the page count before the new page; with 2
        // pages the costs are looked up for index 2.
        int index = count++;
        strNewGemPageName = _CreateName(index);//!< 命名
    
        //!< 设置新建花费
        crystalCost = _GetNewGemPageCost(index, 1011);
        coinCost = _GetNewGemPageCost(index, 1004);

        string strContent = UIStringHelper.GetUIStringInfo(29);

        //!< 弹出花费界面
        if (mBuyPanel == null)
        {
            // Fetched once and cached; the handler below is attached only on the first click.
            mBuyPanel = PlayerUIManager.UIManager.Instance.GetPanel<BuyMessagePanel>(UIPrefabManager.UIDefine["BuyMessagePanel"], true);
        }
        
        if(mBuyPanel != null)
        {
            if (!mIsInitEvent)
            {
                mBuyPanel.onClickBuy += _RequestNewGemPage;
                mIsInitEvent = true;
            }
            mBuyPanel.Show(strContent, crystalCost, coinCost);
        }   
    }

    /// <summary>
    /// 计算新建花费
    /// </summary>
    private int _GetNewGemPageCost(int pageIndex, int costTye)
    {
        // The cost comes from InscriptionSystem for the given page index and cost type.
        return TSingleton<InscriptionSystem>.GetInstance().NewGemPageCost(pageIndex, costTye);
    }

    private string _GetNewGemPageMessage(int num, string specialTag, int cost)
    {
        string strContent = UIStringHelper.GetUIStringInfo(29);
        // Fills the {0} and {1} placeholders of UI string 29 with specialTag and cost.
        return string.Format(strContent, specialTag, cost);
    }

    /// <summary>
    /// 请求新建宝石符文页
    /// </summary>
    private void _RequestNewGemPage(StorePriceDisplay.PriceType type)
    {
        // The handler stays subscribed until destroy, so confirmations arriving while this panel
        // is hidden are dropped.
        if (!gameObject.activeInHierarchy)
            return;

        // Coin confirmations send type 1 at once; Diamond ones send type 3 from the callback given
        // to UITools.CheckCrystal with crystalCost. The last argument is 1 for League panels and 0
        // otherwise.
        if (type == StorePriceDisplay.PriceType.Coin)
        {
            byte leageubIndex = 0;
            if (mMgrPanel != null && mMgrPanel.panelType == GemPanelType.League)
                leageubIndex = 1;

            TSingleton<InscriptionSystem>.GetInstance().ReqNewInscriptionPage(strNewGemPageName, 1, leageubIndex);
        }
        else if (type == StorePriceDisplay.PriceType.Diamond)
        {
            UITools.CheckCrystal(crystalCost, () =>
            {
                byte leageubIndex = 0;
                if (mMgrPanel != null && mMgrPanel.panelType == GemPanelType.League)
                    leageubIndex = 1;

                TSingleton<InscriptionSystem>.GetInstance().ReqNewInscriptionPage(strNewGemPageName, 3, leageubIndex);
            });
        }
    }

    /// <summary>
    /// 有序命名符文宝石列表
    /// </summary>
    private string _CreateName(int count)
    {
        // Tries the prefix with 1, 2, 3 … until no page in mListGemPage has that name. Example:
        // pages ending in 1 and 3 produce the name ending in 2. Only the filtered list is checked.
        int index = 1;
        string strName = string.Format("{0}{1}", UIHelper.getString(92), index);
        while (!_IsValidName(strName))
        {
            index++;
            strName = string.Format("{0}{1}", UIHelper.getString(92), index);
        }

        return strName;
    }

    private bool _IsValidName(string name)
    {
        // A name is valid only when the loop reaches the end without a match; an empty list makes
        // every name valid.
        bool bValid = false;
        int iIndex = 0;
        for (; iIndex < mListGemPage.Count; iIndex++)
        {
            if (mListGemPage[iIndex].Name == name)
            {
                bValid = false;
                break;
            }
        }
        if (iIndex >= mListGemPage.Count)
        {
            bValid = true;
        }

        return bValid;
    }

    /// <summary>
    /// 点击检查人物加成响应方法
    /// </summary>
    private void _OnClickCheck(GameObject go)
    {
        Debug.Log("click check");
        bForward = !bForward;
        if (mPropertyAnimation != null)
        {
            // Plays CheckAddAnimation on the property panel at speed 1 in the direction just
            // flipped.
            UIAnimationHelper.Instance.PlayAnimation(mPropertyAnimation, strCheckPropertyAnim, bForward, 1f);
        }
    }

    private void _OnClickEquip(GameObject go)
    {
        // Makes the next _InitWhenShow redraw this page instead of selecting the first one; also
        // cancels the gem equip warning before the callbacks run.
        bEquip = true;
        TSingleton<GainWarnManager>.GetInstance().CancelGemEquipWarn();

        if (OnClickEquipCallback != null)
        {
            OnClickEquipCallback(CurrentGemPageID);
        }
    }

    public void AddOnClickEquipCallback(UnityEngine.Events.UnityAction<int> callback)
    {
        // Combines callbacks, so several listeners can each receive the page ID on one equip
        // click.
        if (OnClickEquipCallback == null)
        {
            OnClickEquipCallback = callback;
        }
        else
        {
            OnClickEquipCallback += callback;
        }
    }

    public void RemoveOnClickEquipCallback(UnityEngine.Events.UnityAction<int> callback)
    {
        if (OnClickEquipCallback != null)
        {
            OnClickEquipCallback -= callback;
        }
    }

    /// <summary>
    /// 接收到InscriptionPageList发送改变通知
    /// </summary>
    /// <param name="list"></param>
    private void _OnNotifyInscriptionPageListChanged(IList<InscriptionPage> list)
    {
        // The argument is only checked for null; the list is reloaded from InscriptionSystem, then
        // refiltered and redrawn by _ShowPageList without changing the selected page.
        if (list == null)
            return;

        //!< 更新符文页列表
        mListGemPage.Clear();
        mListGemPage.AddRange(TSingleton<InscriptionSystem>.GetInstance().InscriptionPageList);
        _ShowPageList();
    }

    /// <summary>
    /// 接收到更换宝石信息改变通知
    /// </summary>
    /// <param name="param"></param>
    private void _OnNotifyUpdateEquipSetting(object param) 
    {
        // Redraws the current page's slots and attribute totals after equipped gems change.
        ShowPageEquipInscription(CurrentGemPageID);
    }

    #region 新手教学部分功能
    /// <summary>
    /// Registered in Awake, before any Show, and removed in OnDestroy through _RemoveListener.
    /// </summary>
    private void addNewTeachEvent()
    {
        // 符文镶嵌界面自动装备按钮显示监听
        TSingleton<NewComerSystem>.GetInstance().AddEventListener(NewComerSystem.NewComerTeachEventType.InsertGemTeachGetButton, getInsetGemButton);
        // 符文镶嵌界面自动装备按钮点击监听
        TSingleton<NewComerSystem>.GetInstance().AddEventListener(NewComerSystem.NewComerTeachEventType.InsertGemTeachClick, clickInsetGemButton);
        // 符文镶嵌界面魔法针显示监听
        TSingleton<NewComerSystem>.GetInstance().AddEventListener(NewComerSystem.NewComerTeachEventType.GetMofaZhengButton, GetMofaZhengButton);
        // 符文镶嵌界面魔法针点击监听
        TSingleton<NewComerSystem>.GetInstance().AddEventListener(NewComerSystem.NewComerTeachEventType.ClickMofaZhengButton, ClickMofaZhengButton);
    }

    private void removeNewTeachEvent()
    {
        // 符文镶嵌界面自动装备按钮显示监听
        TSingleton<NewComerSystem>.GetInstance().RemoveEventListener(NewComerSystem.NewComerTeachEventType.InsertGemTeachGetButton, getInsetGemButton);
        // 符文镶嵌界面自动装备按钮点击监听
        TSingleton<NewComerSystem>.GetInstance().RemoveEventListener(NewComerSystem.NewComerTeachEventType.InsertGemTeachClick, clickInsetGemButton);
        // 符文镶嵌界面魔法针显示监听
        TSingleton<NewComerSystem>.GetInstance().RemoveEventListener(NewComerSystem.NewComerTeachEventType.GetMofaZhengButton, GetMofaZhengButton);
        // 符文镶嵌界面魔法针点击监听
        TSingleton<NewComerSystem>.GetInstance().RemoveEventListener(NewComerSystem.NewComerTeachEventType.ClickMofaZhengButton, ClickMofaZhengButton);
    }
    // 获取到按钮了
    private void getInsetGemButton(object obj)
    {
        // obj must be a GameObject; the equip button is moved under it, and its old parent is
        // saved on the tutorial panel so the click handler can put it back.
        Transform targetTran = transform.Find("Anchor_Center/Button_Equip").gameObject.transform;
        NewComerTeachPanel panel = PlayerUIManager.UIManager.Instance.GetPanelWithType<NewComerTeachPanel>();
        panel.TargetButtonSourceParent = targetTran.parent;
        targetTran.parent = ((GameObject)obj).transform;
        panel.TargetButton = targetTran.gameObject;
    }
    // 按钮被点击了
    private void clickInsetGemButton(object obj)
    {
        // Restores the saved parent, toggles the object off and on, clears the tutorial panel's
        // references, runs the equip callbacks with the current page and marks the step finished.
        // Unlike _OnClickEquip, it does not set bEquip.
        NewComerTeachPanel panel = PlayerUIManager.UIManager.Instance.GetPanelWithType<NewComerTeachPanel>();
        ((GameObject)obj).transform.parent = panel.TargetButtonSourceParent;
        ((GameObject)obj).SetActive(false);
        ((GameObject)obj).SetActive(true);
        panel.TargetButton = null;
        panel.TargetButtonSourceParent = null;
        OnClickEquipCallback(CurrentGemPageID);
        TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh = true;
    }

    private void GetMofaZhengButton(object obj)
    {
        // Same reparenting as getInsetGemButton, applied to the page list grid instead of the
        // equip button.
        Transform targetTran = transPageRoot;
        NewComerTeachPanel panel = PlayerUIManager.UIManager.Instance.GetPanelWithType<NewComerTeachPanel>();
        panel.TargetButtonSourceParent = targetTran.parent;
        targetTran.parent = ((GameObject)obj).transform;
        panel.TargetButton = targetTran.gameObject;
        

    }

    private void ClickMofaZhengButton(object obj)
    {
        // Puts the grid back under its saved parent and marks the step finished without triggering
        // an equip.
        NewComerTeachPanel panel = PlayerUIManager.UIManager.Instance.GetPanelWithType<NewComerTeachPanel>();
        ((GameObject)obj).transform.parent = panel.TargetButtonSourceParent;
        ((GameObject)obj).SetActive(false);
        ((GameObject)obj).SetActive(true);
        panel.TargetButton = null;
        panel.TargetButtonSourceParent = null;
        TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh = true;
    }
    #endregion
}
