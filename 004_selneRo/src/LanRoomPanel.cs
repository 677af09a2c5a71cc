/*
 * Lists LAN rooms found by the Android scan service and lets the player create a room, refresh the
 * list, join a room or go back. Show starts scanning and subscribes to NearDataRev events; Hide
 * and OnDestroy stop scanning and unsubscribe. When the hotspot list changes or Refresh is
 * clicked, the SDK's _spotList is copied into mRoomList and bound to a dynamic scroll view, which
 * loads items in each LateUpdate once data has been bound. A successful join picks a combat map
 * mode from the matching room's player count, then asks the parent LanMainPanel to switch to the
 * room state and hides the loading panel.
 */
using System.Collections.Generic;

using UnityEngine;
using System.IO;
using PlayerUIManager;
using selneRo.Others;
using selneRo.GameLogic.GameHallLogic.RoomSystem;
using selneRo.GameLogic;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.RemoteScript;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using cybeZo;

public class LanRoomPanel : NGUIBasePanel
{
    public static string roomItemPath = "UIPrefab/MainInterface/LAN/LanRoomItem";    //房间列表的item

    /// <summary>
    /// Stays false until ShowListInfo binds data, so LateUpdate does not call DynamicLoad on an
    /// empty scroll view.
    /// </summary>
    bool mIsLateUpdate = false;
    /// <summary>
    /// Created in InitData, but only initialized with the item prefab when both the prefab and
    /// mScrollView are found.
    /// </summary>
    DynamicScrollView<HotspotInfo> mDynamicSV = null;

    selneRo.Project.UIScript.LanMainPanel mMainPanel = null;
    UIScrollView    mScrollView;

    MessageOKLittlePanel            mMsgPanel;
    selneRo.Project.UIScript.LoadingNoticePanel mLoadingPanel;             //载入面板

    /// <summary>
    /// A separate list filled element by element from the SDK list, so the scroll view keeps the
    /// last copied rooms until the next UpdateRoomList.
    /// </summary>
    List<HotspotInfo> mRoomList = new List<HotspotInfo>();

    protected override void Awake()
    {
        var xData = GetComponent<XDataLanRoomPanel>();

        if (null != xData)
        {
            enabled = xData.enabled;

            mScrollView = xData.scrollView;
        }

        base.Awake();
    }

    public override void Show()
    {
        base.Show();

        InitShow();

        AddListener();

     
        // Scanning runs only while the panel is shown; Hide and OnDestroy stop it.
        ZapyaAndroid.Instance.StartScanRoom();
    }

    public override bool Hide()
    {
        // Scanning is stopped before the listeners are removed, so no further scan results reach
        // this panel.
        ZapyaAndroid.Instance.StopScanRoom();

        RemoveListener();
        return base.Hide();
    }

    void LateUpdate()
    {
        // DynamicLoad runs every frame once data is bound; the scroll view is needed as well,
        // because InitData can leave it unset.
        if (mIsLateUpdate && mDynamicSV != null)
        {
            mDynamicSV.DynamicLoad();
        }
    }


    protected override void Initialize()
    {
        base.Initialize();

        // The SDK is initialized before the buttons and the scroll view are set up, so scanning
        // has already started by the time the list is first used.
        InitSDK();

        InitComponent();

        InitData();
    }


    protected override void OnDestroy()
    {
        ZapyaAndroid.Instance.StopScanRoom();

        RemoveListener();
        base.OnDestroy();
    }

    /// <summary>
    /// Runs once from Initialize: it initializes the SDK and starts the first scan.
    /// </summary>
    void InitSDK()
    {

        ZapyaAndroid.Instance.Init();
        ZapyaAndroid.Instance.StartScanRoom();
    }
    void InitComponent()
    {

        Transform root = transform;
        //创建房间
        GameObject objCreate = GetObj("Button/CreateWarButton");
        if (objCreate)
            UIEventListener.Get(objCreate).onClick = OnClickCreate;

        //刷新
        GameObject objFresh = GetObj("Button/Refresh");
        if (objFresh)
            UIEventListener.Get(objFresh).onClick = OnClickFresh;

        //返回
        GameObject objReturn = GetObj("TopRight/Sprite");
        if (objReturn)
            UIEventListener.Get(objReturn).onClick = OnClickReturn;
    }

    void InitData()
    {
        // Loads the room item prefab used as the template for every row in the scroll view.
        GameObject obj = (GameObject)cybeZo.FS.LoadUI(roomItemPath, typeof(GameObject));
        mDynamicSV = new DynamicScrollView<HotspotInfo>();

        if (null != obj && mScrollView != null)
        {
            mDynamicSV.rankNum = 2;
            mDynamicSV.Init(obj, mScrollView);
        }
    }

    void AddListener()
    {
        // Show adds these handlers and Hide removes them, so they are not added twice as long as
        // Show and Hide alternate.
        NearDataRev.Instance.on_UpdateHotspotList += OnUpdateHotSpotList;
        NearDataRev.Instance.on_startGroupDone += OnStartGroupDone;
        NearDataRev.Instance.on_joinGroupDone += OnJoinGroupDone;
        NearDataRev.Instance.on_DmUserList += OnDmUserList;
        NearDataRev.Instance.on_JoinFailed += OnJoinFail;
        NearDataRev.Instance.on_userQuitHotspot += OnQuitHotSpot;
        NearDataRev.Instance.on_ReceiveGroupMessage += OnReceiveGroupMsg;

    }
    void RemoveListener()
    {

        NearDataRev.Instance.on_UpdateHotspotList -= OnUpdateHotSpotList;
        NearDataRev.Instance.on_startGroupDone -= OnStartGroupDone;
        NearDataRev.Instance.on_joinGroupDone -= OnJoinGroupDone;
        NearDataRev.Instance.on_DmUserList -= OnDmUserList;
        NearDataRev.Instance.on_JoinFailed -= OnJoinFail;
        NearDataRev.Instance.on_userQuitHotspot -= OnQuitHotSpot;
        NearDataRev.Instance.on_ReceiveGroupMessage -= OnReceiveGroupMsg;
    }

