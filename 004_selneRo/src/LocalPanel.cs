/*
 * Drives the local-network room lobby. Initialize starts a room scan and wires the create, return
 * and room buttons, and Show fixes the combat mode and registers callbacks on NearDataRev. Each
 * hotspot-list event rebuilds _roomList from ZapyaAndroid.Instance._spotList. Only if the names
 * changed does it lay them out two per row in RoomScrollView, cloning row "0" for extra rows and
 * deactivating surplus buttons. A room button click reads its label and asks to join. Create and
 * join share a five-second throttle, and _joinName blocks a second join until it is cleared. A
 * finished start or join hides this panel and opens LocalRoomPanel.
 */
using UnityEngine;
using System.Collections.Generic;
using cybeZo;
using selneRo.RemoteScript;
using selneRo.Others;
using selneRo.Project;
using selneRo.Project.Helper;
using selneRo.Project.Assets.Scripts.RemoteScript;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.UIScript;
using PlayerUIManager;
using selneRo.Project.Assets.Scripts.GameStates;

public class LocalPanel : NGUIBasePanel
{
    /// <summary>
    /// Time.time of the last accepted create or join click. OnCreateRoom and OnJoin both check it,
    /// so a create blocks a join for five seconds and vice versa.
    /// </summary>
    float m_lastCreateTime = 0.0f;

    public string AnimSearchName;
    public string MoveUpName1;
    public string MoveUpName2;

    public Animation[] RowAnimations;
    public string[] AddAnimationNames;
    public Animation SearchLabelAnimation;
    public GameObject[] RoomList;
    public GameObject CreateRoom;
    public GameObject ReturnBtn;

    public UIScrollView RoomScrollView;
    /// <summary>
    /// Hotspot names in button order: name i sits in row i/2, on the left button if i is even and
    /// the right if odd.
    /// </summary>
    List<string> _roomList;

    /// <summary>
    /// Reused by UpdateRoomList to hold the previous names while _roomList is refilled, so the two
    /// can be compared.
    /// </summary>
    List<string> tempList = new List<string>();

    /// <summary>
    /// Name of the room whose join request is pending; empty means none, and OnJoin sends a request
    /// only while it is empty. HideAllRoom, UpdateRoomList, OnJoinFailed and a matching OnConnected
    /// clear it.
    /// </summary>
    string _joinName = string.Empty;
    string hotInfo = string.Empty;

    #region 接口

    /// <summary>
    /// Starts the room scan as the panel initializes; only OnDestroy stops it. Every non-null
    /// RoomList entry gets OnJoin, the same click handler AddItem attaches to row buttons.
    /// </summary>
    protected override void Initialize()
    {
        ZapyaAndroid.Instance.Init();

        ZapyaAndroid.Instance.StartScanRoom();
        _roomList = new List<string>();
        if (UIHelper.CheckComponent(CreateRoom))
        {
            UIEventListener.Get(CreateRoom).onClick = OnCreateRoom;
        }
        if (UIHelper.CheckComponent(ReturnBtn))
        {
            UIEventListener.Get(ReturnBtn).onClick = OnReturn;
        }

        for (int i = 0; i < RoomList.Length; i++)
        {
            if (RoomList[i] != null)
            {
                UIEventListener.Get(RoomList[i]).onClick = OnJoin;
            }
        }
    }
    /// <summary>
    /// 初始化回调
    /// </summary>
    void _initListener()
    {
        // Assigns each NearDataRev delegate with =, replacing whatever handler was there, so these
        // events reach this panel alone while it is shown.
        NearDataRev.Instance.on_UpdateHotspotList = on_UpdateHotspotList;
        NearDataRev.Instance.on_startGroupDone = on_startGroupDone;
        NearDataRev.Instance.on_stopGroupDone = on_stopGroupDone;
        NearDataRev.Instance.on_joinGroupDone = on_joinGroupDone;
        NearDataRev.Instance.on_leaveGroupDone = on_leaveGroupDone;
        NearDataRev.Instance.on_DmUserList = on_DmUserList;
        NearDataRev.Instance.on_JoinFailed = on_JoinFailed;
        NearDataRev.Instance.on_userQuitHotspot = on_userQuitHotspot;
        NearDataRev.Instance.on_ReceiveGroupMessage = on_ReceiveGroupMessage;
    }
    void _removeListener()
    {
        // Nulls every delegate _initListener set, including any another panel assigned since. Hide
        // and OnDestroy both call this, and a second call just assigns null again.
        NearDataRev.Instance.on_UpdateHotspotList = null;
        NearDataRev.Instance.on_startGroupDone = null;
        NearDataRev.Instance.on_stopGroupDone = null;
        NearDataRev.Instance.on_joinGroupDone = null;
        NearDataRev.Instance.on_leaveGroupDone = null;
        NearDataRev.Instance.on_DmUserList = null;
        NearDataRev.Instance.on_JoinFailed = null;
        NearDataRev.Instance.on_userQuitHotspot = null;
        NearDataRev.Instance.on_ReceiveGroupMessage = null;
    }

