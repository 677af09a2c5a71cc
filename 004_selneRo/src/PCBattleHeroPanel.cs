/*
 * Builds and drives the PC battle roster of hero portraits: once the level reports it has loaded,
 * one item per player slot is created under a left root for team 1 and a right root for team 2.
 * Each item is named with a slot number that encodes its side and its pair. Clicks on those items
 * and taps on scene characters share the select* fields and the focusActor/changeModelArgs state
 * to highlight a hero, open paired detail panels or move the observer camera. Level events keep
 * the highlight in step with camera focus, follow a model swap of the focused hero and restore
 * focus when the swapped model dies. Listeners added in Awake and InitCompnent are removed in
 * OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PlayerUIManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.GameLogic.ConcreteController.CameraController;
using CameraController = selneRo.GameLogic.ConcreteController.CameraController;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.DataManager;
using galvaTra.Audio;

/// <summary>
/// PC版战斗英雄接口
/// </summary>
public class PCBattleHeroPanel : NGUIBasePanel {
    /// <summary>
    /// Caps playerIndex in InitPlayerInfo to 0–4, so larger player-count modes still create no more
    /// than five items per side.
    /// </summary>
    private const int TeamPlayersMaxNum = 5;

    private Transform leftHeroRoot;
    private Transform rightHeroRoot;

    public GameObject leftHeroPrefab;
    public GameObject rightHeroPrefab;

    private List<PCBattleHeroItem> heroItemList;

    /// <summary>
    /// Static, so it is shared by every instance of the panel; ObjectTapFun sets it true whenever a
    /// tap hits a listed hero.
    /// </summary>
    public static bool bShowDetailPanel = true;

    /// <summary>
    /// Set true by a single-click selection and false by a double click; while true,
    /// _OnSetFocusToActorDone only moves the highlight if the observer camera is auto focusing.
    /// </summary>
    public bool ishowActiveItem = false;

    protected override void Awake()
    {
        // Scene references come from the XData component on the same object when it is present;
        // otherwise the serialized fields keep their values.
        XDataPCBattleHeroPanel xd = GetComponent<XDataPCBattleHeroPanel>();
        if (xd != null)
        {
            enabled = xd.enabled;
            leftHeroRoot = xd.leftHeroRoot;
            rightHeroRoot = xd.rightHeroRoot;
            leftHeroPrefab = xd.leftHeroPrefab;
            rightHeroPrefab = xd.rightHeroPrefab;
        }

        // Item creation is deferred to the level's all-loaded callback, InitCompnent, which reads
        // team data from CombatDataRemoteManager.
        selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager.GetInstance().m_AllLoaded.AddListener(InitCompnent);
		LevelEventManager.GetInstance().AddEventListener (LevelEventDefine.SetFocusToActorDone, _OnSetFocusToActorDone);
		LevelEventManager.GetInstance().AddEventListener (LevelEventDefine.ActorDead, BossDead);
		LevelEventManager.GetInstance().AddEventListener (LevelEventDefine.ChangeModel, _OnChangeModel);
        Init();
        
        // Cached for OtherItemClickFun, which parents the BattleOther panel under this transform.
        cachedTrans = transform;
        base.Awake();
    }
    private void InitCompnent(bool bCur, bool bLast) {
        // Only a true first argument builds the roster and hooks EasyTouch; the second argument is
        // ignored.
        if (bCur) {
            EasyTouch.On_SimpleTap += new EasyTouch.SimpleTapHandler(On_SimpleTap);
            EasyTouch.On_DoubleTap += new EasyTouch.DoubleTapHandler(On_DoubleTap);
            UIGrid leftHeroGrid = leftHeroRoot.GetComponent<UIGrid>();
            UIGrid rightHeroGrid = rightHeroRoot.GetComponent<UIGrid>();
            // Each pass adds team 1's slot i on the left and team 2's slot i on the right, so
            // items enter heroItemList interleaved: names 0, 1, 2, 3 and so on.
            for (int i = 0; i < (int)CombatDataRemoteManager.GetInstance().PlayerNumberMode; ++i)
            {
                InitPlayerInfo(1, i, true);
                InitPlayerInfo(2, i, false);
                // Both grids are repositioned once, on the last pass, after all their children
                // exist.
                if (i == (int)CombatDataRemoteManager.GetInstance().PlayerNumberMode - 1)
                {
                    if (leftHeroGrid != null)
                    {
                        leftHeroGrid.Reposition();
                    }
                    if (rightHeroGrid != null)
                    {
                        rightHeroGrid.Reposition();
                    }
                }
            }
        }
    }
    private void _OnSetFocusToActorDone(object sender = null, System.EventArgs param=null) {
        DynamicCharactor dc = sender as DynamicCharactor;
		// Compares the OwnerID of both actors rather than the actors themselves, and stops at the
		// first matching item.
		for (int i = 0; i < heroItemList.Count; ++i) {
            if (heroItemList[i].m_actor != null && dc != null && heroItemList[i].m_actor.OwnerID == dc.OwnerID)
            {
                // A manual single selection is kept in place unless the camera is in auto focus.
                if (!ishowActiveItem || (CameraController.ObserverController.instance != null && CameraController.ObserverController.instance.AutoFocus))
                {
                    heroItemList[i].ActiveItem();
                }
                break;
			}
		}
	}
    private PvpChangeModelArgs changeModelArgs = null;
    protected void _OnChangeModel(object sender, System.EventArgs e)
    {
        PvpChangeModelArgs arg = e as PvpChangeModelArgs;
        if (arg == null) return;
        // Only role id 43001 is handled, and only after a hero has been focused from this panel.
        if (arg.roleid != 43001) return;
        if (focusActor == null) return;
        // The swap is stored even when the focused hero is not its master, so ItemDoubleClickFun,
        // DoubleClickChoose and BossDead can redirect to the swapped instance later.
        changeModelArgs = new PvpChangeModelArgs();
        changeModelArgs.intanceid = arg.intanceid;
        changeModelArgs.masterid = arg.masterid;
        changeModelArgs.roleid = arg.roleid;
        if (focusActor.InstanceID != arg.masterid) return;
        // When the focused hero is the master, the camera is moved to the swapped instance.
        StartCoroutine(DelayShow());
    }
    IEnumerator DelayShow()
    {
        // The swapped instance is looked up only after the current frame has ended.
        yield return new WaitForEndOfFrame();
        DynamicCharactor t_Actor = DynamicCharactorMgr.GetInstance().FindCharactor(changeModelArgs.intanceid);
        CameraController.ObserverController.instance.FocusTo(t_Actor);
	}
	/// <summary>
	/// Runs for every ActorDead event, not only bosses: it plays a sound for the two dragon role
	/// ids and ends a stored model swap.
	/// </summary>
	private void BossDead(object sender, System.EventArgs e) {
		DeadEventArgs arg = e as DeadEventArgs;
        DynamicCharactor deadActor = DynamicCharactorMgr.GetInstance().FindCharactor(arg.iDeadActorID);
        if (deadActor.staticData.RoleID == PcBattleDragonPanel.largeDragonId)
        {
            AudioController.GetInstance().PlayAudio(4076);
        }
        else if (deadActor.staticData.RoleID == PcBattleDragonPanel.smallDragonId)
        {
            AudioController.GetInstance().PlayAudio(4075);
        }
        // When the swapped model dies, the camera returns to focusActor if that hero is the
        // master, and the stored swap is dropped in either case.
        if (changeModelArgs != null && deadActor.InstanceID == changeModelArgs.intanceid)
        {
            if (focusActor.InstanceID == changeModelArgs.masterid)
            {
                CameraController.ObserverController.instance.FocusTo(focusActor);
            }
            changeModelArgs = null;
        }
	}

    /// <summary>
    /// 初始化英雄的数据信息
    /// </summary>
    /// <param name="teamId"></param>
    private void InitPlayerInfo(int teamId, int playerIndex, bool bLeft)
    {
        // Out-of-range slots, missing team info, slots past the team's list and null entries are
        // skipped silently, so a side may end up with fewer items than the player mode.
        if (playerIndex < 0 || playerIndex >= TeamPlayersMaxNum) return;
        CombatTeamInfo teamInfo = null;
        if (!CombatDataRemoteManager.GetInstance().GetTeamInfo(teamId, out teamInfo)) return;
        if (teamInfo.teamCharList.Count <= playerIndex) return;
        CombatCharInfo charInfo = teamInfo.teamCharList[playerIndex];
        if (charInfo == null) return;

        if (bLeft)
        {
            if (leftHeroRoot != null)
            {
                GameObject go = NGUITools.AddChild(leftHeroRoot.gameObject, leftHeroPrefab);
                if(go != null)
                    go.name = (playerIndex * 2).ToString();
                PCBattleHeroItem heroItem = go.GetComponent<PCBattleHeroItem>();
                if (heroItem != null)
                {
                    heroItem.InitDataInfo(charInfo, teamId);
                    heroItemList.Add(heroItem);
                    // Click handlers are attached only when the prefab carries a PCBattleHeroItem,
                    // so every clickable item is also in heroItemList.
                    UIEventListener.Get(go).onClick = ItemClick;
                    UIEventListener.Get(go).onDoubleClick = ItemDoubleClick;
                }
            }
        }
        else
        {
            if (rightHeroRoot != null)
            {
                GameObject go = NGUITools.AddChild(rightHeroRoot.gameObject, rightHeroPrefab);
                if (go != null)
                {
                    // Right-side items are turned 180° about Y to mirror the left layout.
                    go.transform.localRotation = Quaternion.Euler(new Vector3(0, -180.0f, 0));
                    go.name = (2 * playerIndex + 1).ToString();
                }
                PCBattleHeroItem heroItem = go.GetComponent<PCBattleHeroItem>();
                if (heroItem != null)
                {
                    heroItem.InitDataInfo(charInfo, teamId);
                    heroItemList.Add(heroItem);
                    UIEventListener.Get(go).onClick = ItemClick;
                    UIEventListener.Get(go).onDoubleClick = ItemDoubleClick;

                }
            }
        }
    }

    private bool allShowDetailPanel = false;


    private void ItemClick(GameObject go)
    {
        int index = 0;
        // The item's name is its slot number from InitPlayerInfo; a name that is not a number is
        // ignored.
        if (!int.TryParse(go.name, out index)) return;

        if (this.heroItemList.Count <= 0) return;
        selectClickIndex = index;
        if (this.heroItemList == null || this.heroItemList.Count == 0) return;
        ItemClickFun();
    }

    private void ItemDoubleClick(GameObject go)
    {
        int index = 0;
        if (!int.TryParse(go.name, out index)) return;

        if (this.heroItemList.Count <= 0) return;

        selectClickIndex = index;
        if (this.heroItemList == null || this.heroItemList.Count == 0) return;
        ItemDoubleClickFun();
    }

    /// <summary>
    /// EasyTouch double taps are not acted on; double selection in the scene is detected by
    /// ObjectTapFun and DoubleClickChoose instead.
    /// </summary>
    private void On_DoubleTap(Gesture gesture)
    {
    }

    private void On_SimpleTap(Gesture gesture)
    {
        // Taps already consumed by NGUI, or made by the finger of any of the three joysticks, are
        // ignored.
        if (UICamera.UsedTouch || EasyJoystickNGUI.Instance("0").joystickIndex == gesture.fingerIndex || EasyJoystickNGUI.Instance("1").joystickIndex == gesture.fingerIndex || EasyJoystickNGUI.Instance("2").joystickIndex == gesture.fingerIndex) //UI操作的检测
            return;
        if (gesture.pickObject != null)
        {
            // The part after the first underscore of the picked name is read as an instance id,
            // e.g. "Body_12" gives 12; a name without an underscore closes both info panels, and
            // an unparsable id stays 0 and does nothing.
            string[] tempStr = gesture.pickObject.name.Split('_');
            Debug.Log("gesture.pickObject.name=" + gesture.pickObject.name);

            int instanceId = 0;
            if (tempStr.Length > 1)
                int.TryParse(tempStr[1], out instanceId);
            else if (tempStr.Length == 1)
            {
                //不是点击到脸上
                LevelEventManager.GetInstance().RaiseEvent(LevelEventDefine.ChooseItemFinished);
                //点击到了耳朵这些地方，应该隐藏其他对象的英雄头像
                UIManager.Instance.GetPanel<BattleOtherInfo>(UIPrefabManager.UIDefine["BattleOther"], true).Hide();
                UIManager.Instance.GetPanel<PCBattleActiveHero>(UIPrefabManager.UIDefine["BattleHero"], true).Hide();
            }
            if (instanceId > 0)
            {
                selectInstanceId = instanceId;
                ObjectTapFun();
            }
        }
    }

    /// <summary>
    /// selectLeft doubles as a not-found flag inside ObjectTapFun; doubleChooseItem flips on each
    /// tap of a listed hero and is read by DoubleClickChoose.
    /// </summary>
    private bool selectLeft = false;
    private bool doubleChooseItem = false;
    private bool selectRight = false;
    private int selectInstanceId;
    private int selectClickIndex;
    private Transform cachedTrans = null;
    private DynamicCharactor focusActor;
    private KeyCode[] FocusKeyCode;

    private void showDetailPanel(int Index)
    {
        // A negative index means ItemIndexOf found no item, so nothing is shown.
        if (Index < 0) return;
        heroItemList[Index].ShowDetailPanel();
    }
    private int ItemIndexOf(int nameIndex)
    {
        // Searches by name instead of using the number as a list position, because slots skipped
        // in InitPlayerInfo shift positions; returns -1 when no item has that name.
        string itemName = nameIndex.ToString();
        for (int k = 0; k < heroItemList.Count; k++)
        {
            if (heroItemList[k].name == itemName)
                return k;
        }
        return -1;
    }
    private void ItemClickFun()
    {
        // The left button, or a pending left selection, highlights the clicked hero and announces
        // it; the right button opens the detail panels of both heroes in the same slot pair.
        if (Input.GetMouseButton(0) || selectLeft)
        {
            ishowActiveItem = true;
            heroItemList[ItemIndexOf(selectClickIndex)].ActiveItem();
            LevelEventManager.GetInstance().RaiseEvent(LevelEventDefine.ChooseItemFinished, heroItemList[ItemIndexOf(selectClickIndex)].m_actor);
            selectLeft = false;
        }
        else if (Input.GetMouseButton(1) || selectRight)
        {
            // Even names pair with the next odd name and odd names with the previous even one,
            // e.g. clicking "5" shows items "5" and "4".
            if (selectClickIndex % 2 == 0)
            {
                showDetailPanel(ItemIndexOf(selectClickIndex));
                showDetailPanel(ItemIndexOf(selectClickIndex + 1));
            }
            else
            {
                showDetailPanel(ItemIndexOf(selectClickIndex));
                showDetailPanel(ItemIndexOf(selectClickIndex - 1));
            }
            selectRight = false;
        }
    }

    private void ItemDoubleClickFun()
    {
        // A double click hands highlighting back to camera focus events.
        ishowActiveItem = false;
        int itemIndex = ItemIndexOf(selectClickIndex);
        if (CameraController.ObserverController.instance != null)
        {
            // While a model change is stored for the clicked hero, the camera follows the swapped model, but focusActor
            // stays the listed hero so master checks still match.
            if (changeModelArgs != null && heroItemList[itemIndex].m_actor != null && heroItemList[itemIndex].m_actor.InstanceID == changeModelArgs.masterid)
            {
                DynamicCharactor dc = DynamicCharactorMgr.GetInstance().FindCharactor(changeModelArgs.intanceid);
                CameraController.ObserverController.instance.FocusTo(dc);
            }
            else
            {
                CameraController.ObserverController.instance.FocusTo(heroItemList[itemIndex].m_actor);
            }
            // Auto focus is switched off so the camera stays on the chosen hero.
            CameraController.ObserverController.instance.AutoFocus = false;
            focusActor = heroItemList[itemIndex].m_actor;
        }
    }

    private void ObjectTapFun()
    {
        if (Input.GetMouseButton(0) || selectLeft)
        {
            // Set true before searching and cleared on a hit; still true afterwards means the
            // tapped actor is not in the roster.
            selectLeft = true;
            for (int i = 0; i < heroItemList.Count; i++)
            {
                DynamicCharactor actor = heroItemList[i].m_actor;
                if (actor == null)
                    continue;

                if (actor.InstanceID == selectInstanceId)
                {
                    selectLeft = false;
                    bShowDetailPanel = true;
                    // The first tap starts a 0.3 s window; a second tap on a listed hero within it
                    // flips doubleChooseItem back to false, which the coroutine reads as a double
                    // tap.
                    if (!doubleChooseItem)
                    {
                        StartCoroutine(DoubleClickChoose(0.3f, i));
                    }
                    doubleChooseItem = !doubleChooseItem;
                    break;
                }
            }
            if (selectLeft)
            {
                selectLeft = false;
                // Actors outside the roster open the BattleOther panel instead.
                OtherItemClickFun(selectInstanceId);
            }
        }
        else if (Input.GetMouseButton(1) || selectRight)
        {
            for (int i = 0; i < heroItemList.Count; i++)
            {
                DynamicCharactor actor = heroItemList[i].m_actor;
                if (actor == null)
                    continue;

                if (actor.InstanceID == selectInstanceId)
                {
                    // Same pairing as ItemClickFun, starting from the tapped hero's list position.
                    int nameIndex = int.Parse(heroItemList[i].name);
                    if (nameIndex % 2 == 0)
                    {
                        showDetailPanel(i);
                        showDetailPanel(ItemIndexOf(nameIndex + 1));
                    }
                    else
                    {
                        showDetailPanel(i);
                        showDetailPanel(ItemIndexOf(nameIndex - 1));
                    }
                    selectRight = false;
                    break;
                }
            }
        }
    }

    private void OtherItemClickFun(int instanceId)
    {
        DynamicCharactor actor = DynamicCharactorMgr.GetInstance().FindCharactor(instanceId);
        LevelEventManager.GetInstance().RaiseEvent(LevelEventDefine.ChooseItemFinished, actor);
        // The BattleOther panel is shown for the tapped actor under this panel's transform, and
        // the active-hero panel is hidden.
        UIManager.Instance.GetPanel<BattleOtherInfo>(UIPrefabManager.UIDefine["BattleOther"], cachedTrans, true).Show(actor);
        UIManager.Instance.GetPanel<PCBattleActiveHero>(UIPrefabManager.UIDefine["BattleHero"], true).Hide();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Removes both the level listeners from Awake and the EasyTouch handlers from
        // InitCompnent.
        RemoveListener();
    }
    private void RemoveListener()
    {
        // Removing a new delegate for the same method and target detaches the one added earlier;
        // if it was never added, the removal does nothing.
        EasyTouch.On_SimpleTap -= new EasyTouch.SimpleTapHandler(On_SimpleTap);
        EasyTouch.On_DoubleTap -= new EasyTouch.DoubleTapHandler(On_DoubleTap);

        selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager.GetInstance().m_AllLoaded.RemoveListener(InitCompnent);
		LevelEventManager.GetInstance().RemoveEventListener (LevelEventDefine.SetFocusToActorDone, _OnSetFocusToActorDone);
		LevelEventManager.GetInstance().RemoveEventListener (LevelEventDefine.ActorDead, BossDead);
		LevelEventManager.GetInstance().RemoveEventListener (LevelEventDefine.ChangeModel, _OnChangeModel);
    }

    public override void Show()
    {
        base.Show();
    }

    public override bool Hide()
    {
        base.Hide();

        // Reports success whatever base.Hide returns.
        return true;
    }
    IEnumerator DoubleClickChoose(float t, int itemId)
    {
        int i = 0;
        // Polls every 0.01 s for t*100 steps, so 0.3 gives 30 checks. i is set once a second tap
        // has been handled, which ends the wait early.
        for (int _i = 0; _i < t * 100 && i == 0; ++_i)
        {
            yield return new WaitForSeconds(0.01f);
            if (!doubleChooseItem)
            {
                // A second tap focuses the camera on the tapped actor, or on its swapped model,
                // while focusActor keeps the listed hero.
                if (this.heroItemList == null || this.heroItemList.Count == 0)
                    yield break;
                for (int j = 0; j < heroItemList.Count; j++)
                {
                    DynamicCharactor actor = heroItemList[j].m_actor;
                    if (actor == null)
                        continue;

                    if (actor.InstanceID == selectInstanceId)
                    {
                        if (CameraController.ObserverController.instance != null)
                        {
                            focusActor = actor;
                            if (changeModelArgs != null && actor.InstanceID == changeModelArgs.masterid)
                            {
                                actor = DynamicCharactorMgr.GetInstance().FindCharactor(changeModelArgs.intanceid);
                            }
                            CameraController.ObserverController.instance.FocusTo(actor);
                            CameraController.ObserverController.instance.AutoFocus = false;
                        }
                        break;
                    }
                }
                i = 1;
            }
        }
        // If the window runs out with no second tap, the tap counts as a single selection: the
        // item at itemId is highlighted and announced, as with a left click on the item.
        if (doubleChooseItem && i == 0)
        {
            doubleChooseItem = false;
            ishowActiveItem = true;
            heroItemList[itemId].ActiveItem();
            LevelEventManager.GetInstance().RaiseEvent(LevelEventDefine.ChooseItemFinished, heroItemList[itemId].m_actor);
        }
    }

    private void Update()
    {

    }
}