    void InitShow()
    {
        if (mMainPanel == null)
        {
            // The parent LanMainPanel is looked up once and cached; if it is not found, Create and
            // the state change after a join are skipped.
            mMainPanel = NGUITools.FindInParents<selneRo.Project.UIScript.LanMainPanel>(transform);
        }
    }
    /// <summary>
    /// 获取房间列表
    /// </summary>
    /// <param name="name"></param>
    void OnUpdateHotSpotList(string name)
    {
        UpdateRoomList();
    }
    void OnStartGroupDone(string name)
    {

    }
    void OnJoinGroupDone(string name)
    {
        // The map mode is set before the parent switches to the room panel, so the room panel
        // starts with the mode already chosen.
        SetCombatMode(name);
        OnHideLoading();
        // The loading panel exists only if showLoading was called, which LanRoomItem does when a
        // join starts.
        if (mLoadingPanel != null)
        {
            mLoadingPanel.Hide();
        }
    }
    void OnHideLoading()
    {
        if (mMainPanel != null)
        {
            mMainPanel.ChangeState(selneRo.Project.UIScript.LanMainPanel.PanelType.Room);
        }
    }

    void OnDmUserList(string name)
    {

    }
    void OnJoinFail(string name)
    {

    }
    void OnQuitHotSpot(string name)
    {

    }
    void OnReceiveGroupMsg(string name)
    {

    }


    void OnClickCreate(GameObject go)
    {
        if (mMainPanel != null)
        {
            mMainPanel.ChangeState(selneRo.Project.UIScript.LanMainPanel.PanelType.Create);
        }
    }

    void OnClickFresh(GameObject go)
    {
        UpdateRoomList();
    }

    void OnClickReturn(GameObject go)
    {
        // Return leaves the LAN screens and goes back to combat mode selection.
        TSingleton<selneRo.Project.UIScript.GameStateManager>.GetInstance().ChangeState(selneRo.Project.Assets.Scripts.GameStates.GameState.CombatModeSelect);
    }

    void UpdateRoomList()
    {
        List<HotspotInfo> list; 
        // Reads the SDK's current hotspot list; the same path runs for scan updates and for the
        // Refresh button.
        list = ZapyaAndroid.Instance._spotList;
        // If the SDK list is null, mRoomList keeps its previous entries and those are shown again.
        if (list != null)
        {
            mRoomList.Clear();

            foreach (HotspotInfo info in list)
            {
                mRoomList.Add(info);
            }
        }
        ShowListInfo(mRoomList);
        if (mDynamicSV != null)
        {
            // The scroll position is reset after every rebind, so a refreshed list starts from the
            // top.
            mDynamicSV.ResetPosition();
        }


    }

    void ShowListInfo(List<HotspotInfo> list)
    {
        if (null == list)
        {
            Debug.LogError("The room list is null!");
            return;
        }
        if (mDynamicSV != null)
        {
            mDynamicSV.InitData(list, OnInitItem);
            mIsLateUpdate = true;
        }
    }



    void OnInitItem(DynamicScrollItem item, HotspotInfo info)
    {
        if (item != null && info != null)
        {
            // The row is renamed from its data index, for example index 7 becomes "0007".
            item.name = item.dataIndex.ToString("D4");
            selneRo.Project.UIScript.LanRoomItem cell = item.GetComponent<selneRo.Project.UIScript.LanRoomItem>();
            if (cell != null)
            {
                cell.UpdateItemInfo(info);
            }
        }
    }



    void SetCombatMode(string name)
    {
        // The loop does not break, so if several rooms match the name, the last match sets the
        // mode. For example, nMaxPlayers 4 gives Battle3V3_MT; counts other than 2, 4, 6 and 10
        // leave MapMode unchanged.
        for (int i = 0, max = mRoomList.Count; i < max; i++)
        {
            if (mRoomList[i].match(name))
            {
                int playCounts = mRoomList[i].nMaxPlayers;
                switch (playCounts)
                {
                    case 2:
                       
                        TSingleton<CombatDataRemoteManager>.GetInstance().MapMode = CombatMapMode.Battle5V5_TD;
                        break;
                    case 4:
                        TSingleton<CombatDataRemoteManager>.GetInstance().MapMode = CombatMapMode.Battle3V3_MT;
                        break;
                    case 6:
                        TSingleton<CombatDataRemoteManager>.GetInstance().MapMode = CombatMapMode.Battle5V5_MT;
                        break;
                    case 10:
                        TSingleton<CombatDataRemoteManager>.GetInstance().MapMode = CombatMapMode.Battle5V5_MGM;
                        break;
                    default:
                        break;
                }
            }
        }

    }

    /// <summary>
    /// Called by LanRoomItem with a wait time of 6 when a join starts; the loading panel is fetched
    /// once and reused, and OnJoinGroupDone hides it.
    /// </summary>
    public void showLoading(string info,float waitTime)
    {
        if (mLoadingPanel == null)
        {
            mLoadingPanel = PlayerUIManager.UIManager.Instance.GetPanel<selneRo.Project.UIScript.LoadingNoticePanel>(selneRo.Project.UIScript.UIDefine.LoadingNoticePanel, true);
        }
        if (mLoadingPanel != null)
        {
            mLoadingPanel.Show(info, 0.8f, waitTime);  
        }
    }
}
