/*
 * Shows the list of matches that can be observed. Show records the tab type and asks OBGameSystem
 * for that game type. OBGameSystem then calls OnUpdateMatchList, which copies its room map, sorts
 * it by the chosen rule and hands it to a DynamicScrollView that builds ObMatchItem rows.
 * Initialize must run InitComponent before InitData so the scroll view exists when the recycler is
 * set up, and the list listener added there is removed in OnDestroy. The popup menu, refresh
 * button and search input re-sort or re-request the same list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using selneRo.Project.Assets.Scripts.OB;

public class ObMatchPanel : NGUIBasePanel
{
    /// <summary>
    /// Resource path of the row prefab loaded in InitData.
    /// </summary>
    public readonly string obMatchItem = "UIPrefab/MainInterface/Observer/ObMatchItem";
    /// <summary>
    /// Set once data has been handed to the dynamic scroll view, so LateUpdate starts calling
    /// DynamicLoad.
    /// </summary>
    private bool mIsLateUpdate;
    private GameObject mPopupObj;
    private PopupMenuPanel mPopup;
    private UIScrollView mScrollView;
    private UITable mGrid;
    private DynamicScrollView<OBGameInfo> mDynamicSV;

    private List<OBGameInfo> mMatchList = new List<OBGameInfo>();
    /// <summary>
    /// Popup entries whose order matches sort index 0 (default rule) and 1 (score rule) in
    /// SortList.
    /// </summary>
    private string[] sortRules = new string[] { "默认排序", "积分排序" };
    private selneRo.Project.UIScript.ObMainPanel mMainPanel;
    private selneRo.Project.UIScript.InputPanel mInputPanel;

    public ObMatchType currentType { get; private set; }
    public int currentSortIndex { get; private set; }

    public void Show(ObMatchType type)
    {
        base.Show();
        InitWhenShow(type);
    }

    private void InitWhenShow(ObMatchType type)
    {
        currentType = type;
        RequestMatchList(type);
    }

    public override bool Hide()
    {
        return base.Hide();
    }

    private void LateUpdate()
    {
        if (mIsLateUpdate && mDynamicSV != null)
        {
            // Runs every frame after updates so the recycler can load rows for the current scroll
            // position.
            mDynamicSV.DynamicLoad();
        }
    }

    protected override void OnDestroy()
    {
        RemoveListener();
        base.OnDestroy();
    }

    protected override void Initialize()
    {
        base.Initialize();
        InitComponent();
        InitData();
        AddListener();
    }

    private void InitComponent()
    {
        Transform trans = transform;
        mScrollView = GetComponent<UIScrollView>("Center/ListPanel");
        mGrid = GetComponent<UITable>("Center/ListPanel/Grid");
        //button
        GameObject btn = GetObj("Center/Button/Switch");
        if (btn)
        {
            UIEventListener.Get(btn).onClick = OnClickFresh;
        }
        //popup
        mPopupObj = GetObj("Center/Button/PopupMenuPanel");
        if (gameObject.activeSelf)
        {
            // The PopupMenuPanel is read at the end of the frame in DelayInit. The coroutine is
            // skipped when inactive, since Unity can't start coroutines on inactive objects.
            StartCoroutine("DelayInit");
        }
        //搜索
        GameObject findGo = GetObj("Center/Button/Find");
        if (findGo)
        {
            UIEventListener.Get(findGo).onClick = OnClickSearch;
        }
    }

    private IEnumerator DelayInit()
    {
        yield return new WaitForEndOfFrame();
        if (mPopupObj)
        {
            mPopup = mPopupObj.GetComponent<PopupMenuPanel>();
        }
        if (mPopup)
        {
            mPopup.ModifyContents(sortRules);
            // Subscribed here and removed in RemoveListener when the panel is destroyed.
            mPopup.OnChanged += OnChangedValue;
        }
    }

    private void OnClickFresh(GameObject go)
    {
        RequestMatchList(currentType);
    }

    private void OnClickSearch(GameObject go)
    {
        // Fetched lazily and cached. The two UI strings and the value 7 are passed as given, and
        // OnSubmit runs on confirm.
        if(mInputPanel==null) mInputPanel = PlayerUIManager.UIManager.Instance.GetPanel<selneRo.Project.UIScript.InputPanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["InputPanel"]);
        if (mInputPanel != null)
            mInputPanel.Show(
                selneRo.GameLogic.UILogic.UIStringHelper.GetUIStringInfo(4110),
            selneRo.GameLogic.UILogic.UIStringHelper.GetUIStringInfo(4111),
            7, OnSubmit
            );
    }

    private void OnSubmit()
    {
        if (mInputPanel != null)
        {
            mInputPanel.Hide();

            // Reads the first entry of InputPanel's static content array and requests the game
            // list by that text.
            string str = selneRo.Project.UIScript.InputPanel.InputContent[0];
            cybeZo.TSingleton<selneRo.Project.Assets.Scripts.OB.OBGameSystem>.GetInstance().RequestGameList(str);
        }
    }

    private void InitData()
    {
        //prefabs
        GameObject itemObj = (GameObject)cybeZo.FS.LoadUI(obMatchItem, typeof(GameObject));
        // Created only once, so repeated initialization keeps the same recycler.
        if (mDynamicSV == null)
        {
            mDynamicSV = new DynamicScrollView<OBGameInfo>();
        }
        //init dynamic scroll view
        if (itemObj != null && mScrollView != null && mDynamicSV != null)
        {
            mDynamicSV.Init(itemObj, mScrollView);
        }
    }

    private void AddListener()
    {
        cybeZo.TSingleton<OBGameSystem>.GetInstance().AddListListener(OnUpdateMatchList);
    }

    private void RemoveListener()
    {
        cybeZo.TSingleton<OBGameSystem>.GetInstance().RemoveListListener(OnUpdateMatchList);
        if (mPopup)
        {
            mPopup.OnChanged -= OnChangedValue;
        }
    }
    #region menuEvent
    private void RequestMatchList(ObMatchType type)
    {
        // ObMatchType.Normal and any other value send no request.
        switch (type)
        {
            case ObMatchType.Flash:
                cybeZo.TSingleton<OBGameSystem>.GetInstance().RequestGameList(OBGameInfo.eOBGameType.SpecialFlash);
                break;
            case ObMatchType.Basic:
                cybeZo.TSingleton<OBGameSystem>.GetInstance().RequestGameList(OBGameInfo.eOBGameType.Exhibition);
                break;
            case ObMatchType.LanBind:
                cybeZo.TSingleton<OBGameSystem>.GetInstance().RequestGameList(OBGameInfo.eOBGameType.LanBind);
                break;
        }
    }
    #endregion

    private void OnUpdateMatchList()
    {
        // If the system map is null, the previous list is kept and re-sorted.
        Dictionary<long, OBGameInfo> map = cybeZo.TSingleton<OBGameSystem>.GetInstance().mMapRoom;
        if (map != null)
        {
            mMatchList.Clear();
            foreach (var item in map.Values)
            {
                mMatchList.Add(item);
            }
        }
        //sort list
        SortList(mMatchList, currentSortIndex);
        //ShowListInfo
        ShowListInfo(mMatchList);
        // After a search or another request, the system's current game type can differ from the
        // tab. The tab is then switched through ObMainPanel to match.
        if (currentType != ConvertEnumType(cybeZo.TSingleton<OBGameSystem>.GetInstance().mGameType))
        {
            currentType = ConvertEnumType(cybeZo.TSingleton<OBGameSystem>.GetInstance().mGameType);
            SetMenuState(currentType);
        }
    }

    private ObMatchType ConvertEnumType(OBGameInfo.eOBGameType type)
    {
        switch (type)
        {
            case OBGameInfo.eOBGameType.SpecialFlash:
                return ObMatchType.Flash;
            case OBGameInfo.eOBGameType.Exhibition:
                return ObMatchType.Basic;
            case OBGameInfo.eOBGameType.LanBind:
                return ObMatchType.LanBind;
            default: break;
        }
        // Any unlisted game type maps to Normal.
        return ObMatchType.Normal;
    }

    #region sort
    private void OnChangedValue()
    {
        // Re-sorts only when the popup index really changed, which avoids rebuilding rows on the
        // same choice.
        if (mPopup && currentSortIndex != mPopup.Index)
        {
            currentSortIndex = mPopup.Index;
            SortList(mMatchList, currentSortIndex);
            ShowListInfo(mMatchList);
        }
    }

    private void SortList(List<OBGameInfo> list, int sortIndex)
    {
        if(list == null)
        {
            return;
        }
        // Indexes other than 0 and 1 leave the list in its current order.
        if(sortIndex == 0)
        {
            list.Sort(SortRuleByDefault);
        }
        else if(sortIndex == 1)
        {
            list.Sort(SortByScore);
        }
    }

    private int SortRuleByDefault(OBGameInfo gameA, OBGameInfo gameB)
    {
        int result = 0;
        //默认为开始时间升序 其次总积分降序
        if(gameA == null || gameB == null)
        {
            return 0;
        }

        // Ascending ElapseTime first. On a tie, a higher top team score comes first: for A (100,
        // 50) and B (100, 80), the scores compare to -1, negated to 1, so B goes before A.
        result = gameA.ElapseTime.CompareTo( gameB.ElapseTime);
        if(result == 0)
        {
            result = GetMaxCorpsScore(gameA).CompareTo(GetMaxCorpsScore(gameB))*-1;
        }
        return result;
    }

    private int SortByScore(OBGameInfo gameA, OBGameInfo gameB)
    {
        int result = 0;
        if (gameA == null || gameB == null)
        {
            return 0;
        }
        // Negated so that higher maximum scores sort first.
        result = GetMaxCorpsScore(gameA).CompareTo(GetMaxCorpsScore(gameB)) * -1;
        return result;
    }

    private int GetMaxCorpsScore(OBGameInfo game)
    {
        if (game == null||game.m_ObTeamInfo == null)
        {
            return 0;
        }
        // Uses only the first two teams and returns the larger Score. A null game or team array
        // counts as 0.
        return Mathf.Max(game.m_ObTeamInfo[0].Score, game.m_ObTeamInfo[1].Score);
    }

    #endregion

    #region Show item info
    private void ShowListInfo(List<OBGameInfo> list)
    {
        if (list == null)
        {
            Debug.LogError("The list is null!");
            return;
        }
        if (mDynamicSV != null)
        {
            // Hands the whole list to the recycler, which calls OnInitItem for each row it fills.
            mDynamicSV.InitData(list, OnInitItem);
            mIsLateUpdate = true;
        }
        Reposition();
        // Runs after the table reposition so the scroll view snaps back to the start of the new
        // content.
        ResetPosition();
    }

    private void OnInitItem(DynamicScrollItem item, OBGameInfo info)
    {
        if (item != null && info != null)
        {
            // Zero-padded so names compare in index order as text, for example 7 becomes "0007"
            // and sorts before "0010".
            item.name = item.dataIndex.ToString("D4");
            ObMatchItem matchItem = item.GetComponent<ObMatchItem>();
            if (matchItem != null)
            {
                matchItem.ShowItemInfo(info);
            }
        }
    }

    private void ResetPosition()
    {
        if (mScrollView != null)
        {
            mScrollView.ResetPosition();
        }
    }
    #endregion

    /// <summary>
    /// Public so ObMatchItem can relayout the table when a row's detail opens or closes.
    /// </summary>
    public void Reposition()
    {
        if (mGrid != null)
        {
            mGrid.Reposition();
        }
    }
    /// <summary>
    /// set select tab btn
    /// </summary>
    /// <param name="type"></param>
    private void SetMenuState(ObMatchType type)
    {
        // Looked up once in the parent chain and cached.
        if (mMainPanel == null)
            mMainPanel = NGUITools.FindInParents<selneRo.Project.UIScript.ObMainPanel>(transform);
        if (mMainPanel != null)
            mMainPanel.SetSelectedMenu(type);
    }
}
