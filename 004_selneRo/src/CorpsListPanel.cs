/*
 * Shows a scrolling list of corps taken from the CorpsSystem singleton and routes button presses
 * to the owning CorpsPanel or back to the lobby. Initialize finds the widgets, subscribes to
 * CorpsSystem's list events and builds a DynamicScrollView around the item prefab. The first Show
 * after that requests recommended corps. Every list notification copies the new list into
 * mCorpsList: while mInitList is false the view is rebuilt and its position reset, otherwise the
 * data is updated in place. Once data exists, LateUpdate keeps the dynamic view loading, and an
 * empty list shows the logo.
 */
using UnityEngine;
using System.Collections.Generic;
using cybeZo;
using selneRo.Project.Assets.Scripts.GameLogic;
using selneRo.RemoteScript;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.GameLogic.UILogic;
using selneRo.Project;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Helper;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.DataManager.Corps;

public class CorpsListPanel :  NGUIBasePanel
{
    private GameObject mLogoObj;
    private UITexture mIconTex;

    private List<CorpsInfo> mCorpsList = new List<CorpsInfo>();

    /// <summary>
    /// Set once data has been handed to mDynamicSV; after that LateUpdate calls DynamicLoad every
    /// frame.
    /// </summary>
    private bool mUpdate = false;

    /// <summary>
    /// While false, the next list notification rebuilds the view through ShowCorpsList;
    /// ShowCorpsList sets it true, so later notifications only update the data.
    /// </summary>
    private bool mInitList = false; // 是否已经初始化页面
    private bool mHasCorps = false;    // 是否有工会列表

    private CorpsPanel mCorpsPanel;

    private GameObject mRoot;            // 父节点

    // prefab
    private GameObject mCorpsItemPrefab;
    // component
    private UIPanel mPanel;
    private UIScrollView mScrollView;
    private UIGrid mGrid;

    private DynamicScrollView<CorpsInfo> mDynamicSV;    // 动态列表

    /// <summary>
    /// Set by InitData and cleared by InitShow, so only the first Show after initialisation
    /// requests recommended corps unless a caller sets it again.
    /// </summary>
    public bool isInitShow { get; set; }

    protected override void Awake()
    {
        // The data component supplies the empty-list logo and the streamer icon, and can switch
        // this script off before base initialisation runs.
        XDataCorpsListPanel data = GetComponent<XDataCorpsListPanel>();
        if (data != null)
        {
            enabled = data.enabled;
            mLogoObj = data.logo;
            mIconTex = data.icon;
        }
        base.Awake();
    }

    public override void Show()
    {
        base.Show();
        // Registers this instance for back-key handling, which Update checks before reacting to
        // Escape; Hide undoes the registration.
        ThirdPtfMgr.Instance.SetCheckKeyBack(this.GetInstanceID(), gameObject.name);
        InitShow();
    }
    public override bool Hide()
    {
        ThirdPtfMgr.Instance.ResetKeyCheck(this.GetInstanceID(), this.gameObject.name);
        return base.Hide();
    }
    private void LateUpdate()
    {
        // DynamicLoad runs after the frame's scroll movement, and only once a list has been
        // supplied.
        if (mUpdate && mDynamicSV != null)
        {
            mDynamicSV.DynamicLoad();
        }
    }
    protected override void Initialize()
    {
        // InitComponent must run first: InitListener needs mScrollView to hook onDragFinished, and
        // InitData needs it to bind the dynamic view.
        base.Initialize();
        InitComponent();
        InitListener();
        InitData();
    }

    private void Update()
    {
        // Escape acts like the Return button only while this instance is registered for key-back
        // support, which happens in Show.
        if (ThirdPtfMgr.Instance.IsSupportKeyBack(this.GetInstanceID()) && Input.GetKeyUp (KeyCode.Escape))
        {
			OnClickReturn(null);
        }
    }
    protected override void OnDestroy()
    {
        // Unsubscribes from the CorpsSystem singleton, which outlives this panel, before the panel
        // goes away.
        RemoveListener();
        
        base.OnDestroy();
    }
    private void InitComponent()
    {
        // Each child lookup is optional; a missing child leaves its field null, and later code
        // checks for that.
        Transform _trans = transform;

        Transform _trans_btn = _trans.Find("TopRight/Button_Return");
        if (_trans_btn)
        {
            UIEventListener.Get(_trans_btn.gameObject).onClick = OnClickReturn;
        }

        _trans_btn = _trans.Find("Anchor/Button_Create");
        if (_trans_btn)
        {
            UIEventListener.Get(_trans_btn.gameObject).onClick = OnClickCreateCorps;
        }

        _trans_btn = _trans.Find("Anchor/Button_Search");
        if (_trans_btn)
        {
            UIEventListener.Get(_trans_btn.gameObject).onClick = OnClickSearch;
        }

        // The TeamList node carries both the clipping panel and the scroll view, and its Root
        // child carries the grid that lays out items.
        _trans_btn = _trans.Find("Right/Team/TeamList");
        if (_trans_btn)
        {
            mPanel = _trans_btn.GetComponent<UIPanel>();
            mScrollView = _trans_btn.GetComponent<UIScrollView>();  
        }

        _trans_btn = _trans.Find("Right/Team/TeamList/Root");
        if (_trans_btn)
        {
            mGrid = _trans_btn.GetComponent<UIGrid>();
        }
    }