    protected override void OnDestroy()
    {
        // Callbacks are removed first, then the scan started in Initialize is stopped.
        _removeListener();
        ZapyaAndroid.Instance.StopScanRoom();
        base.OnDestroy();
    }

    public override void Show()
    {
        // Entering the lobby sets the combat setup to one-vs-one over LAN before the callbacks are
        // registered.
        TSingleton<selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager>.GetInstance().MapMode = selneRo.Project.Assets.Scripts.DataManager.Combat.CombatMapMode.OneVsOne;
        TSingleton<selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager>.GetInstance().PlayerNumberMode = selneRo.Project.Assets.Scripts.DataManager.Combat.CombatPlayerNumberMode.An_LAN;
        _initListener();
        base.Show();

    }
    private void Update()
    {
        // Once the panel's own animation has finished, the search label animation is restarted on
        // any frame it is idle, so it loops while the panel is shown.
        if (IsShow && !this.animation.isPlaying)
        {
            if (!SearchLabelAnimation.isPlaying)
            {
                SearchLabelAnimation.Play();
            }
        }

    }
    private void OnCreateRoom(GameObject go)
    {
        // With m_lastCreateTime at 10.0, a click at Time.time 14.9 is dropped (15.0 > 14.9) and
        // one at 15.0 is accepted. The initial 0 drops clicks in the first five seconds of play.
        if ((m_lastCreateTime + 5.0f) > Time.time)
        {
            Debug.Log("chongfu " + Time.time);
            return;
        }
        m_lastCreateTime = Time.time;

        ZapyaAndroid.Instance.CreateRoom(2, false);
    }

