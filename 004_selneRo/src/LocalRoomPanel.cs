/*
 * Runs the nearby-device room screen: Show registers callbacks on the NearDataRev singleton and
 * fills the player slots from ZapyaAndroid's member list, and those callbacks refresh the slots
 * again as members join, quit or send messages. The ready button works differently for host and
 * guest: the host starts only when every slot is filled and ready, while a guest toggles its own
 * ready flag and sends it to the others. The return button removes or leaves the room and shows a
 * loading notice, and the stop/leave callbacks then switch the game state and hide the panel. Hide
 * resets slots and labels, and OnDestroy clears the callbacks.
 */
using UnityEngine;

public class LocalRoomPanel : NGUIBasePanel
{
    public LocalPlayerItem_UI[] PlayItems;
    /// <summary>
    /// Time.time of the last accepted host start, used by OnReady to drop repeat presses within 5
    /// seconds.
    /// </summary>
    float m_lastCreateTime = 0.0f;
    public GameObject ReadyBtn;
    public GameObject ReturnBtn;

    /// <summary>
    /// Fetched once in Show and kept hidden until showLoading displays it.
    /// </summary>
    selneRo.Project.UIScript.LoadingNoticePanel mLoadingPanel = null;

    int _curNearIconId;
    int _curNearServerId;

    UILabel lbReadyOrStart;
    UILabel lbStateDesc;

    /// <summary>
    /// Handlers are bound only for buttons that pass the component check; the two labels are then
    /// cached by child path for Show and OnReady.
    /// </summary>
    protected override void Initialize()
    {
        if (UIHelper.CheckComponent(ReadyBtn))
        {
            UIEventListener.Get(ReadyBtn).onClick = OnReady;
        }
        if (UIHelper.CheckComponent(ReturnBtn))
        {
            UIEventListener.Get(ReturnBtn).onClick = OnReturn;
        }
        _InitComponent();
    }

    void _InitComponent()
    {
        Transform trans = transform;
        lbReadyOrStart = trans.Find("readyButton/Label").GetComponent<UILabel>();
        lbStateDesc = trans.Find("Label").GetComponent<UILabel>();
    }

    protected override void OnDestroy()
    {
        _removeListener();
        base.OnDestroy();
    }

    /// <summary>
    /// Each callback is assigned with =, so it replaces whatever handler NearDataRev held before
    /// rather than adding to it.
    /// </summary>
    void _initListener()
    {
        NearDataRev.Instance.on_UpdateHotspotList = this.on_UpdateHotspotList;
        NearDataRev.Instance.on_startGroupDone = this.on_startGroupDone;
        NearDataRev.Instance.on_stopGroupDone = this.on_stopGroupDone;
        NearDataRev.Instance.on_joinGroupDone = this.on_joinGroupDone;
        NearDataRev.Instance.on_leaveGroupDone = this.on_leaveGroupDone;
        NearDataRev.Instance.on_DmUserList = this.on_DmUserList;
        NearDataRev.Instance.on_JoinFailed = this.on_JoinFailed;
        NearDataRev.Instance.on_userQuitHotspot = this.on_userQuitHotspot;
        NearDataRev.Instance.on_ReceiveGroupMessage = this.on_ReceiveGroupMessage;
    }

