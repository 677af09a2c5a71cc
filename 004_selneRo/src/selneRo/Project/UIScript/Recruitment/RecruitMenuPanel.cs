/*
 * Drives the recruitment menu screen: a row of tab buttons, each opening its own child panel, plus
 * the player's head icon, name, commission balance and, while it lasts, an employer-code entry
 * with a countdown. Awake wires the button lists and listeners once; each Show refreshes the
 * player data and selects the first active tab. A tab's index in the button list is cast to
 * RecruitMenuStatues and cast back to index the on/off flag lists, so all three lists and the enum
 * must share one order. RecruitMenuPanelView, a game state, shows the panel on entering the
 * recruitment state and hides it on leaving.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using selneRo.Project.UIScript;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.GameStrategy;
using selneRo.Project.Assets.Scripts.GameStates;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager;
using  selneRo.Project.UIScript.Recruitment;
using selneRo.GameLogic.Employer;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.GameLogic.FriendSystem;
 
public class RecruitMenuPanel : NGUIBasePanel
{
    private GameObject obj_backButton;

    private GameObject obj_inputRecruitCodeButton;
    private UILabel lab_timer;
    private UILabel lab_statues;
    private UILabel lab_name;
    private UILabel lab_commissionMoeny;
    private UITexture tex_headIcon;
    private UITexture tex_headFrame;
    /// <summary>
    /// Replaced in Awake by the lists from the XDataRecruitMenuPanel component, so these initial
    /// empty lists are only placeholders.
    /// </summary>
    private List<GameObject> obj_recruitMenuButtonList = new List<GameObject>();
    private List<GameObject> obj_recruitMenuButtonOffFlagList = new List<GameObject>();
    private List<GameObject> obj_recruitMenuButtonOnFlagList = new List<GameObject>();
    
    /// <summary>
    /// Currently selected tab; None means no tab is selected and no child panel is open. Its
    /// integer value doubles as an index into the flag lists.
    /// </summary>
    private RecruitMenuStatues m_LastMenuType;


    /// <summary>
    /// Root object under the head icon that receives the head-frame effect; showPlayerInfo disables
    /// the sorting layer of its first child.
    /// </summary>
    private GameObject mHeadFrameEffectTag;
    private void Awake() {
        // The button lists must be copied before init, because initEventListener attaches click
        // handlers to obj_recruitMenuButtonList.
        XDataRecruitMenuPanel panel = GetComponent<XDataRecruitMenuPanel>();
        obj_recruitMenuButtonList = panel.obj_RecruitMenuButtonList;
        obj_recruitMenuButtonOffFlagList = panel.obj_RecruitMenuButtonOffFlagList;
        obj_recruitMenuButtonOnFlagList = panel.obj_RecruitMenuButtonOnFlagList;
        init();


    
        
    }
    public override void Show()
    {
        // Registers this instance for back-key handling, which lets Update react to Escape while
        // the panel is shown.
        ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(),gameObject.name);
        base.Show();
        initUI();
        // If no button is active, getFirstActiveButton returns the list count rather than a valid
        // index.
        switchMenuButton((RecruitMenuStatues)getFirstActiveButton());
    }
    public override bool Hide()
    {
        ThirdPtfMgr.Instance.ResetKeyCheckOnly(GetInstanceID(),gameObject.name);
        // Child panel is hidden before the selection is cleared, because hideChildPanel needs the
        // still-set m_LastMenuType to know which one to close.
        hideChildPanel(m_LastMenuType);
        if (m_LastMenuType != RecruitMenuStatues.None)
        {
            setMenuButtonActive((int)m_LastMenuType, false);
            m_LastMenuType = RecruitMenuStatues.None;
        }
        base.Hide();
        return true;
    }
    
    /// <summary>
    /// 初始化
    /// </summary>
    private void init()
    {
        initCompent();
        initEventListener();
        // Fetched once on creation, not on every Show.
        TSingleton<EmployerFriendMgr>.GetInstance().ReqEmployMeFriendDataList();
    }

    /// <summary>
    ///  获取组件
    /// </summary>
    private void initCompent()
    {
        Transform Parent = transform;
        obj_backButton = Parent.Find("TopRight/ReturnButton").gameObject;
       
        obj_inputRecruitCodeButton = Parent.Find("Menu/RecruitCode").gameObject;
        lab_timer = Parent.Find("Menu/RecruitCode/UnSelected/Label_2").GetComponent<UILabel>();

        lab_name = Parent.Find("BottomLeft/Player/Name").GetComponent<UILabel>();
        lab_statues = Parent.Find("BottomLeft/Player/Desc_2").GetComponent<UILabel>();
        lab_commissionMoeny = Parent.Find("TopRight/Money/Label").GetComponent<UILabel>();

        tex_headIcon = Parent.Find("BottomLeft/Player/Texture_Icon").GetComponent<UITexture>();
        tex_headFrame = Parent.Find("BottomLeft/Player/Texture_Icon/HeadFrame").GetComponent<UITexture>();

        mHeadFrameEffectTag = Parent.Find("BottomLeft/Player/Texture_Icon/Effect").gameObject;
    }

    private void initEventListener()
    {
        if (null != obj_recruitMenuButtonList)
        {
            foreach (GameObject obj in obj_recruitMenuButtonList)
            {
                UIEventListener.Get(obj).onClick = onClickVideoHallMenuButton;
            }
        }
  
        UIEventListener.Get(obj_backButton).onClick = onClickBackButton;
        
        UIEventListener.Get(obj_inputRecruitCodeButton).onClick = onClickInputButton;

        TSingleton<UserData>.GetInstance().AddEventListener("USER_DATA_UPDATECHARINFO", updateCommissionMoney);

        // Registered before RequestUpdateTaskState below, so the reply to that request can reach
        // CanGetAwardTask and set the red point.
        TSingleton<selneRo.GameLogic.Others.RecruitTaskSystem.RecruitTaskSystem>.GetInstance().recruitTaskMgr.CanGetAwardTask.AddListener(CanGetAwardTask);
        TSingleton<EmployerFriendMgr>.GetInstance().AddListenerAddEmployerFriendAct(OnBeEmployed);
        TSingleton<selneRo.GameLogic.Others.RecruitTaskSystem.RecruitTaskSystem>.GetInstance().recruitTaskMgr.RequestUpdateTaskState();
    }

    /// <summary>
    /// 移除监听
    /// </summary>
    private void removeEventListener()
    {
        TSingleton<UserData>.GetInstance().RemoveEventListener("USER_DATA_UPDATECHARINFO", updateCommissionMoney);
        TSingleton<selneRo.GameLogic.Others.RecruitTaskSystem.RecruitTaskSystem>.GetInstance().recruitTaskMgr.CanGetAwardTask.RemoveListener(CanGetAwardTask);
        TSingleton<EmployerFriendMgr>.GetInstance().RemoveListenerAddEmployerFriendAct(OnBeEmployed);
    }

  

    /// <summary>
    /// Only the third button (index 2) carries the award red point; cur is the new state and last
    /// is ignored. The lookup is skipped when the list has fewer than three buttons or no RedPoint
    /// child exists.
    /// </summary>
    private void CanGetAwardTask(bool cur, bool last)
    {
        int buttonIndex = 2;
        if (null != obj_recruitMenuButtonList && obj_recruitMenuButtonList.Count > buttonIndex)
        {
            Transform redObj = obj_recruitMenuButtonList[buttonIndex].transform.FindChild("RedPoint");
            if (redObj)
            {
                redObj.gameObject.SetActive(cur);
            }
        }
    }

    /// <summary>
    /// 添加雇佣主好友成功  隐藏状态
    /// </summary>
    private void OnBeEmployed()
    {
        // Once an employer friend has been added, the code entry, timer and status are hidden for
        // good through the shared flag.
        hideEmployStatue();
    }

    /// <summary>
    /// 佣金数量发送改变 更新显示
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void updateCommissionMoney(object sender, System.EventArgs e)
    {
        showCommissionMoney();
    }
    
    private void onClickInputButton(GameObject go)
    {
       // Opens the shared input panel with becomeEmployer as its confirm callback; the entered
       // text is then read back from InputPanel.InputContent.
       PlayerUIManager.UIManager.Instance.GetPanel<InputPanel>(UIPrefabManager.UIDefine["InputPanel"],
                                                           true).Show(UIStringHelper.GetUIStringInfo(3285),
                                                                      UIStringHelper.GetUIStringInfo(1333),
                                                                      -1,
                                                                      becomeEmployer,1f);
    }
/// <summary>
/// 处理输入的雇佣主码
/// </summary>
    private void becomeEmployer()
    {
        PlayerUIManager.UIManager.Instance.GetPanel<InputPanel>(UIPrefabManager.UIDefine["InputPanel"], true).Hide();
        // The code is split with the last three characters as the server id and everything before
        // them as the character id. For example, "12345001" gives cId 12345 and sId 1. A part that
        // fails to parse stays 0, because TryParse sets its out value to 0 on failure.
        if (AddFriendsPanel._IsFitInputFormat(InputPanel.InputContent[0]))
        {
            int sId = 0, cId = 0;

            int.TryParse(InputPanel.InputContent[0].Substring(0, InputPanel.InputContent[0].Length - 3), out cId);
            int.TryParse(InputPanel.InputContent[0].Substring(InputPanel.InputContent[0].Length - 3, 3), out sId);
            TSingleton<EmployerFriendMgr>.GetInstance().ReqBecomeEmployFriend(cId, (short)sId);
        }
        else
        {
            // On a bad format, the error text comes from the same helper the add-friends screen
            // uses and is shown in an OK message box.
            string tips = AddFriendsPanel._InputFormatEorrorTips(InputPanel.InputContent[0]);
            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(tips, MessageTipType.Default);
        }
    }

    /// <summary>
    /// 切换菜单按钮
    /// </summary>
    /// <param name="go"></param>
    private void onClickVideoHallMenuButton(GameObject go)
    {
        int clickButtonIndex = getButtonIndexByObj(go);
        RecruitMenuStatues nextMenuType = (RecruitMenuStatues)clickButtonIndex;
        // Clicking the tab that is already selected does nothing, so its child panel is not hidden
        // and shown again.
        if (nextMenuType == m_LastMenuType) {
            return;
        }
        
        switchMenuButton(nextMenuType);
    }
    
    /// <summary>
    /// Order matters here: switchMenuPanel runs while m_LastMenuType still holds the old tab, so
    /// the old child panel gets hidden, and only then is the new type stored. Passing None only
    /// deselects the old button, leaving its child panel open.
    /// </summary>
    private void switchMenuButton(RecruitMenuStatues type)
    {
        if (m_LastMenuType != RecruitMenuStatues.None) {
            setMenuButtonActive((int)m_LastMenuType, false);
        }

        if (type != RecruitMenuStatues.None) {
            setMenuButtonActive((int)type, true);
            switchMenuPanel(type);
            m_LastMenuType = type;
        }
    }
    
    private void setMenuButtonActive(int index, bool isSelect)
    {
        // Each tab has an "on" and an "off" visual that are toggled as a pair, so exactly one of
        // them is visible.
        obj_recruitMenuButtonOnFlagList[index].gameObject.SetActive(isSelect);
        obj_recruitMenuButtonOffFlagList[index].gameObject.SetActive(!isSelect);
    }
    /// <summary>
    /// 获得点击的按钮的对应的索引
    /// </summary>
    /// <param name="button"></param>
    /// <returns></returns>
    private int getButtonIndexByObj(GameObject button)
    {
        // Buttons are matched by GameObject name, not by reference. With no match, the loop ends
        // and the list count is returned.
        int index = 0;
        foreach (GameObject obj in obj_recruitMenuButtonList)
        {
            if (obj.name.Equals(button.name))
            {
                return index;
            }
            ++index;
        }
        return index;
        
    }
    /// <summary>
    ///  获得激活的按钮  索引
    /// </summary>
    /// <returns></returns>
    private int getFirstActiveButton() {
        int index = 0;
        foreach (GameObject obj in obj_recruitMenuButtonList) {
            if (obj.activeSelf) {
                return index;
            }
            ++index;
        }
        return index;
    }
    
    void Update()
    {
        // Escape counts as the back button only while this instance is registered for back-key
        // support (set in Show, cleared in Hide).
        if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
        {
            onClickBackButton(null);
        }
    }

    /// <summary>
    /// 点击返回按钮
    /// </summary>
    /// <param name="go"></param>
    private void onClickBackButton(GameObject go)
    {
        // Closes the open child panel and clears the selection, then moves the game to the home
        // state. This panel is not hidden directly here.
        hideChildPanel(m_LastMenuType);
        if (m_LastMenuType != RecruitMenuStatues.None)
        {
            setMenuButtonActive((int)m_LastMenuType, false);
            m_LastMenuType = RecruitMenuStatues.None;
        }
        TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.HOME);
    }

    /// <summary>
    /// 切换显示的子面板
    /// </summary>
    /// <param name="nextType"></param>
    private void switchMenuPanel(RecruitMenuStatues nextType)
    {
        if (m_LastMenuType != RecruitMenuStatues.None)
            hideChildPanel(m_LastMenuType);

        if (nextType != RecruitMenuStatues.None)
            showChildPanel(nextType);
    }

    /// <summary>
    /// 显示子面板
    /// </summary>
    /// <param name="type"></param>
    private void showChildPanel(RecruitMenuStatues type)
    {
        // Each tab type maps to its own child panel prefab; any other value, including None, opens
        // nothing.
        switch (type) {
            case RecruitMenuStatues.RecruitPanel:
                PlayerUIManager.UIManager.Instance.GetPanel<RecruitInvitePanel>(
                    UIPrefabManager.UIDefine["RecruitInvitePanel"], true).Show();
                break;
            case RecruitMenuStatues.RecruitFriendPanel:
                PlayerUIManager.UIManager.Instance.GetPanel<RecruitFriendPanel>(
                    UIPrefabManager.UIDefine["RecruitFriendPanel"], true).Show();
                break;
            case RecruitMenuStatues.RecruitTaskPanel:
                PlayerUIManager.UIManager.Instance.GetPanel<RecruitMissionPanel>(
                    UIPrefabManager.UIDefine["RecruitMissionPanel"], true).Show();
                break;
            case RecruitMenuStatues.RecruitStorePanel:
                PlayerUIManager.UIManager.Instance.GetPanel<RecruitShopPanel>(
                    UIPrefabManager.UIDefine["RecruitShopPanel"], true).Show();
                break;
        }
    }

    /// <summary>
    /// 隐藏子面板
    /// </summary>
    /// <param name="type"></param>
    private void hideChildPanel(RecruitMenuStatues type)
    {
        // Mirrors showChildPanel; for None no panel is touched.
        switch (type) {
            case RecruitMenuStatues.RecruitPanel:
                PlayerUIManager.UIManager.Instance.GetPanel<RecruitInvitePanel>(
                    UIPrefabManager.UIDefine["RecruitInvitePanel"], true).Hide();
                break;
            case RecruitMenuStatues.RecruitFriendPanel:
                PlayerUIManager.UIManager.Instance.GetPanel<RecruitFriendPanel>(
                    UIPrefabManager.UIDefine["RecruitFriendPanel"], true).Hide();
                break;
            case RecruitMenuStatues.RecruitTaskPanel:
                PlayerUIManager.UIManager.Instance.GetPanel<RecruitMissionPanel>(
                    UIPrefabManager.UIDefine["RecruitMissionPanel"], true).Hide();
                break;
            case RecruitMenuStatues.RecruitStorePanel:
                PlayerUIManager.UIManager.Instance.GetPanel<RecruitShopPanel>(
                    UIPrefabManager.UIDefine["RecruitShopPanel"], true).Hide();
                break;
        }
    }

    /// <summary>
    /// 初始化UI
    /// </summary>
    private void initUI()
    {
        showPlayerInfo();
        showCommissionMoney();
        showStaues();
        // The flag set by hideEmployStatue keeps the code entry hidden on later Shows even if
        // showStaues above found time remaining.
        if (TSingleton<EmployerFriendMgr>.GetInstance().bEmployerFriendAct)
        {
            hideEmployStatue();
        }
        FriendSystem.Instance.RequestNewFriendDataList();
    }

    /// <summary>
    /// 显示佣金数量
    /// </summary>
    private void showCommissionMoney() {
        lab_commissionMoeny.text = TSingleton<UserData>.GetInstance().commission.ToString();
    }

    /// <summary>
    /// 显示个人信息
    /// </summary>
    private void showPlayerInfo()
    {
         int serverNum = TSingleton<UserData>.GetInstance().serverId;
        int headIndex = TSingleton<UserData>.GetInstance().charHead;
        // The icon request takes a callback; when it fires, the texture is fetched again by the
        // same server and head index. The texture is set only if tex_headIcon still exists, since
        // the panel may be gone by then.
        TSingleton<selneRo.RemoteScript.SummonerIconMgr>.GetInstance().GetCharIcon(serverNum, TSingleton<UserData>.GetInstance().charHead, (obj) => {
            if (tex_headIcon) {
                tex_headIcon.mainTexture = TSingleton<selneRo.RemoteScript.SummonerIconMgr>.GetInstance().GetCharIcon(serverNum, headIndex);
            }
        });
        ShapeFrameDisplay.ShowFrameInfo(new ShapeFrameDisplay.Param() { texHeadFrame = tex_headFrame, objEffectRoot = mHeadFrameEffectTag }, TSingleton<UserData>.GetInstance().ShapeFrameData.UsingHeadFrame.Value);
        // If the head-frame display created an effect, the sorting-layer component on the first
        // child is switched off.
        if (mHeadFrameEffectTag.transform.childCount > 0)
        {
            NGUISortingLayer temp = mHeadFrameEffectTag.transform.GetChild(0).GetComponent<NGUISortingLayer>();
            if (temp != null)
                temp.enabled = false;
        }
        lab_name.text = TSingleton<UserData>.GetInstance().charName;
    }

    /// <summary>
    /// 展示状态
    /// </summary>
    private void showStaues()
    {
        // employerTime holds seconds counted from ServerTime.minTime; adding them gives the moment
        // the employer-code option ends. If that moment is still ahead of server time, the status
        // and countdown are shown; otherwise the option is hidden at once.
        int seconds = TSingleton<UserData>.GetInstance().employerTime;
        System.DateTime enableTime = selneRo.GameLogic.GameStrategy.ServerTime.minTime;
        enableTime = enableTime.AddSeconds(seconds);
        System.DateTime nowTime = ServerTime.CurServerTime;
        if (enableTime > nowTime) {
            initStatues();
            showTimer();
        } else {
            hideEmployStatue();
        }
    }

    /// <summary>
    /// 初始化雇佣状态
    /// </summary>
    private void initStatues()
    {
        if (lab_statues)
        {

             lab_statues.text = getStatues();
        }
    }

    /// <summary>
    /// 获得状态
    /// </summary>
    /// <returns></returns>
    private string getStatues() {
        // Accounts younger than 7 days (server time minus character creation time) get status
        // string 1334, older ones 1335.
        int enableDays = 7;
        System.TimeSpan timeSpan = ServerTime.CurServerTime - ServerTime.GetServerTimeFromSeconds(TSingleton<UserData>.GetInstance().charCreateTime);
        if (timeSpan.TotalDays < enableDays) {
            return UIStringHelper.GetUIStringInfo(1334);
        }
        return UIStringHelper.GetUIStringInfo(1335);
    }

    /// <summary>
    ///  隐藏雇佣主状态
    /// </summary>
    private void hideEmployStatue() {

        // Setting the manager flag makes the hidden state persist across later Shows, through the
        // check in initUI.
        TSingleton<EmployerFriendMgr>.GetInstance().bEmployerFriendAct = true;
        if (obj_inputRecruitCodeButton)
        {
            obj_inputRecruitCodeButton.SetActive(false);
        }
        if (lab_timer)
        {
            lab_timer.gameObject.SetActive(false);
        }
        if (lab_statues)
        {
            lab_statues.gameObject.SetActive(false);
        }
       

    }

    /// <summary>
    /// 显示计时
    /// </summary>
    private void showTimer() {
        // Recomputes the same end time as showStaues and starts a countdown only when at least one
        // whole second remains.
        int seconds = TSingleton<UserData>.GetInstance().employerTime;

        System.DateTime enableTime = selneRo.GameLogic.GameStrategy.ServerTime.minTime;
        enableTime = enableTime.AddSeconds(seconds);
        System.DateTime nowTime = ServerTime.CurServerTime;
        System.TimeSpan timeSpan = enableTime - nowTime;
        int dateTime = (int)timeSpan.TotalSeconds;
        if (dateTime > 0) {
            StartCoroutine(timer(dateTime));
        }
    }

    private IEnumerator timer(int dateTime) {
        // Sets the label once before the loop so the text is right even at once; the loop then
        // ticks once per second of real time until zero.
        lab_timer.text = getTimeStringBySecond(dateTime);
        while (dateTime > 0) {
            lab_timer.text = getTimeStringBySecond(dateTime);
            yield return new WaitForSeconds(1.0f);
            --dateTime;
        }
        // At zero the code entry is hidden, and every coroutine on this component is stopped.
        hideEmployStatue();
        StopAllCoroutines();   
    }

    /// <summary>
    /// 时间字符串
    /// </summary>
    /// <param name="second"></param>
    /// <returns></returns>
    private string getTimeStringBySecond(int second) {
        // Splits seconds into whole days, remaining hours and remaining minutes; leftover seconds
        // are dropped. For example, 90061 gives 1 day, 1 hour, 1 minute.
        int day = second / 24 / 3600;
        int hour = second % (24 * 3600) / 3600;
        int minute = second % 3600 / 60;
        return day + UIStringHelper.GetUIStringInfo(282)+ hour + UIStringHelper.GetUIStringInfo(283) + minute + UIStringHelper.GetUIStringInfo(284);
    }

    protected override void OnDestroy() {
        // Removes the listeners registered with the singletons in initEventListener, so they no
        // longer call into a destroyed panel.
        removeEventListener();
        base.OnDestroy();
    }

    
}

namespace selneRo.Project.UIScript.Recruitment {
    /// <summary>
    /// Game state for the recruitment screen; entering it shows the menu panel and leaving it hides
    /// it. global:: refers to the panel class declared outside any namespace above.
    /// </summary>
    public class RecruitMenuPanelView : GameBaseState {
        public override GameState StateType {
            get { return GameState.OB_RECRUITMENT; }
        }

        public override void OnEnter(GameState lastState) {
            PlayerUIManager.UIManager.Instance.GetPanel<global::RecruitMenuPanel>(
                UIPrefabManager.UIDefine["RecruitMenuPanel"], true).Show();
        }

        public override void OnExit(GameState nextState) {
            PlayerUIManager.UIManager.Instance.GetPanel<global::RecruitMenuPanel>(
                UIPrefabManager.UIDefine["RecruitMenuPanel"], true).Hide();
        }
    }
}
