/*
 * Runs the observer and replay control panel: camera auto-focus, fog-of-war toggles, a row of hero
 * items for each team, and, in record playback, a quit button and a sliding schedule panel. Awake
 * copies scene references from XDataObOperatePanel, resolves the child buttons in Init, and
 * subscribes to level and record events; OnDestroy removes each of those subscriptions. When the
 * level reports it is fully loaded, InitCompnent wires the click handlers and builds one
 * BattleHeroItem per player slot, with team 1 on the left root and team 2 on the right. Focus,
 * record-reset and record-error events then update those items or show a message box.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PlayerUIManager;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.GameLogic.ConcreteController;
using selneRo.GameLogic.ConcreteController.CameraController;
using selneRo.GameLogic.Others;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.RemoteScript;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.GameLogic.Others.CharactorInfoSystem;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.OB;
using selneRo;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.UIScript;


public class ObOperatePanel : NGUIBasePanel
{
    /// <summary>
    /// Upper bound on playerIndex in InitPlayerInfo: indices 0 to 4 are accepted, and any other
    /// index returns without creating an item.
    /// </summary>
    private const int TeamPlayersMaxNum = 5;

    /// <summary>
    /// Container whose child named "Auto" becomes button_AutoButton in Init.
    /// </summary>
    GameObject button_Auto = null;//跟随焦点
    GameObject quitMask = null;
    /// <summary>
    /// Container holding the children "Shadow" and "Returm", which Init resolves into the fog-on
    /// and fog-off buttons.
    /// </summary>
    GameObject button_Shadow = null;//迷雾
    UnityEngine.GameObject button_AutoButton = null;//跟随焦点
    UnityEngine.GameObject button_ShadowButton = null;//开雾
    UnityEngine.GameObject button_ShadowOffButton = null;
    UnityEngine.GameObject button_QuitButton = null;
    UnityEngine.GameObject obj_obSchedulePanel = null;
    UnityEngine.Animation m_obSchedulePanelAnimation = null;

    UnityEngine.GameObject obj_scheduleOffButton = null;





    /// <summary>
    /// Flipped on each click of the schedule toggle before a direction is chosen; it starts false,
    /// so the first click pushes the panel in.
    /// </summary>
    private bool SchedulePanelIsOpen = false;
    Transform leftHeroRoot = null;
    Transform rightHeroRoot = null;
    public GameObject battleHeroRightPrefab = null;
    public GameObject battleHeroLeftPrefab = null;
    /// <summary>
    /// Every BattleHeroItem created by InitPlayerInfo, left and right teams together; used by the
    /// focus highlight and by record reset.
    /// </summary>
    private List<BattleHeroItem> heroItemList = new List<BattleHeroItem>();
    private int heroItemId = 0;
    UIWidget button_AutoWidget = null;
    private KeyCode[] FocusKeyCode;
    // Use this for initialization
    void Awake()
    {
        // Scene references come from XDataObOperatePanel on the same GameObject; Init searches
        // under button_Auto and button_Shadow, so the copy has to happen first.
        XDataObOperatePanel xOperatePanel = gameObject.GetComponent<XDataObOperatePanel>();
        if (xOperatePanel != null)
        {
            button_Auto = xOperatePanel.button_Auto;
            button_Shadow = xOperatePanel.button_Shadow;
            leftHeroRoot = xOperatePanel.leftHeroRoot;
            quitMask = xOperatePanel.QuitMask;
            rightHeroRoot = xOperatePanel.rightHeroRoot;
            button_QuitButton = xOperatePanel.battleQuitButton;
            battleHeroRightPrefab = xOperatePanel.battleHeroRightPrefab;
            battleHeroLeftPrefab = xOperatePanel.battleHeroLeftPrefab;
            obj_obSchedulePanel = xOperatePanel.ObSchedulePanel;
            m_obSchedulePanelAnimation = xOperatePanel.ObSchedulePanelAnimation;
            obj_scheduleOffButton = xOperatePanel.obj_ScheduleOffButton;
        }
        Init();
        // InitCompnent runs once the level reports everything loaded; each listener added here is
        // removed again in OnDestroy.
        LevelInfoManager.GetInstance().m_AllLoaded.AddListener(InitCompnent);
        LevelEventManager.GetInstance().AddEventListener(LevelEventDefine.LOAD_SHOP_LIST, iniForgButton);

        LevelEventManager.GetInstance().AddEventListener(LevelEventDefine.SetFocusToActorDone, _OnSetFocusToActorDone);
        OBRecordSystem.GetInstance().AddEventListener(eRecordEvent.RecordError, showError);
        OBRecordSystem.GetInstance().AddEventListener(eRecordEvent.RecordReset, OnRecordReset);
    }

    private void iniForgButton(object sender, EventArgs e)
    {
        // With fog of war, both fog buttons are activated and button_ShadowClick then turns fog
        // on, which hides the "Shadow" button again and leaves only the off button visible.
        // Without fog, both stay hidden.
        if (LevelInfoManager.GetInstance().FogOfWar == true)
        {
            button_ShadowButton.SetActive(true);
            button_ShadowOffButton.SetActive(true);
            button_ShadowClick(button_ShadowButton);                
        }
        else
        {
            button_ShadowButton.SetActive(false);
            button_ShadowOffButton.SetActive(false);
        }
    }
    private void Init()
    {
        // The quit button and schedule panel are only set up in record playback mode; in other
        // modes they keep their prefab state.
        if (OBRecordSystem.GetInstance().CheckMode(OBRecordSystem.eRecordMode.RecordPlayMode))
        {
            initVideoComponent();
        }
        button_AutoButton = button_Auto.transform.FindChild("Auto").gameObject;
        if (button_AutoButton != null)
        {
            button_AutoWidget = button_AutoButton.GetComponent<UIWidget>();
        }
        button_ShadowButton = button_Shadow.transform.FindChild("Shadow").gameObject;
        button_ShadowOffButton = button_Shadow.transform.FindChild("Returm").gameObject;
    }

    private void initVideoComponent()
    {
        button_QuitButton.SetActive(true);
        // The schedule panel is shown and its toggle wired only when IsLoadingToEnd reports true;
        // otherwise the panel stays hidden with no handler.
        if (OBRecordSystem.GetInstance().IsLoadingToEnd() == true)
        {
            obj_obSchedulePanel.SetActive(true);
            UIEventListener.Get(obj_scheduleOffButton).onClick = onClickScheduleOffButton;
        }
        else
        {
            obj_obSchedulePanel.SetActive(false);
        }
        if (button_QuitButton)
        {
            // Clicking quit activates quitMask, so the mask starts hidden here.
            UIEventListener.Get(button_QuitButton).onClick = onClickQuit;
            quitMask.SetActive(false);
        }
    }

    private void onClickScheduleOffButton(GameObject go)
    {
        // The flag is flipped first, so true here means the panel is now opening and false means
        // it is closing.
        SchedulePanelIsOpen = !SchedulePanelIsOpen;
        if (SchedulePanelIsOpen)
        {
            StartCoroutine(pushSchedulePanel());
        }
        else
        {
            StartCoroutine(popSchedulePanel());
        }
    }
    IEnumerator pushSchedulePanel()
    {
        // While the panel is pushed in, the quit, auto and both fog buttons are hidden so they do
        // not show over it; the clip then plays forward at speed 1, and the zero-second yield only
        // ends the coroutine.
        button_QuitButton.SetActive(false);
        button_AutoButton.SetActive(false);
        button_ShadowButton.SetActive(false);
        button_ShadowOffButton.SetActive(false);
        //动画部分
        m_obSchedulePanelAnimation["ObscheduleAnimation"].speed = 1;
        m_obSchedulePanelAnimation.Play("ObscheduleAnimation");
        yield return new WaitForSeconds(0);
    }
    IEnumerator popSchedulePanel()
    {
        //动画部分
        m_obSchedulePanelAnimation["ObscheduleAnimation"].speed = -1;
        m_obSchedulePanelAnimation.Play("ObscheduleAnimation");
        float waittingTime = m_obSchedulePanelAnimation.GetClip("ObscheduleAnimation").length;
        yield return new WaitForSeconds(waittingTime);
        button_QuitButton.SetActive(true);
        button_AutoButton.SetActive(true);
        button_ShadowButton.SetActive(!ObserverController.instance.EnableFOW);
        button_ShadowOffButton.SetActive(ObserverController.instance.EnableFOW);
    }

    void onClickQuit(GameObject go)
    {
        // The mask is shown first and sibling UI is destroyed before the state change, so nothing
        // else on screen reacts while leaving.
        quitMask.SetActive(true);
        DestroyOther();
        CapitulateSystem.GetInstance().Dispose();
        EasyTouch.ClearEvent();
        // LoadingLevelConfig.to_view picks the state reached after CommLoading: HomeCity when
        // offline, MMOWorld otherwise.
        if (RemoteManager.GetInstance().OffLine == true)
        {
            LoadingLevelConfig.to_view = GameState.HomeCity;
        }
        else
        {
            LoadingLevelConfig.to_view = GameState.MMOWorld;
        }
        GameStateManager.GetInstance().ChangeState(GameState.CommLoading);
        RemoteManager.GetInstance().DisposeCombatServer();
        RemoteManager.GetInstance().PingCombatServer();
        //If video is playing, we should stop record
        if (LevelInfoManager.GetInstance().videoRecordState == VideoRecordState.Playing && SysServer.IsRecording())
        {
            SysServer.StopRecord();
        }

        // Last step of quitting: the character base info is requested again after the combat
        // server calls.
        CharInfoSystem.GetInstance().RequestCharBaseInfo();
    }

    void InitCompnent(bool bCur, bool bLast)
    {
        if (button_AutoButton != null)
        {
            // onClick is assigned rather than added, so running this handler again replaces the
            // earlier handlers instead of stacking them.
            UIEventListener.Get(button_AutoButton).onClick = button_AutoClick;
        }
        if (button_ShadowButton != null)
        {
            UIEventListener.Get(button_ShadowButton).onClick = button_ShadowClick;
        }
        if (button_ShadowOffButton != null)
        {
            UIEventListener.Get(button_ShadowOffButton).onClick = button_ShadowOffButtonClick;
        }

        if (bCur)
        {
            // For each index below the integer value of PlayerNumberMode, one team 1 item goes on
            // the left and one team 2 item on the right. With a value of 3, indices 0, 1 and 2 are
            // built.
            for (int playerIndex = 0; playerIndex < (int)CombatDataRemoteManager.GetInstance().PlayerNumberMode; playerIndex++)
            {
                InitPlayerInfo(1, playerIndex, true);
                InitPlayerInfo(2, playerIndex, false);

                UIGrid uigridLeft = leftHeroRoot.GetComponent<UIGrid>();
                UIGrid uigridRight = rightHeroRoot.GetComponent<UIGrid>();

                // Both UIGrids are enabled only on the last index, so they lay out after every
                // child of the loop has been added.
                if (playerIndex == (int)CombatDataRemoteManager.GetInstance().PlayerNumberMode - 1)
                {
                    if (uigridLeft != null)
                    {
                        uigridLeft.enabled = true;
                    }

                    if (uigridRight != null)
                    {
                        uigridRight.enabled = true;
                    }

                }

            }
        }


    }

    /// <summary>
    /// Each hero item of the lists forgets its unit when a record starts again.
    /// </summary>
    private void OnRecordReset(object sender, System.EventArgs p)
    {
        foreach (var item in heroItemList)
        {
            item.ResetActor();
        }
    }

    /// <summary>
    /// Every sibling of this panel under the same parent is destroyed immediately. The panel itself
    /// is kept. Iterates backwards, as each destroy removes the child at once and shifts later indices.
    /// </summary>
    private void DestroyOther()
    {
        if (this.transform.parent != null)
        {
            for (int i = this.transform.parent.childCount - 1; i >= 0; i--)
            {
                if (this.transform.parent.GetChild(i) != this.transform)
                {
                    DestroyImmediate(this.transform.parent.GetChild(i).gameObject);
                }
            }
        }
    }

    void button_AutoClick(GameObject go)
    {
        if (ObserverController.instance != null)
        {
            // Turn on/off observer auto focus feature
            ObserverController.instance.AutoFocus = !ObserverController.instance.AutoFocus;

            // Visual feedback for auto focus button
            if (button_AutoWidget != null)
            {
                // The button is dimmed to 0.4 alpha while auto focus is on and restored to 0.9
                // when it is off.
                button_AutoWidget.alpha = ObserverController.instance.AutoFocus ? 0.4f : 0.9f;
            }
        }
    }

    void button_ShadowClick(GameObject go)
    {
        if (ObserverController.instance != null)
        {
            // Turning fog on hides the on button and shows the off button;
            // button_ShadowOffButtonClick does the reverse, so only the button that undoes the
            // current state is visible.
            ObserverController.instance.EnableFOW = true;
            if (button_ShadowButton != null)
            {
                button_ShadowButton.SetActive(false);
            }
            if (button_ShadowOffButton != null)
            {
                button_ShadowOffButton.SetActive(true);
            }
        }
    }

    void button_ShadowOffButtonClick(GameObject go)
    {

        if (ObserverController.instance != null)
        {
            ObserverController.instance.EnableFOW = false;
            if (button_ShadowButton != null)
            {
                button_ShadowButton.SetActive(true);
            }
            if (button_ShadowOffButton != null)
            {
                button_ShadowOffButton.SetActive(false);
            }
        }
    }

    private void _OnSetFocusToActorDone(object sender = null, EventArgs param = null)
    {
        // If sender is not a DynamicCharactor, actor is null and no item changes. Otherwise each
        // item whose unit has the same OwnerID is activated and every other item with a unit is
        // deactivated; items without a unit are left alone.
        DynamicCharactor actor = sender as DynamicCharactor;
        for (int i = 0; i < heroItemList.Count; i++)
        {
            if (heroItemList[i].m_actor != null && actor != null)
            {
                heroItemList[i].ActiveItem(heroItemList[i].m_actor.OwnerID == actor.OwnerID);
            }
        }
    }

    private void InitPlayerInfo(int teamId, int playerIndex, bool bLeft)
    {
        if (playerIndex < 0 || playerIndex >= TeamPlayersMaxNum)
            return;

        CombatTeamInfo teamInfo = null;
        // Returns when the team lookup fails or the team has too few characters. A team of 2
        // characters with playerIndex 2 creates no item.
        if (!CombatDataRemoteManager.GetInstance().GetTeamInfo(teamId, out teamInfo)
            || teamInfo.teamCharList.Count <= playerIndex)
        {
            return;
        }

        CombatCharInfo charInfo = teamInfo.teamCharList[playerIndex];
        if (charInfo == null)
        {
            return;
        }

        if (bLeft)
        {
            if (leftHeroRoot != null && battleHeroLeftPrefab)
            {
                // The prefab is instantiated under the left root and renamed to the prefab's name.
                // The item only enters heroItemList when it carries a BattleHeroItem, initialised
                // with this slot's character and team id.
                GameObject go = NGUITools.AddChild(leftHeroRoot.gameObject, battleHeroLeftPrefab);

                if (go != null)
                {
                    go.name = battleHeroLeftPrefab.name;
                }
                BattleHeroItem item = go.GetComponent<BattleHeroItem>();
                if (item != null)
                {
                    item.InitDataInfo(charInfo, teamId);
                    heroItemList.Add(item);
                }
            }

        }
        else
        {
            // Mirrors the left branch, using the right root and the right-hand prefab.
            if (rightHeroRoot != null && battleHeroRightPrefab)
            {
                GameObject go = NGUITools.AddChild(rightHeroRoot.gameObject, battleHeroRightPrefab);

                if (go != null)
                {

                    go.name = battleHeroRightPrefab.name;

                }

                BattleHeroItem item = go.GetComponent<BattleHeroItem>();
                if (item != null)
                {
                    item.InitDataInfo(charInfo, teamId);
                    heroItemList.Add(item);
                }

            }
        }

    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Removes each listener Awake and the constructor path added, so these singletons keep no
        // handlers of a destroyed panel.
        LevelEventManager.GetInstance().RemoveEventListener(LevelEventDefine.LOAD_SHOP_LIST, iniForgButton);
        LevelInfoManager.GetInstance().m_AllLoaded.RemoveListener(InitCompnent);

        LevelEventManager.GetInstance().RemoveEventListener(LevelEventDefine.SetFocusToActorDone, _OnSetFocusToActorDone);
        OBRecordSystem.GetInstance().RemoveEventListener(eRecordEvent.RecordError, showError);
        OBRecordSystem.GetInstance().RemoveEventListener(eRecordEvent.RecordReset, OnRecordReset);
    }

    private void showError(object sender, System.EventArgs e)
    {
        // Each error kind is mapped to a string id from UIHelper.getString and shown in a
        // MessageOKPanel. Unkonw and WriteFileError share one message, and any other value shows
        // nothing.
        switch (OBRecordSystem.GetInstance().RecordError)
        {
            case OBRecordSystem.eRecordError.Unkonw:
            case OBRecordSystem.eRecordError.WriteFileError:
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(6001), MessageTipType.Default);
                break;
            case OBRecordSystem.eRecordError.RecordFailTooSmall:
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(6002), MessageTipType.Default);
                break;
            case OBRecordSystem.eRecordError.RecordFailTooLarge:
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(6003), MessageTipType.Default);
                break;
            case OBRecordSystem.eRecordError.ReadFileError:
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(6004), MessageTipType.Default);
                break;
            case OBRecordSystem.eRecordError.VersionIncorrect:
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(6005), MessageTipType.Default);
                break;
            default:
                break;
        }
    }

    public override void Show()
    {
        base.Show();
    }

    public override bool Hide()
    {
        // Reports true whatever the base Hide returns.
        base.Hide();
        return true;
    }



    // Update is called once per frame
    void Update()
    {

    }
}
