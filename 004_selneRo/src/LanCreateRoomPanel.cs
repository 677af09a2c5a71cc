/*
 * Runs the LAN create-room page, where the player picks a team size, names the room, optionally
 * toggles the hotspot flag and presses create. Awake takes the input widgets from the sibling
 * XDataLanCreateRoomPanel, Initialize wires the buttons and input change handlers, and each Show
 * resets the page. A create press shows a loading notice and, one frame later, asks ZapyaAndroid
 * to create the room. When that notice hides, its callback stores the chosen mode in
 * CombatDataRemoteManager and the name in LanRooomInfo, then switches the parent LanMainPanel to
 * the room page, which reads both.
 */
using UnityEngine;
using System.Collections;
using selneRo.Others;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.GameLogic.UILogic;
using selneRo.Project.UIScript;

public class LanCreateRoomPanel : NGUIBasePanel
{
    /// <summary>
    /// Guards the create button: only None accepts a press, Creating is set on the press and
    /// Success once the loading notice hides; InitShow puts it back to None.
    /// </summary>
    public enum CreateState
    {
        None = 0,
        Creating,
        Success,
    }
    /// <summary>
    /// Updated only from the name input's change handler; the create button refuses to act while it
    /// is null or empty.
    /// </summary>
    public string myRoomName { get; private set; }

    private CombatPlayerNumberMode mCombatMode = CombatPlayerNumberMode.ONE;
    /// <summary>
    /// Alpha used for the hotspot check mark when unchecked, so the widget is nearly but not fully
    /// transparent.
    /// </summary>
    private const float HideMarkAlpha = 1 / 255.0f;
    private UIInput mRoomNameInput;
    private UIInput mPasswordInput;
    private string mPassword;
    private CreateState mState = CreateState.None;

    private LanMainPanel mMainPanel;
    private GameObject mDefaultModeBtn = null;
    private bool mIsHotspot = false;
    private LoadingNoticePanel mLoadingPanel;
    private UIWidget mHotCheck;

	protected override void Awake()
	{
        XDataLanCreateRoomPanel getdataLanCreateRoomPanel =this.GetComponent<XDataLanCreateRoomPanel>();
        if(getdataLanCreateRoomPanel !=null)
        {
            base.enabled = getdataLanCreateRoomPanel.enabled;
            mRoomNameInput = getdataLanCreateRoomPanel.roomNameInput;
            mPasswordInput = getdataLanCreateRoomPanel.passwordInput;
            mIsHotspot =false;
        }
        base.Awake();
	}

    public override void Show()
    {
        base.Show();
        InitShow();
    }

    public override bool Hide()
    {
        Reset();
        return base.Hide();
    }

    protected override void Initialize()
    {
        base.Initialize();
        InitComponent();
        AddListener();
    }

    protected override void OnDestroy()
    {
        RemoveListener();
        base.OnDestroy();
    }

    void InitComponent()
    {
        GameObject btn = GetObj("Animation/Center/Button_solo");
        if (btn)
        {
            mDefaultModeBtn = btn;
            UIEventListener.Get(btn).onClick = OnClick1V1;
        }
        btn = GetObj("Animation/Center/Button_2V2");
        if (btn)
        {
            UIEventListener.Get(btn).onClick = OnClick2V2;
        }
        btn = GetObj("Animation/Center/Button_3V3");
        if (btn)
        {
            UIEventListener.Get(btn).onClick = OnClick3V3;
        }
        btn = GetObj("Animation/Center/Button_5V5");
        if (btn)
        {
            UIEventListener.Get(btn).onClick = OnClick5V5;
        }

        GameObject returnBtn = GetObj("Animation/Center/TopRight/Button_Return");
        if (returnBtn)
        {
            UIEventListener.Get(returnBtn).onClick = OnClickReturn;
        }

        GameObject createBtn = GetObj("Animation/Center/CreatButton");
        if (createBtn)
        {
            UIEventListener.Get(createBtn).onClick = OnClickCreate;
        }

        GameObject hotCheck = GetObj("Animation/Center/HotspotCheck");
        if (hotCheck)
        {
            UIEventListener.Get(hotCheck).onClick = OnClickHotspot;
            // The check mark widget is looked up by a fixed child path, and OnClickHotspot relies
            // on it.
            mHotCheck = hotCheck.transform.Find("CheckButton/CheckMark").GetComponent<UIWidget>();
        }

    }

    void AddListener()
    {
        if (mRoomNameInput != null)
        {
            EventDelegate.Add(mRoomNameInput.onChange, RoomNameChanged);
        }
        if (mPasswordInput != null)
        {
            EventDelegate.Add(mPasswordInput.onChange, PasswordChanged);
        }
    }

    void RemoveListener()
    {
        if (mRoomNameInput != null)
        {
            EventDelegate.Remove(mRoomNameInput.onChange, RoomNameChanged);
        }
        if (mPasswordInput != null)
        {
            EventDelegate.Remove(mPasswordInput.onChange, PasswordChanged);
        }
    }

