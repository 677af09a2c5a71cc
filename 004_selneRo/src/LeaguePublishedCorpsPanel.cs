/*
 * Lists the corps published into a league so the player can pick one. Show stores the league id,
 * asks the match manager for that league's published list, and shows the ticket button only when
 * the user holds no ticket for it. The match manager's list-changed event then copies the list and
 * passes it to a DynamicScrollView, whose items are filled by OnInitItem, and LateUpdate keeps
 * calling DynamicLoad once a list has been shown. A join-corps result event either redraws the
 * list or shows a message whose OK changes game state and closes the panel.
 */
using System.Collections.Generic;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.GameLogic.Others.LeagueSystem;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.UIScript;
using cybeZo;

using UnityEngine;

// 锦标赛->我要报名->取出所有发布了战队，点击进入战队界面_view
public class LeaguePublishedCorpsPanel : NGUIBasePanel
{
    /// <summary>
    /// League whose list this panel shows; list-changed events for any other league are ignored.
    /// </summary>
    public int leagueID { get; private set; }

    private UIScrollView mSv;
    private GameObject mBuyTicketBtn;//参赛券按钮

    /// <summary>
    /// Paging helper over mPublishedList; InitData gives it a prefab and scroll view only when both
    /// are available.
    /// </summary>
    private DynamicScrollView<CorpsInfo> mDynamicSv = new DynamicScrollView<CorpsInfo>();
    /// <summary>
    /// Set by the first ShowList and never cleared; after that, LateUpdate calls DynamicLoad every
    /// frame.
    /// </summary>
    private bool mIsLateUpdate;
    private List<CorpsInfo> mPublishedList;

    protected override void Initialize()
    {
        base.Initialize();

        InitXData();
        InitComponent();
        InitData();

        AddListener();
    }

    protected override void OnDestroy()
    {
        RemoveListener();

        base.OnDestroy();
    }

    void InitXData()
    {
        XDataLeaguePublishedCorpsPanel componet
            = gameObject.GetComponent<XDataLeaguePublishedCorpsPanel>();
        if (componet != null)
        {
            enabled = componet.enabled;
            mSv = componet.scrollView;
        }
    }

    void InitComponent()
    {
        Transform trans = transform;

        mBuyTicketBtn = UITools.GetUIGameObject(trans, "Anchor_ButtonRight/Sprite");
        if (mBuyTicketBtn)
        {
            UIEventListener.Get(mBuyTicketBtn).onClick = OnClickBuyTicket;
        }

        GameObject btnReturn = UITools.GetUIGameObject(trans, "Anchor_TopRight/Button_Return");
        if (btnReturn)
        {
            UIEventListener.Get(btnReturn).onClick = OnClickReturn;
        }
    }


    void InitData()
    {
        // The prefab path comes from the UIDefine table; if loading fails or the scroll view is
        // missing, the scroll helper is left without Init.
        GameObject itemPrefab = FS.LoadUI(UIPrefabManager.UIDefine["LeaguePublishedCorpsItem"], typeof(GameObject)) as GameObject;
        if (mSv != null && itemPrefab != null)
        {
            mDynamicSv.Init(itemPrefab, mSv);
        }
    }

    void AddListener()
    {
        LeagueMatchManager mgr = TSingleton<LeagueSystem>.GetInstance().matchMgr;
        mgr.onPublishedLeagueCorpsListChanged += OnLeagueCorpsListChanged;

        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EUILogicEvent_GetIntoPeopleCorpsInfoResult, OnNotifyJoinCorpsResult);
    }

    void RemoveListener()
    {
        LeagueMatchManager mgr = TSingleton<LeagueSystem>.GetInstance().matchMgr;
        mgr.onPublishedLeagueCorpsListChanged -= OnLeagueCorpsListChanged;

        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.EUILogicEvent_GetIntoPeopleCorpsInfoResult, OnNotifyJoinCorpsResult);
    }

    void OnLeagueCorpsListChanged(int leagueId)
    {
        // A hidden panel skips the refresh; Show requests the list again when the panel is next
        // opened.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if (leagueID != leagueId)
        {
            return;
        }
        UpdatePublishedList();

        ShowList();
    }

    void OnNotifyJoinCorpsResult(object param)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        // The event parameter is unboxed as an int result code; LANG_0000 counts as success and
        // any other code is shown as an error message.
        int result = (int)param;
        
        if (result == (int)LangTypes.LANG_0000)
        {
            // A positive requestJoinCorpsID keeps the player on this list and redraws it;
            // otherwise a message is shown, and its OK switches to the PUBLISH_LEAGUECORPS game
            // state and closes this panel.
            if (TSingleton<CorpsSystem>.GetInstance().requestJoinCorpsID > 0)
            {
                ShowList();
            }
            else
            {
                string message = UIStringHelper.GetUIStringInfo((int)UITipDataCsvManager.StringIds.PUBL_ORG_COMPETITION_REQUEST);
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"],true).ShowMessage(message, () =>
                {
                    TSingleton<GameStateManager>.GetInstance().ChangeState((selneRo.Project.Assets.Scripts.GameStates.GameState)selneRo.Project.Assets.Scripts.GameStates.EnumLogicGameState.PUBLISH_LEAGUECORPS);
                    //返回锦标赛
                    Hide();
                }, MessageTipType.Default);
            }
        }
        else
        {
            TSingleton<UILogicManager>.GetInstance().ShowErrorMessage(result);
        }
    }

    void OnClickBuyTicket(GameObject go)
    {
        LeagueMatchItem.RequestBuyTicket();
    }

    void OnClickReturn(GameObject go)
    {
      Hide();
    }

    void UpdatePublishedList()
    {
        mPublishedList = TSingleton<LeagueSystem>.GetInstance().matchMgr.GetPublishedLeagueCorpsList(leagueID);
    }

    void LateUpdate()
    {
        if (mIsLateUpdate)
        {
            mDynamicSv.DynamicLoad();
        }
    }

    public void Show(int leagueId)
    {
        base.Show();
        leagueID = leagueId;
        //请求报名锦标赛的战队信息
        TSingleton<LeagueSystem>.GetInstance().matchMgr.RequestPublishedLeagueCorpsList(leagueID);
        // The ticket purchase button is shown only when the user holds no ticket for this league.
        UITools.SetActive(mBuyTicketBtn, !TSingleton<LeagueSystem>.GetInstance().userDate.HasTicket(leagueID));

    }

    public override bool Hide()
    {
        return base.Hide();
    }

    void ShowList()
    {
        if (mDynamicSv != null)
        {
            //发布战队列表
            mDynamicSv.InitData(mPublishedList, OnInitItem);
            // From here on, LateUpdate drives DynamicLoad every frame.
            mIsLateUpdate = true;

            mDynamicSv.ResetPosition();
        }
    }

    void OnInitItem(DynamicScrollItem item, CorpsInfo info)
    {
        if (item != null)
        {
            // Names the item by its data index, zero-padded to four digits (index 7 becomes 0007),
            // so the object names sort in the same order as the data.
            item.name = item.dataIndex.ToString("D4");
            LeaguePublishedCorpsItem corpsItem = item.GetComponent<LeaguePublishedCorpsItem>();
            if (corpsItem != null)
            {
                corpsItem.ShowInfo(info);
            }
        }
    }
}