    private void OnReturn(GameObject go)
    {
        ZapyaAndroid.Instance.RemoveRoom();
        TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.GS_BattleMenu);
    }

    /// <summary>
    /// Deactivates every button in every row of RoomScrollView; the rows themselves stay active. It
    /// also forgets the names, so the next UpdateRoomList sees a change whenever any room exists
    /// and redraws.
    /// </summary>
    void HideAllRoom()
    {

        Debug.Log("the RoomScrollView child count is:\t" + RoomScrollView.transform.childCount);
        for (int i = 0; i < RoomScrollView.transform.childCount; i++)
        {
            Transform go = RoomScrollView.transform.GetChild(i);

            for (int j = 0, jmax = go.childCount; j < jmax; j++)
            {
                GameObject item_btn = go.GetChild(j).gameObject;
                item_btn.SetActive(false);
            }
        }
        _roomList.Clear();
        _joinName = string.Empty;
    }

    /// <summary>
    /// Counts roomCount down across all children of all rows in child order and deactivates every
    /// child after the first roomCount. With roomCount 3, row 0 keeps both children and row 1 keeps
    /// its first and hides its second. This relies on row and child order matching the order
    /// AddItem fills slots.
    /// </summary>
    void _HideOtherRoom(int roomCount)
    {
        for (int i = 0; i < RoomScrollView.transform.childCount; i++)
        {
            Transform go = RoomScrollView.transform.GetChild(i);

            for (int j = 0, jmax = go.childCount; j < jmax; j++)
            {
                roomCount--;

                if (roomCount < 0)
                {
                    GameObject item_btn = go.GetChild(j).gameObject;
                    item_btn.SetActive(false);
                }
            }
        }
    }

    public override bool Hide()
    {
        // Clearing the buttons and _roomList here means a reopened panel rebuilds its list on the
        // next hotspot update.
        HideAllRoom();
        _removeListener();
        hotInfo = string.Empty;
        return base.Hide();
    }

    void OnSearch(GameObject go)
    {
    }

    void JoinRoom(string name)
    {
        ZapyaAndroid.Instance.JoinRoom(name);
    }

    #endregion
    /// <summary>
    /// Order-sensitive: the same names in a different order count as a change and trigger a redraw.
    /// </summary>
    bool testEqualList(List<string> l1, List<string> l2)
    {
        if (l1.Count != l2.Count)
        {
            return false;
        }

        for (int i = 0; i < l1.Count; i++)
        {
            if (l1[i].CompareTo(l2[i]) != 0)
            {
                return false;
            }
        }
        return true;
    }
    private void UpdateRoomList()
    {

        // Keeps the previous names in tempList, then refills _roomList from the scanner's spot
        // list.
        tempList.Clear();
        tempList.AddRange(_roomList);

        _roomList.Clear();
        List<HotspotInfo> info = ZapyaAndroid.Instance._spotList;
        for (int i = 0; i < info.Count; i++)
        {
            HotspotInfo ss = info[i];

            _roomList.Add(ss.getHotName());
        }

        // Only a changed list redraws. AddItem reveals or relabels each slot, then _HideOtherRoom
        // hides slots past info.Count, which equals _roomList.Count since the list was just built
        // from info.
        if (!testEqualList(tempList, _roomList))
        {
            for (int i = 0; i < _roomList.Count; i++)
            {
                AddItem(_roomList[i], i);

            }


            // With no rooms left, MoveUpName1 is played with the flag false, the reverse of the
            // true play AddItem makes when the first slot appears.
            if (_roomList.Count <= 0)
            {
                UIAnimationHelper.Instance.PlayAnimation(this.animation, MoveUpName1, false, 1f);
            }
            _HideOtherRoom(info.Count);
        }
        // Runs on every update, even when nothing changed, so any pending join is forgotten and
        // OnJoin can send a new request.
        _joinName = string.Empty;
    }
    private void AddItem(string name, int index)
    {
        Debug.Log("AddItem:name=" + name + ";index=" + index);
        // Maps index to row index/2 and side index%2, so index 3 goes to row 1, right button. Row
        // 0 is the row already in the scroll view. Rows 1 and up are found by name or cloned from
        // row 0 and named after their row number.
        int row = index / 2;
        if (row > 0)
        {
            GameObject preGo = RoomScrollView.transform.FindChild("0").gameObject;
            GameObject curGo = null;
            if (RoomScrollView.transform.FindChild(row.ToString()))
            {
                curGo = RoomScrollView.transform.FindChild(row.ToString()).gameObject;

            }
            else
            {
                // A clone takes row 0's layout. Its localPosition is reset here and recomputed by
                // the loop below.
                curGo = Object.Instantiate(preGo) as GameObject;
                curGo.transform.parent = RoomScrollView.transform;
                curGo.transform.localPosition = Vector3.zero;
                curGo.transform.localScale = Vector3.one;
                curGo.name = row.ToString();

            }

            GameObject buttonGo = null;
            // Unlike row 0, a later row's left button gets its handler and add animation every
            // time, even if already visible, and then all rows are repositioned.
            if (index % 2 == 0)
            {
                curGo.SetActive(true);
                buttonGo = curGo.transform.FindChild("leftButton").gameObject;
                Debug.Log("newGo name ==" + curGo.name + "button object name ==" + buttonGo.name + "button object  active ==" + buttonGo.activeInHierarchy);
                buttonGo.SetActive(true);
                UIEventListener.Get(buttonGo).onClick = OnJoin;
                curGo.animation.PlayQueued("AddAnimation1");

                buttonGo.transform.FindChild("1").GetComponent<UILabel>().text = name;

                //重新计算位置
                for (int i = RoomScrollView.transform.childCount - 1; i >= 0; i--)
                {
                    string keyIndex = i.ToString();
                    GameObject curGo1 = RoomScrollView.transform.FindChild(keyIndex.ToString()).gameObject;
                    Vector3 pos = Vector3.zero;
                    UISprite ss = preGo.GetComponent<UISprite>();
                    pos.y = i * ss.height * 1.05f;
                    curGo1.transform.localPosition = -pos;
                }
            }
            else
            {
                // The right button uses the row found or created for the preceding even index,
                // since UpdateRoomList always adds index 2k before 2k+1.
                string keyIndex = (row).ToString();
                preGo = RoomScrollView.transform.FindChild(keyIndex).gameObject;
                if (preGo)
                {
                    buttonGo = preGo.transform.FindChild("rightButton").gameObject;
                    // Handler and animation are set only when the button becomes visible; a button
                    // already shown just gets its label replaced.
                    if (!buttonGo.activeSelf)
                    {
                        buttonGo.SetActive(true);
                        UIEventListener.Get(buttonGo).onClick = OnJoin;
                        preGo.animation.PlayQueued("AddAnimation2");
                    }

                    buttonGo.transform.FindChild("1").GetComponent<UILabel>().text = name;
                }
            }
        }
        else
        {
            GameObject curGo = RoomScrollView.transform.FindChild("0").gameObject;
            GameObject buttonGo = null;
            if (index % 2 == 0)
            {
                int t = 0;
                curGo.name = t.ToString();
                buttonGo = curGo.transform.FindChild("leftButton").gameObject;
                if (!buttonGo.activeSelf)
                {
                    buttonGo.SetActive(true);
                    UIEventListener.Get(buttonGo).onClick = OnJoin;
                    curGo.animation.PlayQueued("AddAnimation1");
                    // Revealing the first slot plays the panel's MoveUpName1 animation with the
                    // flag true; UpdateRoomList plays it with false once the list empties.
                    UIAnimationHelper.Instance.PlayAnimation(this.animation, MoveUpName1, true, 1f);
                }
                buttonGo.transform.FindChild("1").GetComponent<UILabel>().text = name;
            }
            else
            {
                buttonGo = curGo.transform.FindChild("rightButton").gameObject;
                if (!buttonGo.activeSelf)
                {
                    buttonGo.SetActive(true);
                    UIEventListener.Get(buttonGo).onClick = OnJoin;
                    curGo.animation.PlayQueued("AddAnimation2");
                }
                buttonGo.transform.FindChild("1").GetComponent<UILabel>().text = name;
            }
        }
    }

    void OnJoin(GameObject go)
    {
        // Shares the five-second throttle with OnCreateRoom. The room name comes from the clicked
        // button's child "1" label, which AddItem sets. A request is sent only when no join is
        // pending.
        if ((m_lastCreateTime + 5.0f) > Time.time)
        {
            Debug.Log("OnJoin: chongfu " + Time.time);
            return;
        }
        m_lastCreateTime = Time.time;

        Transform buttonTran = go.transform;
        if (buttonTran != null)
        {
            string roome_name = buttonTran.Find("1").GetComponent<UILabel>().text;
            if (_joinName == string.Empty)
            {
                _joinName = roome_name;
                Debug.Log("Request Join " + roome_name);
                JoinRoom(_joinName);
            }
        }
    }

    void OnJoinFailed(string name)
    {
        Debug.Log("OnJoinFailed\t" + name);
        // Clearing _joinName lets OnJoin send again. The loading panel is fetched only to hide it.
        _joinName = string.Empty;
        PlayerUIManager
            .UIManager.Instance.GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"],true).Hide();
    }

    void LostRoom(string name)
    {
        Debug.Log("Lost room" + name);
        char[] names = name.ToCharArray();
        // Notifies NearFieldManager of the disconnect and clears all room buttons before checking
        // whether the lost room was the one being joined.
        TSingleton<selneRo.Project.Assets.Scripts.RemoteScript.NearFieldManager>.GetInstance().on_PeerDisconnect(name);
        HideAllRoom();
        if (name.Contains(_joinName))
        {
            Debug.Log("LoadingPanel Hide");
            PlayerUIManager
                .UIManager.Instance.GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"],true).Hide();
        }
        else
        {
            Debug.Log("lost room not eq join");
        }
    }


    void OnConnected(string name)
    {
        Debug.Log("On Connected" + name);
        // Clears the pending join only when the connection is to the requested room. It then opens
        // LocalRoomPanel, hides this panel (which also unregisters the callbacks) and hides the
        // loading panel.
        if (name == _joinName)
        {
            _joinName = string.Empty;
        }
        
        PlayerUIManager
            .UIManager.Instance.GetPanel<LocalRoomPanel>(UIPrefabManager.UIDefine["LocalRoomPrefab"], true).Show();
        Hide();
        PlayerUIManager
            .UIManager.Instance.GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"], true).Hide();
    }

    void OnDisConnected(string name)
    {
        PlayerUIManager
            .UIManager.Instance.GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"], true).Hide();
        // A disconnect reported under the player's own charName shows no message. Any other name
        // shows a message box and resets the proxy char id to 0.
        if (name != TSingleton<UserData>.GetInstance().charName)
        {
            PlayerUIManager
                .UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(321), MessageTipType.Default);
            TSingleton<NearFieldServer>.GetInstance().SetProxyCharId(0);
        }
    }

    #region callback

    /// <summary>
    /// Every hotspot-list event re-reads the whole spot list; the name argument is not used.
    /// </summary>
    void on_UpdateHotspotList(string name)
    {
        UpdateRoomList();
    }

    void on_startGroupDone(string name)
    {

        // Hides first, which unregisters these callbacks, then shows LocalRoomPanel;
        // on_joinGroupDone does the same.
        Hide();
        PlayerUIManager
            .UIManager.Instance.GetPanel<LocalRoomPanel>(UIPrefabManager.UIDefine["LocalRoomPrefab"], true).Show();
    }

    void on_stopGroupDone(string name)
    {
     
    }

    void on_joinGroupDone(string name)
    {
        Hide();
        PlayerUIManager
           .UIManager.Instance.GetPanel<LocalRoomPanel>(UIPrefabManager.UIDefine["LocalRoomPrefab"], true).Show();
    }

    void on_leaveGroupDone(string name)
    {
    }

    void on_DmUserList(string name)
    {
    }
    void on_JoinFailed(string name)
    {

    }

    void on_userQuitHotspot(string name)
    {
    }
    void on_ReceiveGroupMessage(string name)
    {
    }
    protected override void Awake()
    {
        // When an XDataLocalPanel component is present, its values and enabled state overwrite
        // this panel's fields before base.Awake runs.
        XDataLocalPanel xData = GetComponent<XDataLocalPanel>();
        if (xData != null)
        {
            this.enabled = xData.enabled;
            this.AnimSearchName = xData.AnimSearchName;
            this.MoveUpName1 = xData.MoveUpName1;
            this.MoveUpName2 = xData.MoveUpName2;
            this.RowAnimations = xData.RowAnimations;
            this.AddAnimationNames = xData.AddAnimationNames;
            this.SearchLabelAnimation = xData.SearchLabelAnimation;
            this.RoomList = xData.RoomList;
            this.CreateRoom = xData.CreateRoom;
            this.ReturnBtn = xData.ReturnBtn;
            this.RoomScrollView = xData.RoomScrollView;        
        }
        base.Awake();
    }
    #endregion
}