    void InitShow()
    {
        mState = CreateState.None;
        if (mMainPanel == null)
        {
            // The page lives under the LAN main panel; the reference is searched once and reused
            // for the return and room transitions.
            mMainPanel = NGUITools.FindInParents<LanMainPanel>(transform);
        }
        if (mRoomNameInput != null)
        {
            // Prefills the room name with the character name followed by UI string 543.
            mRoomNameInput.value = TSingleton<UserData>.GetInstance().charName + UIStringHelper.GetUIStringInfo(543);
        }
        if (mPasswordInput != null)
        {
            mPasswordInput.value = string.Empty;
        }

        if (mLoadingPanel == null)
        {
            // The shared loading notice is fetched on first show and kept hidden until a create
            // press shows it.
            mLoadingPanel = PlayerUIManager.UIManager.Instance.GetPanel<LoadingNoticePanel>(UIDefine.LoadingNoticePanel, true);
            if (null != mLoadingPanel)
            {
                mLoadingPanel.gameObject.SetActive(false);
            }
        }

        SetDefaultMode();
    }

    void SetDefaultMode()
    {
        if (mDefaultModeBtn != null)
        {
            // Selects the 1V1 button's highlight and the ONE mode together; the other buttons'
            // highlights are not touched here.
            UIItemHighLight hight = mDefaultModeBtn.GetComponent<UIItemHighLight>();
            if (hight)
            {
                hight.IsSelected = true;
            }
            mCombatMode = CombatPlayerNumberMode.ONE;
        }
        
    }

    /// <summary>
    /// Called from Hide, so the next visit starts in the ONE mode before InitShow also selects it.
    /// </summary>
    void Reset()
    {	
        mCombatMode = CombatPlayerNumberMode.ONE;
    }

    void OnClick1V1(GameObject go)
    {
        mCombatMode = CombatPlayerNumberMode.ONE;
       
    }

    void OnClick2V2(GameObject go)
    {
        mCombatMode = CombatPlayerNumberMode.TWO;
    
    }

    void OnClick3V3(GameObject go)
    {
        mCombatMode = CombatPlayerNumberMode.THREE;
    
    }

    void OnClick5V5(GameObject go)
    {
        mCombatMode = CombatPlayerNumberMode.FIVE;
       
    }

    void OnClickReturn(GameObject go)
    {
        if (mMainPanel != null)
        {
            mMainPanel.ChangeState(LanMainPanel.PanelType.ListPanel);
        }
    }

    void OnClickCreate(GameObject go)
    {
        if (string.IsNullOrEmpty(myRoomName))
        {
            Debug.LogError("The Room Name is empty or null!");
            return;
        }

        // A mode above NONE and an idle state are both required; for example, a second press while
        // Creating does nothing.
        if (mCombatMode > CombatPlayerNumberMode.NONE && mState == CreateState.None)
        {
            mState = CreateState.Creating;
            if (mLoadingPanel != null)
                
            {
                // OnHideLoading is handed to the notice as its callback, and that callback is the
                // only path from here to the room page.
                mLoadingPanel.Show(string.Format(UIHelper.getString(3257), UIHelper.getString(511)), 0.8f, 6.0f, OnHideLoading);
            }
           
            // Stopping by name before starting keeps at most one pending BeginCreate.
            StopCoroutine("BeginCreate");
            StartCoroutine("BeginCreate");
        }
    }

    IEnumerator BeginCreate()
    {
        // Waits one frame, so the create call runs after the frame in which the notice was shown.
        yield return null;
        // The mode is passed as its integer value together with the hotspot flag and the room
        // name.
        ZapyaAndroid.Instance.CreateRoom((int)mCombatMode, mIsHotspot, myRoomName);
    }

    void OnClickHotspot (GameObject go)
    {
        // Each press flips the flag and shows the mark at full alpha when set and at HideMarkAlpha
        // when cleared.
        mIsHotspot = !mIsHotspot;
        if(mIsHotspot){
            mHotCheck.alpha = 1f;
        }else{
            mHotCheck.alpha = HideMarkAlpha ;
        }
    }

    void OnHideLoading()
    {
        // No result from CreateRoom is checked here; the notice hiding is what moves the page on.
        mState = CreateState.Success;
        ShowRoomPanel();
    }

    void ShowRoomPanel()
    {

        // Stored for the room page, whose Show reads it from CombatDataRemoteManager to size its
        // seat arrays.
        SetBattleMode(mCombatMode);
        if (mMainPanel != null)
        {
            // The room page copies this static name into its label when it initializes.
            LanRooomInfo.LanRoomName = myRoomName;
            mMainPanel.ChangeState(LanMainPanel.PanelType.Room);
        }
    }

    void SetBattleMode(CombatPlayerNumberMode mode)
    {
        TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode = mode;
    }

    void RoomNameChanged()
    {
        if (mRoomNameInput != null)
        {
            myRoomName = mRoomNameInput.value;
        }
    }

    void PasswordChanged()
    {
        if (mPasswordInput != null)
        {
            mPassword = mPasswordInput.value;
        }
    }
}
