/*
 * Hosts the gem screen's left menu and runs a small state machine over its sub-pages. SetState
 * hides the current GemPage's panels through _OnExit and shows the new page's panels through
 * _OnEnter. On the first Show, a one-time setup wires the widgets, adds listeners and requests
 * talent info. Every Show then opens the start page named by UIJumpStateManager, and Hide resets
 * the state to None. While the equip page has unsaved edits, leaving or switching tabs first opens
 * a confirm dialog: OK saves and Cancel discards, and then the deferred action runs. Talent
 * notifications and a scan of all gem pages drive the red points on the menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.GameLogic;
using selneRo.GameLogic.Others.GemSystem;
using selneRo.GameLogic.Others.TalentSystem;
using selneRo.Project.UIScript;
using cybeZo;
using selneRo.GameLogic.UILogic.GameHallLogic;

public class GemMainPanel : NGUIBasePanel
{
    /// <summary>
    /// Records which action opened the save dialog, so _OnClickOK and _OnClickCancel know whether
    /// to leave the screen or switch tabs afterwards.
    /// </summary>
    public enum SaveMessageType
    {
        Return,
        Switch,
        Hide,
    }
    /// <summary>
    /// Menu buttons in order. Index i maps to GemPage value i + 1 in OnSelectMenuItem, and
    /// SetGemPage applies the reverse, so the array order must follow the enum order.
    /// </summary>
    private GameObject[] mMenuItemsList;

    private bool _bShowCheck;

    private Animation mMenuAnimation;

    /// <summary>
    /// Set by _Init, so the one-time setup runs only on the first Show.
    /// </summary>
    private bool _bInit;

    /// <summary>
    /// The page currently shown. It starts at the enum's default value and changes only through
    /// SetState.
    /// </summary>
    private GemPage CurrentPage;

    /// <summary>
    /// The tab the player asked for while the save dialog is open. SetState applies it after OK or
    /// Cancel.
    /// </summary>
    private GemPage SwitchPage;

    private SaveMessageType CurrentSaveMsgType;

    /// <summary>
    /// The gem page being edited. The equip panels and the equip manager's save and cancel requests
    /// all use this ID.
    /// </summary>
    public static int currentPageID
    {
        get;
        internal set;
    }

    /// <summary>
    /// The gem instance handed to the upgrade panel whenever the Upgrade page opens.
    /// </summary>
    public int upgradeGemInstanceID
    {
        get;
        internal set;
    }

    private GameObject mTalentRedPoint;

    private GameObject mGemEquipRedPoint;

    /// <summary>
    /// Takes the menu buttons from the sibling XData component before base.Awake. The
    /// newcomer-teaching listeners added here are removed in OnDestroy through RemoveListener.
    /// </summary>
    protected override void Awake()
    {
        XDataGemMainPanel xData = GetComponent<XDataGemMainPanel>();
        if (xData != null)
        {
            this.enabled = xData.enabled;
            mMenuItemsList = xData.MenuItemsList;
        }
        base.Awake();
        addNewTeachEvent();
    }

    public override void Show()
    {
        base.Show();
        // Registers this panel for back-key handling. Hide undoes it with the same instance ID and
        // name, and Update reacts to Escape only while the platform manager reports support for
        // this ID.
        ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);
        if (!_bInit)
        {
            _Init();
        }
        // Runs on every Show, so the start page and red points are picked again each time the
        // screen opens.
        _InitWhenShow();

    }

    public override bool Hide()
    {
        // Switching to None first hides whichever sub-panel is open, before the panel itself
        // hides.
        _ResetWhenHide();
        ThirdPtfMgr.Instance.ResetKeyCheck(GetInstanceID(), gameObject.name);
        return base.Hide();
    }

    void Update()
    {
        if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()))
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                // Escape takes the same path as the return button, save prompt included.
                _OnClickReturn(null);
            }
        }
    }

    protected override void OnDestroy()
    {
        RemoveListener();
        base.OnDestroy();
    }

    void _OnClickReturn(GameObject go)
    {
        // With unsaved equip edits, the return waits for the player's answer in the dialog.
        // Otherwise it happens at once.
        if (IsShowSaveSetting())
        {
            CurrentSaveMsgType = SaveMessageType.Return;

            PlayerUIManager.UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"], true).ShowMessage(
                UIHelper.getString(317), _OnClickOK, _OnClickCancel, MessageTipType.Default);
        }
        else
        {
            OnReturn();

            // While the newcomer tutorial is running, leaving the screen marks the current
            // teaching step as finished.
            if (!TSingleton<NewComerSystem>.GetInstance().TeachIsEnd)
            {
                TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh = true;
            }
        }
    }

    void _ShowWarnWhenSwitch()
    {
        // Checks again before prompting. When nothing is unsaved, this does nothing and the
        // pending SwitchPage is not applied.
        if (IsShowSaveSetting())
        {
            CurrentSaveMsgType = SaveMessageType.Switch;

            PlayerUIManager.UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"], true).ShowMessage(
                UIHelper.getString(317), _OnClickOK, _OnClickCancel, MessageTipType.Default);
        }
    }

    bool IsShowSaveSetting()
    {
        // Unsaved equip edits are detected by a non-null temporary equip array in the equip
        // manager. They count only while the Equip page is shown.
        if ((CurrentPage == GemPage.Equip) && (TSingleton<GemSystem>.GetInstance().equipMgr.tempEquipArray != null))
        {
            return true;
        }

        return false;
    }

    void _OnClickOK()
    {
        // Sends the save request for the current page before the deferred return or tab switch
        // runs.
        TSingleton<GemSystem>.GetInstance().equipMgr.RequestUpdateGemPageSetting(currentPageID);

        if (CurrentSaveMsgType == SaveMessageType.Return)
        {
            OnReturn();
        }
        else if (CurrentSaveMsgType == SaveMessageType.Switch)
        {
            SetState(SwitchPage);
        }

        if (!TSingleton<NewComerSystem>.GetInstance().TeachIsEnd)
        {
            TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh = true;
        }
    }

    void _OnClickCancel()
    {
        // Discards the edits for the current page, then runs the same deferred action as OK.
        TSingleton<GemSystem>.GetInstance().equipMgr.CancelModify(currentPageID);

        if (CurrentSaveMsgType == SaveMessageType.Return)
        {
            OnReturn();
        }
        else if (CurrentSaveMsgType == SaveMessageType.Switch)
        {
            SetState(SwitchPage);
        }

        if (!TSingleton<NewComerSystem>.GetInstance().TeachIsEnd)
        {
            TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh = true;
        }
    }

    void _InitWhenShow()
    {
        // The start page comes from the jump-state manager. When PolishColse is set, a Polish
        // request falls back to PageList.
        GemPage gemPage = TSingleton<UIJumpStateManager>.GetInstance().gemInitPanel;
        if (UserData.GetInstance().PolishColse && gemPage == GemPage.Polish)
        {
            gemPage = GemPage.PageList;
        }

        SetGemPage(gemPage);
        // Unity cannot start a coroutine on an inactive object, so the delayed refresh starts only
        // when the panel is active in the hierarchy.
        if (gameObject.activeInHierarchy)   StartCoroutine("DelayFreshUI");
        // Red-point state is computed again on each Show, and again after every successful equip
        // change through OnEquipOK.
        CheckAllGemPage();
    }

    void _ResetWhenHide()
    {
        // None has no panels, so only the exit of the current page has an effect.
        SetState(GemPage.None);
    }

    void _Init()
    {
        _InitComponent();
        _bInit = true;

        AddListener();

        //请求天赋信息
        TSingleton<TalentSystem>.GetInstance().RequestPlayerTalentInfo();
    }
    
    void _InitComponent()
    {
        Transform trans = transform;

		GameObject btn = UITools.GetUIGameObject(trans, "Anchor_Left/Menu/Button_Upgrade");
		// The Upgrade button is hidden whenever PolishColse is set.
		UITools.SetActive(btn, !UserData.GetInstance ().PolishColse);

        btn = UITools.GetUIGameObject(trans, "Anchor_Left/Menu/Button_Prepare");
        // The Prepare button is shown only while bit 0 of PrepareBattleIsOpen is clear. For
        // example, a value of 2 shows it and 3 hides it.
        UITools.SetActive(btn, ( UserData.GetInstance().PrepareBattleIsOpen & 0x01 ) == 0);

        GameObject returnBtn = trans.Find("Anchor_TopRight/Button_Return").gameObject;
        if (returnBtn != null)
        {
            UIEventListener.Get(returnBtn).onClick = _OnClickReturn;
        }

        mMenuAnimation = trans.Find("Anchor_Left/Menu").animation;

        mTalentRedPoint = UITools.GetUIGameObject(trans, "Anchor_Left/Menu/Button_Talent/Warn");
        mGemEquipRedPoint = UITools.GetUIGameObject(trans, "Anchor_Left/Menu/Button_Inlay/Warn");
        
        // All menu buttons share one click handler, which finds the clicked button by its name.
        if (mMenuItemsList != null)
        {
            for (int i = 0; i < mMenuItemsList.Length; i++)
            {
                UIEventListener.Get(mMenuItemsList[i]).onClick = _OnSelectMenuItem;
            }
        }
    }

    void AddListener()
    {
        // These listeners are removed in OnDestroy, not in Hide, so they keep running while the
        // panel is hidden.
        TSingleton<TalentSystem>.GetInstance().hasCanActiveTalentNotifier.AddListener(OnNotifyCanActiveTalent);
        GemEquipMgr equipMgr = TSingleton<GemSystem>.GetInstance().equipMgr;
        equipMgr.onModifyOK += OnEquipOK;

    }

    void RemoveListener()
    {
        removeNewTeachEvent();
        TSingleton<TalentSystem>.GetInstance().hasCanActiveTalentNotifier.RemoveListener(OnNotifyCanActiveTalent);
        GemEquipMgr equipMgr = TSingleton<GemSystem>.GetInstance().equipMgr;
        equipMgr.onModifyOK -= OnEquipOK;
    }

    void _OnSelectMenuItem(GameObject go)
    {
        int index = GetMenuIndex(go);
        OnSelectMenuItem(index);
    }

    void OnSelectMenuItem(int index)
    {
        // The first menu item switches at once, even with unsaved equip edits. Other items ask
        // first when IsShowSaveSetting is true, keeping the target in SwitchPage.
        GemPage gemPage = (GemPage)(index + 1);
        if (index == 0)
        {
            SetState(gemPage);
        }
        else if (IsShowSaveSetting())
        {
            SwitchPage = gemPage;
            _ShowWarnWhenSwitch();
        }
        else
        {
            SetState(gemPage);
        }
        // The clicked item is highlighted at once, even when the page switch is still waiting on
        // the save dialog.
        _SetMenuItemState(index);
    }

    /// <summary>
    /// Buttons are matched by name, so their names must be unique. An unknown button or a missing
    /// list returns 0, the first menu item.
    /// </summary>
    int GetMenuIndex(GameObject go)
    {
        if (mMenuItemsList == null)
        {
            return 0;
        }

        for (int i = 0; i < mMenuItemsList.Length; i++)
        {
            if (mMenuItemsList[i].name == go.name)
            {
                return i;
            }
        }

        return 0;
    }

    void _SetMenuItemState(int index)
    {
        // Out-of-range indices are ignored, such as -1 from a page value of 0. Only the chosen
        // item gets IsSelected set, and no other item is cleared here.
        if (mMenuItemsList != null && mMenuItemsList.Length > index && index >= 0)
        {
            CommonHighLight commonHighLight = mMenuItemsList[index].GetComponent<CommonHighLight>();
            if (commonHighLight != null)
            {
                commonHighLight.IsSelected = true;
            }
        }
    }

    IEnumerator DelayFreshUI()
    {
        // Waits until the end of the frame so the refresh runs after the newly shown sub-panels
        // have been laid out.
        yield return new WaitForEndOfFrame();
        UIHelper.FreshUI(this.transform);
    }

    /// <summary>
    /// Only the current flag drives the talent red point. The previous value is not used.
    /// </summary>
    void OnNotifyCanActiveTalent(bool bCur, bool bLast)
    {
        UITools.SetActive(mTalentRedPoint, bCur);
    }

    void OnEquipOK(int pageId)
    {
        CheckAllGemPage();
    }

    /// <summary>
    /// The inlay red point lights up when an open, empty slot on any page can take an owned gem of
    /// the slot's type that is not already equipped on that page. For example, page 3 with such a
    /// slot and a gem whose equipPageList is [1] turns it on.
    /// </summary>
    void CheckAllGemPage()
    {
        // Starts true and becomes false on the first usable gem found. The red point shows the
        // negated value.
        bool mhasNoEquip = true;
        List<GemPageInfo> pageInfoArray = TSingleton<GemSystem>.GetInstance().pageMgr.pageList;
        for (int i = 0; i < pageInfoArray.Count; i++)
        {
            GemPageInfo pageInfo = pageInfoArray[i];
            if (pageInfo != null)
            {
                for (int j = 0; j < pageInfo.slotArray.Length; j++)
                {
                    if ((pageInfo.slotArray[j].slotState.state == GemPageSlotStateInfo.SlotState.Open)
                        && (pageInfo.slotArray[j].equipInstanceID == 0))
                    {
                        List<GemInstanceItemInfo> instanceItemList = TSingleton<GemSystem>.GetInstance().itemMgr.GetInstanceItemInfoList(pageInfo.slotArray[j].canEquipType);
                        if (instanceItemList != null && instanceItemList.Find(data => { return !data.equipPageList.Contains(pageInfo.pageID); }) != null)
                        {
                            mhasNoEquip = false;
                            // The break ends only the slot loop for this page. Later pages are
                            // still scanned, even though the result can no longer change.
                            break;
                        }
                    }
                }

            }
        }

        UITools.SetActive(mGemEquipRedPoint, !mhasNoEquip);
    }

    /// <summary>
    /// Back steps inside the screen first: Equip returns to PageList and BatchFusion to Fusion.
    /// PageList and all other pages leave the screen. They change the game state to the stored
    /// return state and re-enter MenuPanel if it exists.
    /// </summary>
    void OnReturn()
    {
        switch (CurrentPage)
        {
            case GemPage.Equip:
                {
                    SetGemPage(GemPage.PageList);
                    break;
                }

            case GemPage.BatchFusion:
                {
                    SetGemPage(GemPage.Fusion);
                    break;
                }

            case GemPage.PageList:
                {
                    TSingleton<GameStateManager>.GetInstance().ChangeState(TSingleton<UIJumpStateManager>.GetInstance().gemReturnState);
                    if (PlayerUIManager.UIManager.Instance.GetPanelWithType<MenuPanel>() != null)
                    {
                        PlayerUIManager.UIManager.Instance.GetPanel<MenuPanel>().OnEnterState();
                    }
                    break;
                }
            default:
                {
                    TSingleton<GameStateManager>.GetInstance().ChangeState(TSingleton<UIJumpStateManager>.GetInstance().gemReturnState);
                    if (PlayerUIManager.UIManager.Instance.GetPanelWithType<MenuPanel>() != null)
                    {
                        PlayerUIManager.UIManager.Instance.GetPanel<MenuPanel>().OnEnterState();
                    }
                    break;
                }
        }
    }

    public void SetGemPage(GemPage page)
    {
        SetState(page);

        GemPage menu = page;
        // Equip has no menu button of its own, so its parent PageList item is highlighted. The
        // item index is the page value minus 1.
        if (menu == GemPage.Equip) menu = GemPage.PageList;
        _SetMenuItemState((int)menu - 1);
    }

    /// <summary>
    /// Asking for the current page again does nothing, so no panel is shown twice. Exit runs before
    /// enter, and CurrentPage is updated only after both.
    /// </summary>
    public void SetState(GemPage page)
    {
        if (CurrentPage == page)
        {
            return;
        }

        _OnExit(CurrentPage);
        _OnEnter(page);
        CurrentPage = page;
    }

    /// <summary>
    /// Each page fetches its panels through the UI manager and shows them. Equip and Upgrade share
    /// GemListPanel in different list modes, and None shows nothing.
    /// </summary>
    void _OnEnter(GemPage state)
    {
        switch (state)
        {
            case GemPage.None:
                {
                    break;
                }

            case GemPage.PageList:
                {
                    GemPagePanel panel = PlayerUIManager.UIManager.Instance.GetPanel<GemPagePanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["GemPagePanel"], true);
                    panel.Show();
                    break;
                }

            case GemPage.Equip:
                {
                    GemListPanel mGemListPanel = PlayerUIManager.UIManager.Instance.GetPanel<GemListPanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["GemListPanel"], true);
                    if (mGemListPanel != null)
                    {
                        // The page ID is set before Show, so the list opens filtered for the page
                        // being edited.
                        mGemListPanel.equipPageID = currentPageID;
                        mGemListPanel.Show(GemListPanel.ListType.Equip);
                    }

                    GemEquipPanel GemEquipPanel = PlayerUIManager.UIManager.Instance.GetPanel<GemEquipPanel>(UIPrefabManager.UIDefine["GemEquipPanel"], true);
                    // The equip panel gets the same static page ID that the save and cancel
                    // requests use.
                    GemEquipPanel.Show(currentPageID);
                    break;
                }
            case GemPage.Upgrade:
                {
                    GemListPanel mGemListPanel = PlayerUIManager.UIManager.Instance.GetPanel<GemListPanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["GemListPanel"], true);
                    mGemListPanel.Show(GemListPanel.ListType.Upgrade);

                    GemUpgradePanel mGemUpgradePanel = PlayerUIManager.UIManager.Instance.GetPanel<GemUpgradePanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["GemUpgradePanel"], true);
                    // Uses whatever upgradeGemInstanceID was set before the switch to Upgrade.
                    mGemUpgradePanel.Show(upgradeGemInstanceID);
                    break;
                }
            case GemPage.Decompose:
                {
                    GemDecomposePanel mGemDecomposePanel = PlayerUIManager.UIManager.Instance.GetPanel<GemDecomposePanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["GemDecomposePanel"], true);
                    mGemDecomposePanel.Show();

                    break;
                }
            case GemPage.Recommend:
                {
                    GemRecommendPanel mGemRecommendPanel = PlayerUIManager.UIManager.Instance.GetPanel<GemRecommendPanel>(UIPrefabManager.UIDefine["GemRecommendPanel"], true);
                    mGemRecommendPanel.Show();
                    break;
                }
            case GemPage.Fusion:
                {
                    GemFusionPanel panel = PlayerUIManager.UIManager.Instance.GetPanel<GemFusionPanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["FusionPrefab"], true);
                    panel.Show();
                    break;
                }
            case GemPage.Polish:
                {
                    GemPolishPanel panel = PlayerUIManager.UIManager.Instance.GetPanel<GemPolishPanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["PolishPrefab"], true);
                    panel.Show();
                    break;
                }
            case GemPage.Talent:
                {
                    TalentPanel panel = PlayerUIManager.UIManager.Instance.GetPanel<TalentPanel>(UIPrefabManager.UIDefine["TalentPanel"], true);
                    panel.Show();
                    break;
                }
            case GemPage.BatchFusion:
                {
                    GemBatchFusionPanel panel = PlayerUIManager.UIManager.Instance.GetPanel<GemBatchFusionPanel>(UIPrefabManager.UIDefine["GemBatchFusionPanel"], true);

                    panel.Show();
                    break;
                }
			case GemPage.PrepareBattle:
				{
				PrepareBattlePanel panel = PlayerUIManager.UIManager.Instance.GetPanel<PrepareBattlePanel>(UIPrefabManager.UIDefine["PrepareBattlePanel"], true);
				panel.Show();
				break;
				}
            case GemPage.WeaponRebuild:
                {
                    StoreWeaponPanel panel = PlayerUIManager.UIManager.Instance.GetPanel<StoreWeaponPanel>(UIPrefabManager.UIDefine["ExtraPowerWeaponRebuildPanel"], true);

                    panel.Show();
                    break;
                }
        }
    }

    /// <summary>
    /// Hides the panels that _OnEnter showed for the same page. When a page is added, both switches
    /// must list it for its panels to open and close.
    /// </summary>
    void _OnExit(GemPage state)
    {
        switch (state)
        {
            case GemPage.None:
                {
                    break;
                }

            case GemPage.PageList:
                {
                    PlayerUIManager.UIManager.Instance.GetPanel<GemPagePanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["GemPagePanel"], true).Hide();
                    break;
                }

            case GemPage.Equip:
                {
                    PlayerUIManager.UIManager.Instance.GetPanel<GemListPanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["GemListPanel"], true).Hide();
                    PlayerUIManager.UIManager.Instance.GetPanel<GemEquipPanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["GemEquipPanel"], true).Hide();
                    break;
                }
            case GemPage.Upgrade:
                {
                    PlayerUIManager.UIManager.Instance.GetPanel<GemListPanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["GemListPanel"], true).Hide();
                    PlayerUIManager.UIManager.Instance.GetPanel<GemUpgradePanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["GemUpgradePanel"], true).Hide();
                    break;
                }
            case GemPage.Decompose:
                {
                    PlayerUIManager.UIManager.Instance.GetPanel<GemDecomposePanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["GemDecomposePanel"], true).Hide();
                    break;
                }
            case GemPage.Recommend:
                {
                    PlayerUIManager.UIManager.Instance.GetPanel<GemRecommendPanel>(UIPrefabManager.UIDefine["GemRecommendPanel"], true).Hide();
                    break;
                }
            case GemPage.Fusion:
                {
                    PlayerUIManager.UIManager.Instance.GetPanel<GemFusionPanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["FusionPrefab"], true).Hide();
                    break;
                }
            case GemPage.Polish:
                {
                    PlayerUIManager.UIManager.Instance.GetPanel<GemPolishPanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["PolishPrefab"], true).Hide();
                    break;
                }

            case GemPage.Talent:
                {
                    PlayerUIManager.UIManager.Instance.GetPanel<TalentPanel>(UIPrefabManager.UIDefine["TalentPanel"], true).Hide();
                    break;
                }

            case GemPage.BatchFusion:
                {
                    PlayerUIManager.UIManager.Instance.GetPanel<GemBatchFusionPanel>(UIPrefabManager.UIDefine["GemBatchFusionPanel"], true).Hide();
                    break;
                }
			case GemPage.PrepareBattle:
				{
				PlayerUIManager.UIManager.Instance.GetPanel<PrepareBattlePanel>(UIPrefabManager.UIDefine["PrepareBattlePanel"], true).Hide();
				break;
				}
            case GemPage.WeaponRebuild:
                {
                PlayerUIManager.UIManager.Instance.GetPanel<StoreWeaponPanel>(UIPrefabManager.UIDefine["ExtraPowerWeaponRebuildPanel"], true).Hide();
                    break;
                }
        }
    }

    /// <summary>
    /// Both teaching events are registered in Awake and removed only through RemoveListener in
    /// OnDestroy.
    /// </summary>
    private void addNewTeachEvent()
    {
        TSingleton<NewComerSystem>.GetInstance().AddEventListener(NewComerSystem.NewComerTeachEventType.TabHallMenuPintu_Back, GetInSetPanelBackButton);
        TSingleton<NewComerSystem>.GetInstance().AddEventListener(NewComerSystem.NewComerTeachEventType.PintuPanelBackButton_Click, ClickInSetPanelBackButton);
    }

    private void removeNewTeachEvent()
    {
        TSingleton<NewComerSystem>.GetInstance().RemoveEventListener(NewComerSystem.NewComerTeachEventType.TabHallMenuPintu_Back, GetInSetPanelBackButton);
        TSingleton<NewComerSystem>.GetInstance().RemoveEventListener(NewComerSystem.NewComerTeachEventType.PintuPanelBackButton_Click, ClickInSetPanelBackButton);
    }

    private void ClickInSetPanelBackButton(object obj)
    {
        // Handles a tutorial click on the borrowed back button. It moves the button back under its
        // stored parent, toggles it off and on, clears the teaching panel's target, then takes the
        // normal return path.
        NewComerTeachPanel panel = PlayerUIManager.UIManager.Instance.GetPanelWithType<NewComerTeachPanel>();
        ((GameObject)obj).transform.parent = panel.TargetButtonSourceParent;
        ((GameObject)obj).SetActive(false);
        ((GameObject)obj).SetActive(true);

        panel.TargetButton = null;
        panel.TargetButtonSourceParent = null;
        _OnClickReturn((GameObject)obj);
    }

    private void GetInSetPanelBackButton(object obj)
    {
        // Lends the real return button to the teaching panel. It stores the button's parent, moves
        // the button under the object sent with the event and marks it as the target.
        // ClickInSetPanelBackButton later moves it back.
        Transform BackButton = this.transform.Find("Anchor_TopRight/Button_Return").gameObject.transform;

        NewComerTeachPanel panel = PlayerUIManager.UIManager.Instance.GetPanelWithType<NewComerTeachPanel>();
        panel.TargetButtonSourceParent = BackButton.parent;
        BackButton.parent = ((GameObject)obj).transform;

        panel.TargetButton = BackButton.gameObject;
    }
}
