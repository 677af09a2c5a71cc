/*
 * Shows a per-hero ranking list in a recycling scroll view, plus a separate row for the player's
 * own entry for the hero being viewed. Show(heroId) switches heroes: it redraws from whatever list
 * HeroFightSystem already holds and asks the server for a hero's list only the first time that
 * hero is seen. Update events from HeroFightSystem refresh the list or the own-entry row when
 * their hero id matches currentHeroID. Dragging far enough past the list's edge requests another
 * batch without a reset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PlayerUIManager;
using selneRo.Project.UIScript;
using selneRo.GameLogic.Others.Rank;
using UnityEngine.Events;
using selneRo.Project.Assets.Scripts.DataManager;

public class HeroFightRankPanel : NGUIBasePanel
{
    private UIScrollView mSv;
    private GameObject mMyHero;
    private HeroFightRankItem mMyItem;

    private FightRankPanel mMainPanel;
    private UIPanel mPanel;

    private bool mIsInit = false;
    private bool mIsLateUpdate = false;
    private HeroFightInfo mMyInfo;
    private DynamicScrollView<HeroFightInfo> mDynamicSv;

    /// <summary>
    /// Prefab key looked up in UIPrefabManager.UIDefine; InitData loads this prefab as the template
    /// for every recycled list row.
    /// </summary>
    public readonly string itemPath = UIPrefabManager.UIDefine["HeroFightItem"];

    /// <summary>
    /// Hero whose ranking is on screen; 0 after Hide, so the next Show with any nonzero id counts
    /// as a change and redraws.
    /// </summary>
    public int currentHeroID
    {
        get;
        private set;
    }
    private bool mIsReset = true;

    /// <summary>
    /// Hero ids whose list has already been requested with a reset; a later Show of the same hero
    /// draws from HeroFightSystem's stored list instead of asking again.
    /// </summary>
    private List<int> mLoadedHeroList = new List<int>();

    /// <summary>
    /// Reads the scroll view and own-entry row from the XData component before base.Awake runs. If
    /// that component is absent, both stay null and the null checks elsewhere skip scrolling and
    /// the own-entry row.
    /// </summary>
    protected override void Awake()
    {
        XDataHeroFightRankPanel xData = GetComponent<XDataHeroFightRankPanel>();
        if (xData != null)
        {
            this.enabled = xData.enabled;
            mSv = xData.scrollView;
            mMyHero = xData.myHero;
        }

        base.Awake();
    }

    /// <summary>
    /// Subscribes before base.Initialize, then builds the scroll view. The own-entry component is
    /// fetched in DelayInit one frame later, and only if the panel is active.
    /// </summary>
    protected override void Initialize()
    {
        AddListener();

        base.Initialize();
        InitComponent();
        InitData();

        if (this.gameObject.activeSelf)
        {
            UITools.SetActive(mMyHero, true);
            StartCoroutine("DelayInit");
        }
    }

    protected override void OnDestroy()
    {
        RemoveListener();

        base.OnDestroy();
    }

    void InitComponent()
    {
        if (mSv != null)
        {
            mPanel = mSv.panel;
        }
    }

    void InitData()
    {
        mDynamicSv = new DynamicScrollView<HeroFightInfo>();
        GameObject go = (GameObject)cybeZo.FS.LoadUI(itemPath, typeof(GameObject));
        if (mDynamicSv != null && go != null && mSv != null)
        {
            mDynamicSv.Init(go, mSv, null);
        }
    }

    void AddListener()
    {
        cybeZo.TSingleton<HeroFightSystem>.GetInstance().onMyHeroInfoChanged += OnMyInfoChanged;
        cybeZo.TSingleton<HeroFightSystem>.GetInstance().onHeroKingListChanged += OnKingListChanged;

        if (mSv != null)
        {
            mSv.onDragFinished = (UIScrollView.OnDragNotification)System.Delegate.Combine(mSv.onDragFinished, new UIScrollView.OnDragNotification(OnDragFinished));
        }
    }

    void RemoveListener()
    {
        cybeZo.TSingleton<HeroFightSystem>.GetInstance().onMyHeroInfoChanged -= OnMyInfoChanged;
        cybeZo.TSingleton<HeroFightSystem>.GetInstance().onHeroKingListChanged -= OnKingListChanged;

        if (mSv != null)
        {
            mSv.onDragFinished = (UIScrollView.OnDragNotification)System.Delegate.Remove(mSv.onDragFinished, new UIScrollView.OnDragNotification(OnDragFinished));
        }

        if (mMainPanel != null)
        {
            mMainPanel.onHide -= OnMainPanelHide;
        }
    }

    /// <summary>
    /// Waits for the end of the frame, then takes the HeroFightRankItem from the own-entry row and
    /// fills it for currentHeroID.
    /// </summary>
    IEnumerator DelayInit()
    {
        yield return new WaitForEndOfFrame();
        if (mMyHero)
        {
            mMyItem = mMyHero.GetComponent<HeroFightRankItem>();
        }
        mIsInit = false;

        ShowMyInfo();
    }

    void RequestList(int heroId, bool bReset)
    {
        cybeZo.TSingleton<HeroFightSystem>.GetInstance().RequestHeroKingList(heroId, bReset);
    }

    /// <summary>
    /// Once a list has been handed to the scroll view, the scroll view positions and fills its
    /// visible rows every frame from here; the flag is never cleared.
    /// </summary>
    void LateUpdate()
    {
        if (mIsLateUpdate && mDynamicSv != null)
        {
            mDynamicSv.DynamicLoad();
        }
    }

    /// <summary>
    /// Example: showing hero 5, hiding (id becomes 0), then showing 5 again redraws and rescrolls
    /// from the stored list, but sends no request because 5 is already in mLoadedHeroList. Showing
    /// the current hero again without a Hide does nothing beyond base.Show.
    /// </summary>
    public void Show(int heroId)
    {
        base.Show();

        // The main rank panel is looked up once, on the first Show, so its hide event is
        // subscribed at most once; RemoveListener drops it in OnDestroy.
        if (mMainPanel == null)
        {
            mMainPanel = UIManager.Instance.GetPanelWithType<FightRankPanel>();
            if (mMainPanel != null)
            {
                mMainPanel.onHide += OnMainPanelHide;
            }            
        }

        if (currentHeroID != heroId)
        {
            currentHeroID = heroId;
            ShowListInfo(currentHeroID);

            if (!mLoadedHeroList.Contains(currentHeroID))
            {
                RequestList(currentHeroID, true);
                mLoadedHeroList.Add(currentHeroID);
            }

            if (mIsInit)
            {
                ShowMyInfo();
            }
            else
            {
                StartCoroutine("DelayInit");
            }
        }
    }
    public override bool Hide()
    {
        currentHeroID = 0;
        return base.Hide();
    }

    /// <summary>
    /// The own-entry row is hidden when HeroFightSystem has no info for this hero or when DelayInit
    /// has not yet found the item component.
    /// </summary>
    void ShowMyInfo()
    {
        mMyInfo = cybeZo.TSingleton<HeroFightSystem>.GetInstance().GetMyHeroInfo(currentHeroID);
        if (mMyInfo != null && mMyItem != null)
        {
            UITools.SetActive(mMyHero, true);
            mMyItem.ShowItemInfo(mMyInfo);
        }
        else
        {
            UITools.SetActive(mMyHero, false);
        }
    }

    /// <summary>
    /// Full rebuild plus a jump back to the top, used when the hero changes; UpdateListInfo keeps
    /// the scroll position instead.
    /// </summary>
    void ShowListInfo(int heroId)
    {
        List<HeroFightInfo> list = cybeZo.TSingleton<HeroFightSystem>.GetInstance().GetHeroKingList(heroId);
        ShowList(list);
        if (mDynamicSv != null)
        {
            mDynamicSv.ResetPosition();
        }
    }

    void UpdateListInfo(int heroId)
    {
        List<HeroFightInfo> list = cybeZo.TSingleton<HeroFightSystem>.GetInstance().GetHeroKingList(heroId);
        UpdateList(list);
    }

    void ShowList(List<HeroFightInfo> list)
    {
        if (list == null) return;
        if (mDynamicSv != null)
        {
            mDynamicSv.InitData(list, OnInitItem);
            mIsLateUpdate = true;
        }
    }

    void UpdateList(List<HeroFightInfo> list)
    {
        if (list == null) return;
        if (mDynamicSv != null)
        {
            mDynamicSv.UpdateDataList(list, true);
            mIsLateUpdate = true;
        }
    }
    /// <summary>
    /// Called by the scroll view whenever a recycled row is bound to a data entry. The row is
    /// renamed to its zero-padded index, e.g. index 7 becomes "0007".
    /// </summary>
    void OnInitItem(DynamicScrollItem item, HeroFightInfo info)
    {
        if (item != null)
        {
            item.name = item.dataIndex.ToString("D4");
            HeroFightRankItem rankItem = item.GetComponent<HeroFightRankItem>();
            if (rankItem != null)
            {
                rankItem.ShowItemInfo(info);
            }
        }
    }

    /// <summary>
    /// NGUI's constrain offset is the shift needed to bring the content bounds back inside the
    /// panel. A y below -100 means the content was dragged more than 100 units beyond its limit,
    /// which triggers a request for more entries with no reset.
    /// </summary>
    void OnDragFinished()
    {
        if (mSv != null)
        {
            if (mPanel == null)
            {
                mPanel = mSv.panel;
            }
            if (mPanel != null)
            {
                Bounds bounds = mSv.bounds;
                Vector2 mMin = (Vector2)bounds.min;
                Vector2 mMax = (Vector2)bounds.max;

                Vector2 mOffset = mPanel.CalculateConstrainOffset(mMin, mMax);
                if (mOffset.y < -100f)
                {
                    RequestList(currentHeroID, false);
                }
            }
        }
    }

    void OnMyInfoChanged(int heroId)
    {
        if (currentHeroID == heroId)
        {
            ShowMyInfo();
        }
    }

    /// <summary>
    /// List updates are ignored while the panel is hidden or for another hero; the next Show
    /// redraws from the stored list anyway.
    /// </summary>
    void OnKingListChanged(int heroId)
    {
        if (currentHeroID == heroId && IsShow)
        {
            UpdateListInfo(heroId);
        }
    }

    void OnMainPanelHide()
    {
        mIsReset = true;
    }
}
