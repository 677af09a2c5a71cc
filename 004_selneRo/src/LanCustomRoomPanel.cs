/*
 * Shows a LAN room's seats, keeps them in step with ZapyaAndroid's member list, and lets players
 * change seats, toggle ready or, as host, start the match. Show subscribes to NearDataRev events,
 * reads the team size stored by the create page and sizes the seat arrays. DelayInit then
 * activates the matching layout, and SetPlayItems binds its seat widgets before the buttons and
 * members are drawn. Network events and the ready toggle redraw every seat through UpdateUI. Seat
 * ids sent to ZapyaAndroid and kept in emptySeatList are 1-based, while array indexes and
 * playSeatIndex are 0-based.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using selneRo.Others;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.GameLogic.UILogic;
using selneRo.Project.UIScript;
using ProtoTable;

public class LanCustomRoomPanel : NGUIBasePanel
{

    /// <summary>
    /// 1-based ids of seats with no member, rebuilt by UpdateNearInfo and adjusted by seat clicks
    /// and moves.
    /// </summary>
    private List<int> emptySeatList = new List<int>();
    public CombatPlayerNumberMode curRoomMode = CombatPlayerNumberMode.FIVE;//自定义房间默认的状态

    /// <summary>
    /// Seat widgets indexed 0-based by seat; Show reallocates them with two entries per team-size
    /// step, and SetPlayItems fills them.
    /// </summary>
    public LocalPlayerItem_UI[] PlayItems;
    
    bool mInitFinished = false;
    /// <summary>
    /// 0-based seat of the local player, taken from UpdateNearInfo and moved at once on an
    /// empty-seat request.
    /// </summary>
    private int playSeatIndex = 0;
    private Summoner mySuInfo;//本地玩家的信息
    public GameObject StartBtn;
    public GameObject ReadyBtn;
    public GameObject ReturnBtn;
    public UILabel roomName;   // 房间名字 

    private GameObject objMode_1v1;// 模式
    private GameObject objMode_2v2;
    private GameObject objMode_3v3;
    private GameObject objMode_5v5;

    private int _curNearIconId;
    private int _curNearServerId;

    /// <summary>
    /// Seat parent objects whose clicks go to playSeatGoClick, at the same indexes as PlayItems.
    /// </summary>
    private GameObject[] playSeatGo;//玩家座位菜单
    private bool isHost = false;

    /// <summary>
    /// Pending swap that maps a 1-based seat id to the occupant's Mac; it holds at most two entries
    /// before it is sent and cleared.
    /// </summary>
    private Dictionary<int, string> switchSeatInfo = new Dictionary<int, string>();
    private LoadingNoticePanel mLoadingPanel;

    /// <summary>
    /// Set by the stop or leave callbacks, so the loading notice's fallback does not switch pages a
    /// second time.
    /// </summary>
    private bool callbackReturned = false;

    /// <summary>
    /// Time.time of the last accepted start press, used for a 5 second repeat guard.
    /// </summary>
    float  m_lastCreateTime = 0f;
    UILabel lbReadyOrStart;
    UILabel lbStateDesc;
    public LanCustomRoomPanel()
    {

    }
    protected override void Initialize()
    {
        base.Initialize();
        if (UIHelper.CheckComponent(ReturnBtn))
        {
            UIEventListener.Get(ReturnBtn).onClick = OnReturn;
        }
        _InitComponent();
    }

    void _InitComponent()
    {
        Transform trans = transform;
        // Fixed child path of the ready button's label, which OnReady rewrites for non-hosts.
        lbReadyOrStart = trans.Find("Animation/ReadyButton/ReadyButton/Label").GetComponent<UILabel>();
       
        if (roomName)
        {
            // Name written by the create page before it switched here.
            roomName.text = LanRooomInfo.LanRoomName;
        }

        if (!mInitFinished)
            base.StartCoroutine("DelayInit");

    }

    void InitButton()
    {
        
        // Clears any half-recorded swap whenever the buttons are rebuilt.
        switchSeatInfo.Clear();

        // The start and ready buttons are exclusive by role; both route to OnReady, which checks
        // the host flag again.
        isHost = ZapyaAndroid.Instance.bHost;
        if (UIHelper.CheckComponent(StartBtn) && UIHelper.CheckComponent(ReadyBtn))
        {
            StartBtn.SetActive(isHost);
            ReadyBtn.SetActive(!isHost);

            if (isHost)
            {
                UIEventListener.Get(StartBtn).onClick = OnReady;
            }
            else
            {
                UIEventListener.Get(ReadyBtn).onClick = OnReady;
            }
        }
    }

    IEnumerator DelayInit()
    {

        // Only the layout matching the current team size stays active.
        if (objMode_1v1)
        {
            objMode_1v1.SetActive(curRoomMode == CombatPlayerNumberMode.ONE);
        }
        if (objMode_2v2)
        {
            objMode_2v2.SetActive(curRoomMode == CombatPlayerNumberMode.TWO);
        }
        if (objMode_3v3)
        {
            objMode_3v3.SetActive(curRoomMode == CombatPlayerNumberMode.THREE);
        }
        if (objMode_5v5)
        {
            objMode_5v5.SetActive(curRoomMode == CombatPlayerNumberMode.FIVE);
        }

        // Binding waits until the end of the frame in which the layouts were switched.
        yield return new WaitForEndOfFrame();

        switch (curRoomMode)
        {
            case CombatPlayerNumberMode.ONE:
                SetPlayItems(objMode_1v1);
                break;
            case CombatPlayerNumberMode.TWO:
                SetPlayItems(objMode_2v2);
                break;
            case CombatPlayerNumberMode.THREE:
                SetPlayItems(objMode_3v3);
                break;
            case CombatPlayerNumberMode.FIVE:
                SetPlayItems(objMode_5v5);
                break;
        }
    }

    void SetPlayItems(GameObject objMode)
    {
        if (objMode == null) return;
        LanCombatNumber getdataLanCombatNumber = objMode.GetComponent<LanCombatNumber>();
        if(getdataLanCombatNumber !=null){
            // The layout's item count must not exceed this.PlayItems, which Show sized from the
            // same mode; index i is kept, so seat i of the layout is seat i here.
            for (int i = 0; i < getdataLanCombatNumber.PlayItems.Length; i++)
            {
                if (getdataLanCombatNumber.PlayItems[i] != null)
                {
                    this.PlayItems[i] = getdataLanCombatNumber.PlayItems[i].gameObject.GetComponent<LocalPlayerItem_UI>();
                    
                    if (this.PlayItems[i] == null)
                    {
                        this.PlayItems[i] = getdataLanCombatNumber.PlayItems[i].gameObject.AddComponent<LocalPlayerItem_UI>();
                    }


                    // The seat object is the item's parent, and its name carries the index that
                    // playSeatGoClick parses.
                    Transform playSeat = getdataLanCombatNumber.PlayItems[i].transform.parent;
                    if (playSeat != null)
                    {
                        playSeatGo[i] = playSeat.gameObject;
                    }

                    if (null != playSeatGo[i])
                    {
                        UIEventListener.Get(playSeatGo[i]).onClick = playSeatGoClick;
                    }

                }

                  
            }
        }

        // Buttons and the member display are refreshed only after the seat arrays are filled.
        InitButton();

        UpdateUI();
    }

    void playSeatGoClick(GameObject go)
    {
        // With no empty seat recorded, a click does nothing, so swaps between two occupied seats
        // also need at least one free seat.
        if (null == emptySeatList || emptySeatList.Count <= 0)
            return;
        // The seat name's second underscore-separated part is its 0-based index; for example, a
        // trailing _3 gives index 3 and seat id 4.
        string[] temp = go.name.Split('_');
        int itemIndex;
        bool isEmptySeat = false;
        if (!int.TryParse(temp[1], out itemIndex))
            return;
        if (itemIndex == playSeatIndex) // 选择自己座位返回
        {
            return;
        }

        // Clicking an empty seat removes its id from the list up front.
        for (int j = 0; j < emptySeatList.Count; j++)//是空座位
        {
            if (itemIndex + 1 == emptySeatList[j])
            {
                isEmptySeat = true;
                emptySeatList.Remove(itemIndex + 1);
                break;
            }
        }

        // Overrides the host flag, so the swap handling below runs for every player, not only the
        // host.
        isHost = true;// 用户交换座位信息校验

        if (isHost && null != switchSeatInfo)
        {
            // The local player's name is sent as the requester of each move.
            Summoner host = ZapyaAndroid.Instance.getMySummoner();
            if (switchSeatInfo.Count == 0 && !isEmptySeat && null != PlayItems[itemIndex])//保存交换信息
            {
                SaveSwitchSeatInfo(PlayItems[itemIndex], itemIndex + 1);
            }
            // The Count check is an alternative to the save above, so a first click on an
            // occupied seat only records it and sends nothing.
            else if (switchSeatInfo.Count == 1 && null != PlayItems[itemIndex])
            {
                // On the second click with one occupied seat recorded, an empty target moves that
                // player into it (kind 1), and an occupied one swaps both (kind 2).
                if (isEmptySeat)//交换空位置
                {
                    SendSwitchSeatInfo(switchSeatInfo, 1, host.Name, (itemIndex + 1));
                    
                }
                else // 两位置交互
                {
                    SaveSwitchSeatInfo(PlayItems[itemIndex], itemIndex + 1);
                    SendSwitchSeatInfo(switchSeatInfo, 2, host.Name, (itemIndex + 1));
                }
            }
        }

        if (null != PlayItems[itemIndex] && null != switchSeatInfo)
        {
            if (isEmptySeat && switchSeatInfo.Count == 0)
            {
                ZapyaAndroid.Instance.ReqestPostion(itemIndex + 1);
                // Example: moving from index 1 to empty index 4 requests seat 5 and returns seat 2
                // to emptySeatList.
                emptySeatList.Add(playSeatIndex + 1);
                playSeatIndex = itemIndex;//赋值
            }
        }
    }

    /// <summary>
    /// Records occupied seats only and keeps the first Mac stored for a seat id.
    /// </summary>
    void SaveSwitchSeatInfo(LocalPlayerItem_UI playerItem, int seatId)// 保存交换的用户信息
    {
        Summoner summone = playerItem.currentPlayer;
        if (null != summone)
        {
            if (!switchSeatInfo.ContainsKey(seatId))
            {
                switchSeatInfo.Add(seatId, summone.Mac);
            }
        }
    }

    void SendSwitchSeatInfo(Dictionary<int, string> seatInfo ,int num, string hostName, int tempPos)
    {
        // seatList[0] and seatList[1] are the keys in the order the dictionary yields them.
        List<int> seatList = new List<int>();
        seatList.Clear();
        foreach (KeyValuePair<int, string> kvp in seatInfo)
        {
            seatList.Add(kvp.Key);
        }
        if (num == 1)
        {
            // Here the recorded seat is passed as its key, as in the num 2 branch.
            ZapyaAndroid.Instance.AdjustPostion(hostName, seatInfo[seatList[0]].ToString(), seatList[0], string.Empty, tempPos);
            // After a kind 1 move the target seat is taken, and the moved player's old seat
            // becomes empty.
            emptySeatList.Remove(tempPos);
            emptySeatList.Add(seatList[0]);
        }
        else if(num == 2)
        {
            // Kind 2 sends both Macs with their seat ids for an exchange.
            ZapyaAndroid.Instance.AdjustPostion(hostName, seatInfo[seatList[0]].ToString(), seatList[0], seatInfo[seatList[1]].ToString(), seatList[1]);
        }
        // Cleared in every case, so the next click starts a new swap.
        switchSeatInfo.Clear();
        seatList.Clear();
    }
    protected override void OnDestroy()
    {
        _removeListener();
        base.OnDestroy();
    }

    void _initListener()
    {
        // Subscribed in Show; Hide and OnDestroy both remove them, and removing a handler that is
        // not attached has no effect.
        NearDataRev.Instance.on_startGroupDone += OnStartGroupDone;
        NearDataRev.Instance.on_stopGroupDone += on_stopGroupDone;
        NearDataRev.Instance.on_JoinFailed += OnJoinFail;
        NearDataRev.Instance.on_leaveGroupDone += on_leaveGroupDone;
        NearDataRev.Instance.on_DmUserList += on_DmUserList;
        NearDataRev.Instance.on_userQuitHotspot += on_userQuitHotspot;
        NearDataRev.Instance.on_ReceiveGroupMessage += on_ReceiveGroupMessage;
    }

    void _removeListener()
    {
        NearDataRev.Instance.on_startGroupDone -= OnStartGroupDone;
        NearDataRev.Instance.on_stopGroupDone -= on_stopGroupDone;
        NearDataRev.Instance.on_JoinFailed -= OnJoinFail;
        NearDataRev.Instance.on_leaveGroupDone -= on_leaveGroupDone;
        NearDataRev.Instance.on_DmUserList -= on_DmUserList;
        NearDataRev.Instance.on_userQuitHotspot -= on_userQuitHotspot;
        NearDataRev.Instance.on_ReceiveGroupMessage -= on_ReceiveGroupMessage;
    }

    public override void Show()
    {
        base.Show();
        _initListener();
        // Team size written by the create page; it sets how many seats are allocated below.
        curRoomMode = TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode;

        callbackReturned = false;
        if (curRoomMode > CombatPlayerNumberMode.NONE)
        {
            // Two seats per team-size step, so a mode value of 5 gives 10 items.
            PlayItems = new LocalPlayerItem_UI[(int)curRoomMode * 2];
        }
        else
        {
            PlayItems = new LocalPlayerItem_UI[10];
        }
        playSeatGo = new GameObject[(int)curRoomMode * 2];

        if (mLoadingPanel == null)
        {
            mLoadingPanel = PlayerUIManager.UIManager.Instance.GetPanel<LoadingNoticePanel>(UIDefine.LoadingNoticePanel, true);
            if (null != mLoadingPanel)
            {
                mLoadingPanel.gameObject.SetActive(false);
            }
        }

        // Rebinds the layout for the mode just read.
        StartCoroutine("DelayInit");
    }

    public override bool Hide()
    {
        Debug.Log("LanCustomRoomPanel::hide");
        _removeListener();
        // Resets every seat widget; the arrays are rebuilt on the next Show.
        ResetState();
        return base.Hide();
    }

    void UpdateUI()
    {
        UpdateNearInfo(ZapyaAndroid.Instance.getMembers());
    }

    void UpdateNearInfo(List<Summoner> nears)
    {
        int UUID = TSingleton<UserData>.GetInstance().accountId;
        Debug.Log("UpdateNearInfo: uuId=" + UUID);

        Summoner mySummoner = ZapyaAndroid.Instance.getMySummoner();//获取本地玩家的信息
        bool isHost = ZapyaAndroid.Instance.bHost;
        if (null != nears)
        {
            Debug.Log("NearChar Count" + nears.Count + " emptySeatList = " + emptySeatList);
            emptySeatList.Clear();
            Debug.Log("UpdateNearInfo PlayItems" + PlayItems);
 
            // Every bound seat is first hidden and marked empty, and members then re-show the
            // seats they hold.
            for (int i = 0; i < PlayItems.Length; i++)
            {
                Debug.Log("UpdateNearInfo PlayItems[i]" + PlayItems[i] + "lenght = " + PlayItems.Length + " i = " + i);
                if (null != PlayItems[i])
                {
                    PlayItems[i].gameObject.SetActive(false);
                    emptySeatList.Add(i + 1);
                }
            }

            // At most PlayItems.Length members are placed.
            for (int i = 0; i < nears.Count && i < PlayItems.Length; i++)
            {
                Summoner sum = nears[i];
                Debug.Log(sum.Name + ": byPos=" + sum.byPos);
                // byPos is 1-based, and 0 or below falls to index 0; for example, byPos 3 gives
                // index 2 and removes seat id 3 from the empty list.
                int pos = sum.byPos - 1 >= 0 ? sum.byPos - 1 : 0;

                // Matching the local player's Id updates playSeatIndex, which seat clicks compare
                // against.
                if (mySummoner.Id == sum.Id)
                {
                    mySuInfo = sum;
                    playSeatIndex = pos;//本地玩家所占的座位
                }

                if (null != PlayItems[pos])
                {
                    PlayItems[pos].gameObject.SetActive(true);
                    emptySeatList.Remove(pos + 1);
                    PlayItems[pos].UpdateShow(sum);
                    
                }
            }
        }
    }

    void OnUpdateHotSpotList(string name)
    {
        
    }

    void OnStartGroupDone(string name)
    {
        InitButton();
    }

    void OnJoinFail(string name)
    {
        
    }

    void on_stopGroupDone(string name)
    {
        // The stop and leave handlers both mark the callback as arrived before returning to the
        // room list and closing the notice.
        callbackReturned = true;
        NGUITools.FindInParents<LanMainPanel>(transform).ChangeState(LanMainPanel.PanelType.ListPanel);

        if (null != mLoadingPanel)
        {
            mLoadingPanel.Hide();
        }
    }

    void on_joinGroupDone(string name)
    {       
        InitButton();
        UpdateUI();
    }
    void on_leaveGroupDone(string name)
    {
        callbackReturned = true;
        NGUITools.FindInParents<LanMainPanel>(transform).ChangeState(LanMainPanel.PanelType.ListPanel);

        if (null != mLoadingPanel)
        {
            mLoadingPanel.Hide();
        }


    }
    void on_DmUserList(string name)
    {
        // Member list, quit and group message events all redraw the seats from ZapyaAndroid's
        // current members.
        UpdateUI();
    }

    void on_userQuitHotspot(string mac)
    {
        UpdateUI();
    }

    void on_ReceiveGroupMessage(string name)
    {
        UpdateUI();
    }

    /// <summary>
    /// Fallback after leaving: if no stop or leave callback came before the notice closed, the
    /// screen still returns to the LAN room list. The room is a page of the LAN menu (LanMainPanel), within
    /// its game state, so the way back is the menu's page change, as the create page's return does.
    /// </summary>
    void OnHideLoading()
    {
        if (!callbackReturned)
        {
            NGUITools.FindInParents<LanMainPanel>(transform).ChangeState(LanMainPanel.PanelType.ListPanel);
        }
    }

    void ResetState()
    {
        for (int i = 0; i < PlayItems.Length; i++)
        {
            PlayItems[i].ResetPlayerItemInfo();
        }
    }

    void OnReturn(GameObject go)
    {
        if (null != mLoadingPanel)
        {
            if (ZapyaAndroid.Instance.bHost)
            {
                // The notice text differs for host and client, and both pass OnHideLoading as the
                // notice's callback.
                mLoadingPanel.Show(string.Format(UIHelper.getString(3257), UIHelper.getString(3262)), 0.8f, 3.0f, OnHideLoading);
            }
            else
            {
                mLoadingPanel.Show(string.Format(UIHelper.getString(3257), UIHelper.getString(3263)), 0.8f, 3.0f, OnHideLoading);
            }
        }

        // Shutdown follows the notice, and the seat widgets are hidden at once without waiting for
        // any event.
        ZapyaAndroid.Instance.Shutdown();
        for (int i = 0; i < PlayItems.Length; i++)
        {
            PlayItems[i].gameObject.SetActive(false);
        }
    }

    void OnReady(GameObject go)
    {
        if (ZapyaAndroid.Instance.bHost)//开始按钮
        {

            // Starting requires checkAllSumOk to pass.
            bool isall = ZapyaAndroid.Instance.checkAllSumOk(true);
            if ( isall)
            {
                // Presses within 5 seconds of the last accepted one are dropped; for example, with
                // the last press at 10 and a new press at 13, 15 > 13, so it returns. The field
                // starts at 0, so presses while Time.time is under 5 are dropped too.
                if (m_lastCreateTime + 5 > Time.time)
                {
                    Debug.Log("chongfu " + Time.time);
                  
                    return;
                }

                m_lastCreateTime = Time.time;

                // A return of 0 schedules payBegin2 after 0.5 seconds; the loading notice is shown
                // whatever the return.
                int ret = ZapyaAndroid.Instance.startPay(false);
                if (ret == 0)
                {
                    StartCoroutine("payBegin2"); 
                }

                if (null != mLoadingPanel)
                {
                    mLoadingPanel.Show(string.Format(UIHelper.getString(3257), UIHelper.getString(144)), 0.8f, 1.5f);
                }
            }
        }
        else
        {
            Summoner mySummoner = ZapyaAndroid.Instance.getMySummoner();//获取本地玩家的信息
            // Non-hosts toggle their own ready flag, send it and set the label to string 324 when
            // now ready and to 145 when not.
            bool IsReady = !mySummoner.IsReady;
            mySummoner.IsReady = IsReady;
            ZapyaAndroid.Instance.SendIsReadyMsg(IsReady);
            lbReadyOrStart.text = (!IsReady)?UIHelper.getString(145) : UIHelper.getString(324);
            UpdateUI();
        }
    }

    IEnumerator  payBegin2()
    {
        yield return new WaitForSeconds(0.5f);
        ZapyaAndroid.Instance.payBegin2();
    }

    protected override void Awake()
    {
        // Widget and layout references come from the sibling XDataLanCustomRoomPanel before the
        // base Awake runs.
        XDataLanCustomRoomPanel getdataLanCustomRoomPanel =this.GetComponent<XDataLanCustomRoomPanel>();
        if(getdataLanCustomRoomPanel !=null)
        {
            this.enabled = getdataLanCustomRoomPanel.enabled;
            this.roomName = getdataLanCustomRoomPanel.lbRoomName;
            objMode_1v1 = getdataLanCustomRoomPanel.objMode_1v1;
            objMode_2v2 = getdataLanCustomRoomPanel.objMode_2v2;
            objMode_3v3 = getdataLanCustomRoomPanel.objMode_3v3;
            objMode_5v5 = getdataLanCustomRoomPanel.objMode_5v5;
            ReadyBtn = getdataLanCustomRoomPanel.objReadyBtn;
            ReturnBtn = getdataLanCustomRoomPanel.objCloseBtn;
            StartBtn = getdataLanCustomRoomPanel.objStartGameBtn;

        }
       
        base.Awake();
    }
}
