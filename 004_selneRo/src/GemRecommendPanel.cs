/*
 * Lists recommended gems for the hero chosen in an embedded hero list. Initialize binds the root
 * and hero list objects, loads the row prefab and subscribes to GemSystem and store events;
 * OnDestroy removes them. The first Show waits one frame in DelayInit before hooking the hero
 * list. Later Shows reuse it, and in both cases the first hero is clicked after 0.1 seconds.
 * Selecting a new hero stores currentHeroID and rebuilds mRecommendList from recommendMgr. A
 * recommendation result for that hero or a completed gem purchase also rebuilds it, and ShowList
 * then sorts the list and fills one row per entry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.GameLogic.Others.GemSystem;
using selneRo.Project.Assets.Scripts.DataManager.Error;
using selneRo.Project.Assets.Scripts.GameLogic.Store;

/// <summary>
/// 宝石推荐面板
/// </summary>
public class GemRecommendPanel : NGUIBasePanel
{
    /// <summary>
    /// 英雄 
    /// </summary>
    private GameObject mHeroListObj;

    /// <summary>
    /// 当前英雄id
    /// </summary>
    public int currentHeroID
    {
        // Written only by OnSelectHero and Reset.
        get;
        private set;
    }

    /// <summary>
    /// 根obj
    /// </summary>
    private GameObject mRootObj;

    /// <summary>
    /// 英雄列表面板 
    /// </summary>
    private HeroListPanel mHeroListPanel;

    /// <summary>
    /// item prefab
    /// </summary>
    private GameObject mItemPrefab;

    /// <summary>
    /// Taken from the root object and repositioned after every list rebuild so rows lay out again.
    /// </summary>
    private UITable mTable;

    /// <summary>
    /// 推荐列表
    /// </summary>
    private List<GemRecommendItemInfo> mRecommendList = new List<GemRecommendItemInfo>();

    /// <summary>
    /// 是否初始化完成 
    /// </summary>
    private bool mIsInitFinished = false;

    protected override void Initialize()
    {
        base.Initialize();

        InitXData();
        InitComponent();
        // GemSystem and store listeners are added once here and removed in OnDestroy. The hero
        // list's click handler is added later, in DelayInit.
        AddListener();
    }

    protected override void OnDestroy()
    {
        RemoveListener();

        base.OnDestroy();
    }

    /// <summary>
    /// 绑定预制
    /// </summary>
    private void InitXData()
    {
        XDataGemRecommendPanel xdata = GetComponent<XDataGemRecommendPanel>();
        if (xdata != null)
        {
            this.enabled = xdata.enabled;
            mHeroListObj = xdata.heroList;
            mRootObj = xdata.root;
        }
    }

    private void InitComponent()
    {
        // The row prefab is loaded once by its UIDefine entry; if it is null, ShowList returns
        // without drawing anything.
        mItemPrefab = (GameObject) FS.LoadUI(UIPrefabManager.UIDefine["GemRecommendItem"], typeof(GameObject));

        if (mRootObj)
        {
            mTable = mRootObj.GetComponent<UITable>();
        }
    }

    //延时初始，做延迟目的是确保数据准备完成
    IEnumerator DelayInit()
    {
        yield return new WaitForEndOfFrame();

        // The null check means the hero click handler is subscribed once even if DelayInit runs
        // more than once before finishing.
        if (mHeroListObj && mHeroListPanel == null)
        {
            mHeroListPanel = mHeroListObj.GetComponent<HeroListPanel>();
            if (mHeroListPanel != null) mHeroListPanel.ClickHeroItem += new HeroListPanel.ClickHeroItemHandler(OnSelectHero);
        }

        // Once this flag is set, later calls to InitShow refresh the hero list directly instead of
        // starting DelayInit again.
        mIsInitFinished = true;

        if(mHeroListPanel != null)
        {
            mHeroListPanel.InitShow();
        }
        _ClickFirstHero();
    }

    /// <summary>
    /// 显示
    /// </summary>
    public override void Show()
    {
        base.Show();
        InitShow();
    }

    /// <summary>
    /// 隐藏
    /// </summary>
    /// <returns></returns>
    public override bool Hide()
    {
        // Reset runs before the base Hide, so the next time any hero is selected after reopening,
        // it counts as a change and refreshes the list.
        Reset();
        return base.Hide();
    }

    private void InitShow()
    {
        if (mIsInitFinished)
        {
            if (mHeroListPanel != null)
            {
                mHeroListPanel.InitShow();
            }
            _ClickFirstHero();
        }
        else
        {
            // Starting the coroutine by name lets it be referenced by the same string elsewhere;
            // until it finishes, Show leaves the list as it was.
            StartCoroutine("DelayInit");
        }
    }

    private void _ClickFirstHero()
    {
        StartCoroutine("DelaySelectFirstHero");
    }

    IEnumerator DelaySelectFirstHero()
    {
        // After 0.1 seconds the first hero is clicked. That click reaches OnSelectHero through the
        // subscribed handler, and the hero list then refreshes 0.15 seconds later.
        yield return new WaitForSeconds(0.1f);
        if (mHeroListPanel != null)
        {
            mHeroListPanel.ClickFristHeroItem();
            mHeroListPanel.DelayFresh(0.15f);
        }
    }

    private void ShowList()
    {
        if (mRootObj == null || mItemPrefab == null)
        {
            return;
        }

        // Entries are sorted by gem type, then by item id, before rows are assigned, so row i
        // always shows the i-th entry of the sorted list.
        mRecommendList.Sort(SortRecommendList);

        Transform trans = mRootObj.transform;
        UIHelper.PreparePrefab(trans, mRecommendList.Count, mItemPrefab);
        for (int i = 0, count = mRecommendList.Count; i < count; ++i)
        {
            GemRecommendItemInfo info = mRecommendList[i];
            if (trans.childCount < i)
                break;

            Transform tr = trans.GetChild(i);
            // Children without a GemRecommendItem component are skipped and keep their previous
            // content.
            GemRecommendItem itemScript = tr.GetComponent<GemRecommendItem>();

            if (itemScript != null)
            {
                itemScript.ShowItemInfo(info);
            }
        }

        if (mTable != null)
        {
            mTable.repositionNow = true;
        }
    }

    private void Reset()
    {
        // Zero is the "no hero selected" value compared against in OnSelectHero and in the
        // recommendation callback.
        currentHeroID = 0;
    }

    private void AddListener()
    {
        GemRecommendMgr mgr = TSingleton<GemSystem>.GetInstance().recommendMgr;
        // The manager reports a hero id when recommendations are ready; OnHeroRecommendGemOK
        // ignores results for other heroes.
        mgr.onHeroRecommendGemOK += OnHeroRecommendGemOK;

        GameStoreStrategy.AddBuyGameStoreItemResultCallback(OnNotifyBuyItemResult);

        GemItemMgr itemMgr = TSingleton<GemSystem>.GetInstance().itemMgr;
        itemMgr.onBuyGemOK += OnBuyGemOK;
    }

	private void RemoveListener()
    {
        GemRecommendMgr mgr = TSingleton<GemSystem>.GetInstance().recommendMgr;
        mgr.onHeroRecommendGemOK -= OnHeroRecommendGemOK;

        GameStoreStrategy.RemvoeBuyGameStoreItemResultCallback(OnNotifyBuyItemResult);

        GemItemMgr itemMgr = TSingleton<GemSystem>.GetInstance().itemMgr;
        itemMgr.onBuyGemOK -= OnBuyGemOK;

        // The hero list handler is removed only if DelayInit managed to fetch the HeroListPanel.
        if (mHeroListPanel != null) mHeroListPanel.ClickHeroItem -= new HeroListPanel.ClickHeroItemHandler(OnSelectHero);
    }

    private void OnHeroRecommendGemOK(int heroId)
    {
        // Results arriving while the panel is inactive, or for a hero other than the current one,
        // are dropped without touching the list.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if (heroId != currentHeroID)
        {
            return;
        }
        
        IDictionary<GemItemInfo.GemType, GemRecommendItemInfo> recommendList
            = TSingleton<GemSystem>.GetInstance().recommendMgr.recommendDict;
        // When the manager has no dictionary, the old entries are kept and simply redrawn.
        if (recommendList != null)
        {
            mRecommendList.Clear();
            mRecommendList.AddRange(recommendList.Values);
        }

        ShowList();
    }

    private void OnBuyGemOK()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        // After a gem purchase the current hero's recommendations are fetched again, so counts and
        // buy or upgrade states are redrawn.
        UpdateHeroRecommend(currentHeroID);
    }

    private void OnSelectHero(int heroId)
    {
        // Reselecting the current hero does nothing, which prevents a redundant rebuild when the
        // same item is clicked twice.
        if (heroId != currentHeroID)
        {
            currentHeroID = heroId;
            UpdateHeroRecommend(heroId);
        }
    }

    private void UpdateHeroRecommend(int heroId)
    {
        Dictionary<GemItemInfo.GemType, GemRecommendItemInfo> recommendList
            = TSingleton<GemSystem>.GetInstance().recommendMgr.GeHeroRecommendGem(heroId);

        mRecommendList.Clear();
        // A null result leaves the list empty, so ShowList draws zero entries.
        if (recommendList != null)
        {
            mRecommendList.AddRange(recommendList.Values);
        }
        ShowList();
    }

    #region delegate

    private void OnNotifyBuyItemResult(int buyId, ErrorData error, int count)
    {
        if (error == null)
        {
            // Only a successful purchase (null error) shows a confirmation message built from a UI
            // string id; failures produce no message here.
            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(353), MessageTipType.Default);
        }
    }

    #endregion

    /// <summary>
    /// 推荐列表排序
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    private int SortRecommendList(GemRecommendItemInfo a, GemRecommendItemInfo b)
    {
        int ret = 0;
        if(a == null || b == null)
        {
            return 1;
        }

        GemItemInfo gemA = TSingleton<GemSystem>.GetInstance().itemMgr.GetItemInfo(a.itemID);
        GemItemInfo gemB = TSingleton<GemSystem>.GetInstance().itemMgr.GetItemInfo(b.itemID);

        // Orders by gem type first. For equal types the item id decides, for example ids 1002 and
        // 1001 place 1001 first.
        ret = gemA.type.CompareTo(gemB.type);

        if (ret == 0)
        {
            ret = gemA.itemID.CompareTo(gemB.itemID);
        }
        return ret;
    }
    
}