    #region event-listener
    private void InitListener()
    {
		TSingleton<CorpsSystem>.GetInstance().AddCorpsListChangedListener(OnNotifyCorpsListChanged);
        TSingleton<CorpsSystem>.GetInstance().AddCorpsInfoChangedListener(OnNotifyCorpsInfoChanged);
         
        if (mScrollView != null)
        {
            mScrollView.onDragFinished += OnDragFinished;
        }

		TSingleton<CorpsSystem>.GetInstance().onBJLeagueCorpsListChanged += OnNotifyBJLeagueCorpsListChanged;
    }

    private void RemoveListener()
    {
		TSingleton<CorpsSystem>.GetInstance().RemoveCorpsListChangedListener(OnNotifyCorpsListChanged);
        TSingleton<CorpsSystem>.GetInstance().RemoveCorpsInfoChangedListener(OnNotifyCorpsInfoChanged);

        if (mScrollView != null)
        {
            mScrollView.onDragFinished -= OnDragFinished;
        }

		TSingleton<CorpsSystem>.GetInstance().onBJLeagueCorpsListChanged -= OnNotifyBJLeagueCorpsListChanged;
    }
    #endregion

    private void InitShow()
    {
        if (isInitShow)      // 第一次打开页面时，推荐工会列表
        {
            // Cleared so that the reply to this request rebuilds the list and resets its position
            // instead of updating it in place.
            mInitList = false;
            TSingleton<CorpsSystem>.GetInstance().RequestRecommendCorps();
            isInitShow = false;
        }

        // Sets the logo from the list already held, before any reply arrives.
        CheckHasCorpsList();

        ShowIcon();
    }

    private void InitData()
    {
        // The prefab path is looked up under the key "corpsItemPath".
        mCorpsItemPrefab = (GameObject)FS.LoadUI(UIPrefabManager.UIDefine["corpsItemPath"], typeof(GameObject));

        mDynamicSV = new DynamicScrollView<CorpsInfo>();
        // The dynamic view is only bound to the prefab and scroll view when the scroll view was
        // found.
        if (mDynamicSV != null && mScrollView != null)
        {
            mDynamicSV.Init(mCorpsItemPrefab, mScrollView);
        }

        isInitShow = true;
        mInitList = false;
    }

    public void SetCorpsPanel(CorpsPanel panel)
    {
        // Only the first panel passed in is kept; later calls do nothing.
        if(mCorpsPanel == null)
        {
            mCorpsPanel = panel;                                              
        }
    }

    public void OnClickCorpsItem(int corpsId)
    {
        if (mCorpsPanel != null)
        {
            // The ID goes into the static CorpsPanel.currentCorpsID before the state change.
            // Nothing happens when no owning panel is set.
            CorpsPanel.currentCorpsID = corpsId;
            mCorpsPanel.ChangeState(CorpsPanelState.CorpsInfo);
        }
    }

    // 列表改变
    private void OnNotifyCorpsListChanged()
    {
		// The list is copied, so mCorpsList is a snapshot. Example: the first reply after InitShow
		// finds mInitList false, and ShowCorpsList sets it true. A second reply therefore goes to
		// UpdateCorpsList.
		mCorpsList.Clear();
		mCorpsList.AddRange(TSingleton<CorpsSystem>.GetInstance().CorpsList);

        if (!mInitList)
        {
            ShowCorpsList(mCorpsList);
        
            // 重新排序
            Reposition();

            // 还原Scrollview的位置
            ResetPosition();
        }
        else
        {
            UpdateCorpsList(mCorpsList);
        }

        CheckHasCorpsList();


    }

    private void OnNotifyCorpsInfoChanged(object param)
    {

    }

    private void OnNotifyBJLeagueCorpsListChanged()
    {
		// Follows the same rebuild-or-update path as the normal list but reads BJLeagueCorpsList.
		// Both handlers share mCorpsList, so the latest notification decides what is shown.
		mCorpsList.Clear();
		mCorpsList.AddRange(TSingleton<CorpsSystem>.GetInstance().BJLeagueCorpsList);

        if (!mInitList)
        {
            ShowCorpsList(mCorpsList);
            
            // 重新排序
            Reposition();
            
            // 还原Scrollview的位置
            ResetPosition();
        }
        else
        {
            UpdateCorpsList(mCorpsList);
        }
        
        CheckHasCorpsList();
    }