    /// <summary>
    /// Only OnDestroy calls this; Hide does not, so the callbacks stay set while the panel is
    /// hidden until the next Show reassigns them.
    /// </summary>
    void _removeListener()
    {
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

    public override void Show()
    {
        _initListener();

        if (mLoadingPanel == null)
        {
            // The loading panel is deactivated straight away so it only appears through
            // showLoading.
            mLoadingPanel =
                 (PlayerUIManager.UIManager.Instance)
                 .GetPanel<selneRo.Project.UIScript.LoadingNoticePanel>(
                     selneRo.Project.UIScript.UIDefine.LoadingNoticePanel, true);

            if (null != mLoadingPanel)
            {
                mLoadingPanel.gameObject.SetActive(false);
            }
        }

        UpdateUI();

        base.Show();

        // Host and guest get different button text: the host sees UI string 43, a guest sees
        // string 145, the same text ResetState and OnReady use for "not ready".
        bool bHost = selneRo.Others.ZapyaAndroid.Instance.bHost;

        if (lbReadyOrStart)
        {
            selneRo.DataManager.UIString.UIStringData start = null;
            selneRo.DataManager.UIString.UIStringData ready = null;

            cybeZo.TSingleton<selneRo.DataManager.UIString.UIStringDataManager>.GetInstance().GetData(43, ref start);
            lbReadyOrStart.text = string.Format("{0}", bHost ? start.Content : UIHelper.getString(145));
        }
    }

    public override bool Hide()
    {
        ResetState();

        return base.Hide();
    }

    void UpdateUI()
    {
        UpdateNearInfo(selneRo.Others.ZapyaAndroid.Instance.getMembers());
    }

    /// <summary>
    /// Does nothing if Show could not obtain the loading panel; otherwise it is shown with 0.8f and
    /// the given wait time.
    /// </summary>
    public void showLoading(string info, float waitTime)
    {
        if (mLoadingPanel != null)
        {
            mLoadingPanel.Show(info, 0.8f, waitTime);
        }
    }

    /// <summary>
    /// Switches the game state to LocalRoomState and then hides this panel, which runs ResetState.
    /// </summary>
    public void onHideLoading()
    {
        (
            cybeZo.TSingleton<selneRo.Project.UIScript.GameStateManager>.GetInstance())
            .ChangeState(selneRo.Project.Assets.Scripts.GameStates.GameState.LocalRoomState);
        Hide();
    }

    /// <summary>
    /// Slots from nears.Count upward are hidden, then the first members, at most two, are shown.
    /// Example: one member and three slots hides slots 1 and 2 and shows the member in slot 0. A
    /// null list leaves the slots untouched.
    /// </summary>
    void UpdateNearInfo(System.Collections.Generic.List<selneRo.Others.Summoner> nears)
    {
        int myaccountId = cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.UserData>.GetInstance().accountId;
        Debug.Log("LocalRoomPanel::UpdateNearInfo: uuId=" + myaccountId);

        bool bhost = selneRo.Others.ZapyaAndroid.Instance.bHost;

        if (nears != null)
        {
            Debug.Log("LocalRoomPanel::NearChar Count" + nears.Count);

            if (nears.Count < PlayItems.Length)
            {
                //人数不足时，终止后面的信息更新,
                for (int i = nears.Count; i < PlayItems.Length; i++)
                {
                    PlayItems[i].gameObject.SetActive(false);
                }

            }
            for (int i = 0; i < nears.Count && i < 2; i++)
            {
                selneRo.Others.Summoner player_s = nears[i];
                PlayItems[i].gameObject.SetActive(true);
                PlayItems[i].UpdateShow(player_s);
            }
            
        }
    }


    void on_UpdateHotspotList(string name)
    {
    }

    void on_startGroupDone(string name)
    {
    }

    /// <summary>
    /// The room was stopped: change state and close this panel, then close any loading notice that
    /// OnReturn opened.
    /// </summary>
    void on_stopGroupDone(string name)
    {
        Debug.Log("LocalRoomPanel.on_stopGroupDone");
        onHideLoading();
        if(mLoadingPanel!=null)
        {
            mLoadingPanel.Hide();
        }       
    }

    void on_joinGroupDone(string name)
    {
        UpdateUI();
    }

    /// <summary>
    /// Same close sequence as on_stopGroupDone, used when leaving the group finishes.
    /// </summary>
    void on_leaveGroupDone(string name)
    {
        Debug.Log("LocalRoomPanel.on_leaveGroupDone");
        onHideLoading();
        if (mLoadingPanel != null)
        {
            mLoadingPanel.Hide();
        }  
    }

    /// <summary>
    /// Membership and message events all rebuild the slots from the current member list.
    /// </summary>
    void on_DmUserList(string name)
    {
        UpdateUI();
    }

    void on_JoinFailed(string name)
    {

    }

    void on_userQuitHotspot(string mac)
    {
        UpdateUI();
    }

    void on_ReceiveGroupMessage(string name)
    {
        UpdateUI();
    }

    void OnDisConnected(string name)
    {
    }


    /// <summary>
    /// Returns the panel to the "not ready" look: each slot is cleared, the ready button sprite
    /// gets the tint (1, 0.3, 0.19), and the labels get strings 145 and 322, the same pair OnReady
    /// sets when a guest un-readies.
    /// </summary>
    void ResetState()
    {
        for (int i = 0; i < PlayItems.Length; ++i)
        {
            PlayItems[i].ResetPlayerItemInfo();
        }
        UISprite sp = ReadyBtn.GetComponent<UISprite>();
        if (sp)
        {
            sp.color = new Color(1f, 0.3f, 0.19f);
        }
        UILabel lb = ReadyBtn.transform.FindChild("Label").GetComponent<UILabel>();
        if (lb)
        {
            lb.text = UIHelper.getString(145);
        }
        UILabel lbState = transform.FindChild("Label").GetComponent<UILabel>();
        if (lbState)
        {
            lbState.text = UIHelper.getString(322);
        }

    }

    /// <summary>
    /// Slots are hidden at once. The host removes the room and a guest leaves it, each with a
    /// loading notice of up to 6 seconds built from format string 3257 filled with 3262 or 3263.
    /// The panel itself closes later in the stop/leave callbacks, not here.
    /// </summary>
    void OnReturn(GameObject go)
    {
        for (int i = 0; i < PlayItems.Length; ++i)
        {
            PlayItems[i].gameObject.SetActive(false);
        }
        if (selneRo.Others.ZapyaAndroid.Instance.bHost)
        {
            showLoading(string.Format(UIHelper.getString(3257), UIHelper.getString(3262)), 6f);
            selneRo.Others.ZapyaAndroid.Instance.RemoveRoom();
        }
        else
        {
            showLoading(string.Format(UIHelper.getString(3257), UIHelper.getString(3263)), 6f);
            selneRo.Others.ZapyaAndroid.Instance.LeaveRoom();
        }
    }

    void OnReady(GameObject go)
    {
        Debug.Log("LocalRoomPanel::OnReady:bHost = " + selneRo.Others.ZapyaAndroid.Instance.bHost);
        if (selneRo.Others.ZapyaAndroid.Instance.bHost)
        {
            if (_IsAllPlayerReady())
            {
                // Throttle example: a start accepted at Time.time 10 makes a press at 13 return
                // (15 > 13), while a press at 15.5 goes through.
                if (m_lastCreateTime + 5f > Time.time)
                {
                    Debug.Log("chongfu " + Time.time);
                    return;
                }
                m_lastCreateTime = Time.time;
                selneRo.Others.ZapyaAndroid.Instance.startPay(true);
            }
            else
            {
                (PlayerUIManager.UIManager.Instance)
                    .GetPanel<MessageOKPanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["MessageOKPanel"], true)
                    .ShowMessage(UIHelper.getString(323), MessageTipType.Default);
            }
        }
        else
        {
            // Guest path: flip the local ready flag, send it, and show strings 324/325 when now
            // ready or 145/322 when not.
            selneRo.Others.Summoner mySummoner = selneRo.Others.ZapyaAndroid.Instance.getMySummoner();
            bool IsReady = !mySummoner.IsReady;
            mySummoner.IsReady = IsReady;
            selneRo.Others.ZapyaAndroid.Instance.SendIsReadyMsg(IsReady);
            lbReadyOrStart.text = !IsReady ? UIHelper.getString(145) : UIHelper.getString(324);
            lbStateDesc.text = !IsReady ? UIHelper.getString(322) : UIHelper.getString(325);

            UpdateUI();
        }
    }

