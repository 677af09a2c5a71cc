/*
 * Shows the player fight-power ranking in a recycling scroll view, plus a row for the player's own
 * entry, all taken from PlayerFightSystem. Initialize loads the row prefab, subscribes to the
 * system's events and requests a fresh list. Each Show redraws from the list the system holds and
 * scrolls back to the top. The own-entry row stays hidden until an onMyFightInfoChanged event
 * stores the player's info and DelayInit has found the row's component. Dragging more than 100
 * units past the list's edge requests the next batch without a reset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PlayerUIManager;
using selneRo.Project.UIScript;
using selneRo.GameLogic.Others.Rank;
using selneRo.Project.Assets.Scripts.DataManager;

public class PlayerFightRankPanel : NGUIBasePanel
{
    private UIScrollView mSv;
    private GameObject mMyFight;
    private PlayerFightRankItem mMyItem;

    private UIPanel mPanel;
    private FightRankPanel mMainPanel;

    private bool mIsInit = false;
    private bool mIsLateUpdate = false;
    private PlayerFightInfo mMyInfo;
    private DynamicScrollView<PlayerFightInfo> mDynamicSv;

    /// <summary>
    /// Prefab key for the row template that InitData loads and hands to the recycling scroll view.
    /// </summary>
    public readonly string itemPath = UIPrefabManager.UIDefine["PlayerFightItem"];

    private bool mIsReset = true;

    protected override void Awake()
    {
        XDataPlayerFightRankPanel xData = GetComponent<XDataPlayerFightRankPanel>();
        if (xData != null)
        {
            this.enabled = xData.enabled;

            mSv = xData.scrollView;
            mMyFight = xData.myFight;
        }

        base.Awake();
    }
    /// <summary>
    /// The server request comes last, after InitData and AddListener, so the scroll view exists and
    /// the list-changed handler is subscribed when a reply raises the event.
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();
        InitComponent();

        if (this.gameObject.activeSelf)
        {
            UITools.SetActive(mMyFight, true);
            StartCoroutine("DelayInit");
        }

        InitData();
        AddListener();

        RequestList(true);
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

    void AddListener()
    {
        cybeZo.TSingleton<PlayerFightSystem>.GetInstance().onMyFightInfoChanged += OnMyInfoChanged;
        cybeZo.TSingleton<PlayerFightSystem>.GetInstance().onKingListChanged += OnKingListChanged;
        if (mSv != null)
        {
            mSv.onDragFinished = (UIScrollView.OnDragNotification)System.Delegate.Combine(mSv.onDragFinished, new UIScrollView.OnDragNotification(OnDragFinished));
        }
    }

    void RemoveListener()
    {
        cybeZo.TSingleton<PlayerFightSystem>.GetInstance().onMyFightInfoChanged -= OnMyInfoChanged;
        cybeZo.TSingleton<PlayerFightSystem>.GetInstance().onKingListChanged -= OnKingListChanged;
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
    /// Runs one frame late, then takes the PlayerFightRankItem from the own-entry row. Setting
    /// mIsInit lets later Show calls redraw that row directly instead of waiting another frame.
    /// </summary>
    IEnumerator DelayInit()
    {
        yield return new WaitForEndOfFrame();
        if (mMyFight)
        {
            mMyItem = mMyFight.GetComponent<PlayerFightRankItem>();
        }
        mIsInit = true;

        ShowMyItemInfo();
    }

    void InitData()
    {
        mDynamicSv = new DynamicScrollView<PlayerFightInfo>();
        GameObject go = (GameObject)cybeZo.FS.LoadUI(itemPath, typeof(GameObject));
        if (mDynamicSv != null && go != null && mSv != null)
        {
            mDynamicSv.Init(go, mSv, null);
        }
    }

    void RequestList(bool bReset)
    {
        cybeZo.TSingleton<PlayerFightSystem>.GetInstance().RequestKingFightList(bReset);
    }

    /// <summary>
    /// After the first list has been handed over, the scroll view lays out and fills its visible
    /// rows every frame.
    /// </summary>
    void LateUpdate()
    {
        if (mIsLateUpdate && mDynamicSv != null)
        {
            mDynamicSv.DynamicLoad();
        }
    }
            
    /// <summary>
    /// Each Show rebuilds the list from the system's fightKingList and resets the scroll position;
    /// no new request is sent here.
    /// </summary>
    public override void Show()
    {
        base.Show();

        if (mMainPanel == null)
        {
            mMainPanel = UIManager.Instance.GetPanelWithType<FightRankPanel>();
            if (mMainPanel != null)
            {
                mMainPanel.onHide += OnMainPanelHide;
            }
        }

        if (mIsInit)
        {
            ShowMyItemInfo();
        }
        else
        {
            StartCoroutine("DelayInit");
        }

        ShowList();
    }

    /// <summary>
    /// mMyInfo is set only by OnMyInfoChanged, so the row stays hidden until that event has fired
    /// at least once.
    /// </summary>
    void ShowMyItemInfo()
    {
        if (mMyInfo != null && mMyItem != null)
        {
            UITools.SetActive(mMyFight
                , true);
            mMyItem.ShowItemInfo(mMyInfo);
        }
        else
        {
            UITools.SetActive(mMyFight, false);
        }
    }

    void ShowList()
    {
        List<PlayerFightInfo> list = cybeZo.TSingleton<PlayerFightSystem>.GetInstance().fightKingList;
        ShowListInfo(list);
        if (mDynamicSv != null)
        {
            mDynamicSv.ResetPosition();
        }
    }

    void UpdateList()
    {
        List<PlayerFightInfo> list = cybeZo.TSingleton<PlayerFightSystem>.GetInstance().fightKingList;
        UpdateListInfo(list);
    }

    void ShowListInfo(List<PlayerFightInfo> list)
    {
        if (list == null) return;
        if (mDynamicSv != null)
        {
            mDynamicSv.InitData(list, OnInitItem);
            mIsLateUpdate = true;
        }
    }

    /// <summary>
    /// Passes the new list to the existing scroll view without resetting position, so a refresh
    /// does not move the rows being viewed.
    /// </summary>
    void UpdateListInfo(List<PlayerFightInfo> list)
    {
        if (list == null) return;
        if (mDynamicSv != null)
        {
            mDynamicSv.UpdateDataList(list, true);
            mIsLateUpdate = true;
        }
    }
    /// <summary>
    /// Binds a recycled row to its entry and names it by zero-padded index, e.g. index 12 becomes
    /// "0012".
    /// </summary>
    void OnInitItem(DynamicScrollItem item, PlayerFightInfo info)
    {
        if (item != null)
        {
            item.name = item.dataIndex.ToString("D4");
            PlayerFightRankItem rankItem = item.GetComponent<PlayerFightRankItem>();
            if (rankItem != null)
            {
                rankItem.ShowItemInfo(info);
            }
        }
    }
    void OnMyInfoChanged()
    {
        mMyInfo = cybeZo.TSingleton<PlayerFightSystem>.GetInstance().myFightInfo;
        ShowMyItemInfo();
    }
    /// <summary>
    /// List changes are applied only while the panel is visible; Show rebuilds from the same list
    /// later anyway.
    /// </summary>
    void OnKingListChanged()
    {
        if (IsShow)
        {
            UpdateList();
        }
    }

    /// <summary>
    /// Reads how far NGUI would have to shift the content to bring it back inside the panel. A y
    /// below -100 means it was dragged past its limit by more than 100 units, which requests more
    /// entries without a reset.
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
                    RequestList(false);
                }
            }
        }
    }

    void OnMainPanelHide()
    {
        mIsReset = true;
    }
}