    private void OnClickItem(int corpsId)
    {
        if (mCorpsPanel != null)
        {
            mCorpsPanel.ChangeState(CorpsPanelState.CorpsInfo);
        }
    }

    /// <summary>
    /// 显示工会榜
    /// </summary>
    public void ShowCorpsList(List<CorpsInfo> list)
    {
        // On null input, or when there is no dynamic view, neither flag changes, so the next
        // notification tries a full rebuild again.
        if (list == null)
        {
            Debug.LogError("The Corps list is null!");
            return;
        }

        if (mDynamicSV != null)
        {
            mDynamicSV.InitData(list, OnInitItemCallback);

            mUpdate = true;
            mInitList = true;
        }        
    }

    /// <summary>
    /// 更新列表数据
    /// </summary>
    public void UpdateCorpsList(List<CorpsInfo> list)
    {
        if (mDynamicSV != null)
        {
            mDynamicSV.UpdateDataList(list, true);

            // UpdateCorpsList can arrive before any rebuild has set the flag, so it turns
            // per-frame loading on itself.
            if (!mUpdate)
            {
                mUpdate = true;
            }
        }
    }

    /// <summary>
    /// re-init item call back
    /// </summary>
    /// <param name="item"></param>
    /// <param name="data"></param>
    private void OnInitItemCallback(DynamicScrollItem item, CorpsInfo data)
    {
        // Called for each item the dynamic view fills. The item is named after its data index
        // padded to four digits, so index 7 becomes "0007".
        if (item != null && data != null)
        {
            // 工会项
            CorpsItem corpsItem = item.GetComponent<CorpsItem>();
            if (corpsItem != null)
            {
                corpsItem.name = item.dataIndex.ToString("D4");

                {
                    int corpsLevel = TSingleton<CorpsDataManager>.GetInstance().GetCorpsLevelByValue(data.teamScore);
                    corpsItem.ShowCorpsInfo(data);
                }
            }
        }

    }

    // 检查是否有工会列表
    private void CheckHasCorpsList()
    {
        // An empty list shows the logo and a non-empty one hides it; without a logo object only
        // mHasCorps changes.
        if (mCorpsList == null || mCorpsList.Count == 0)   //无工会列表
        {
            if (mLogoObj)
            {
                mLogoObj.SetActive(true);
            }
            mHasCorps = false;
        }
        else 
        {
            if (mLogoObj)
            {
                mLogoObj.SetActive(false);
            }
            mHasCorps = true;
        }
    }

    // 创建工会按钮
    private void OnClickCreateCorps(GameObject go)
    {
        if (mCorpsPanel != null)
        {
            mCorpsPanel.ChangeState(CorpsPanelState.CreatePanel);
        }
    }

    // 搜索按钮
    private void OnClickSearch(GameObject go)
    {
        if (mCorpsPanel != null)
        {
            mCorpsPanel.SearchCorps();

            // When the manager's enabled flag is set, the list produced by the search is rebuilt
            // and its scroll position reset instead of being updated in place.
            if(TSingleton<AfreecaMgr>.GetInstance().enabled)
            {
                mInitList = false;
            }
        }
    }

    private void OnClickReturn(GameObject go)
    {
        // Also reached from Update with a null argument when Escape is pressed.
        TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.Lobby);
    }

    private void OnDragFinished()
    {

    }

    /// <summary>
    /// 重新排序
    /// </summary>
    private void Reposition()
    {
        if (mGrid != null)
        {
            mGrid.Reposition();
        }
    }

    // 重置位置
    private void ResetPosition()
    {
        if (mScrollView)
        {
            mScrollView.ResetPosition();
        }
    }

	private void ShowIcon()
	{
        // Does nothing unless the manager is enabled and holds myInfo.
        if (!TSingleton<AfreecaMgr>.GetInstance().enabled)
        {
            return;
        }

        if (TSingleton<AfreecaMgr>.GetInstance().myInfo != null)
        {
			// The cache file name is built from the player's name, and the download comes from
			// myInfo.iconUrl.
			string iconName = string.Format("BJ_{0}.jpg", TSingleton<AfreecaMgr>.GetInstance().myInfo.name);
            string url = TSingleton<AfreecaMgr>.GetInstance().myInfo.iconUrl;

			TSingleton<HttpTextureManager>.GetInstance().GetHttpTexture(HttpTextureManager.HttpDownLoadType.AfreecaIcon,-1, iconName,(obj) =>
			{
				// When the download finishes, the texture is fetched at 100 by 100 and assigned
				// only if the icon widget exists.
				Texture2D tex = TSingleton<HttpTextureManager>.GetInstance().GetTexture(HttpTextureManager.HttpDownLoadType.AfreecaIcon,-1,iconName,100,100);
				if(mIconTex != null)
				{
					mIconTex.mainTexture = tex;
				}
			},url);
        }
	}
}