    /// <summary>
    /// Sets the combat map mode to NetSingle and reads the text of the "name" label beside the
    /// clicked object, under its parent, for logging.
    /// </summary>
    void ClosePlayer(GameObject go)
    {
        if (cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager>.GetInstance().MapMode == selneRo.Project.Assets.Scripts.DataManager.Combat.CombatMapMode.NetSingle)
        {
        }

        cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager>.GetInstance().MapMode = selneRo.Project.Assets.Scripts.DataManager.Combat.CombatMapMode.NetSingle;
        string name = go.transform.parent.FindChild("name").GetComponent<UILabel>().text;
        Debug.Log("the name is:\t" + name);
        if(name != null)
        {
            Debug.Log("123");
        }
    }

    /// <summary>
    /// Returns false when there are fewer slots than m_MaxPlayer. Otherwise every slot needs a
    /// currentPlayer whose IsReady is true. Example: m_MaxPlayer 2 with two slots where slot 1 has
    /// no player returns false.
    /// </summary>
    bool _IsAllPlayerReady()
    {
        bool bIsAllPlayerReady = true;

        if (PlayItems.Length < selneRo.Others.ZapyaAndroid.Instance.m_MaxPlayer)
        {
            return false;
        }

        for (int i = 0; i < PlayItems.Length; ++i)
        {

            if (PlayItems[i].currentPlayer == null || PlayItems[i].currentPlayer.IsReady == false)
            {
                bIsAllPlayerReady = false;
                break;
            }
        }

        return bIsAllPlayerReady;
    }

    /// <summary>
    /// Copies the configuration from an XDataLocalRoomPanel on the same object before base.Awake
    /// runs. Each non-null entry gets a LocalPlayerItem_UI, which is added if absent, and null
    /// entries stay null in PlayItems.
    /// </summary>
    protected override void Awake()
    {
        XDataLocalRoomPanel XData = this.GetComponent<XDataLocalRoomPanel>();
        if (XData != null)
        {
            this.enabled = XData.enabled;		 
            this.PlayItems = new LocalPlayerItem_UI[XData.PlayItems.Length];
            for (int i = 0;i < XData.PlayItems.Length;i++)
            {
               if (XData.PlayItems[i]!= null)
               {
                    this.PlayItems[i] =  XData.PlayItems[i].gameObject.GetComponent<LocalPlayerItem_UI>();
                    if (this.PlayItems[i] == null)
                    {
                        this.PlayItems[i] =  XData.PlayItems[i].gameObject.AddComponent<LocalPlayerItem_UI>();
                    }
                }
            }			
            this.ReadyBtn = XData.ReadyBtn;
            this.ReturnBtn = XData.ReturnBtn;
        }

        base.Awake();
    }
}
