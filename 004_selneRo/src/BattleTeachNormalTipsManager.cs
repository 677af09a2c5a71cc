/*
 * Runs the in-battle tutorial UI. Awake makes the first instance the static Instance, builds the
 * battle HUD from prefabs in a coroutine, and subscribes to level, UI-logic and button events;
 * OnDestroy removes the same set of listeners. The BattleTeachNormalOp in mBattleTeachSys tracks
 * the current tutorial step. The public step methods show tip panels, point the cursor and switch
 * colliders, and many of them start DelayFinishStep, which advances the step after maxShowTime.
 * Update counts addTime, which each step callback resets, and forces AutoSetFinishStep when a step
 * stalls. The class also shows a floating HP bar over a targeted base or tower boss, and polls the
 * hero's visibility mask to toggle the home button.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.Helper;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.DataManager;

using evvaRa.Charactor;
using galvaTra.Charactor;

using selneRo.GameLogic.UILogic;
using selneRo.Project.UIScript;

public class BattleTeachNormalTipsManager : BattleTeachManager
{
    /// <summary>
    /// Attribute key whose changes are watched on the tracked tower actor and which updateBlood
    /// reads as the current HP.
    /// </summary>
    private const int ROLE_ATTR_CUR_HP = 2101;
    /// <summary>
    /// Attribute key read in updateBlood as the HP maximum that the bar fill is divided by.
    /// </summary>
    private const int ROLE_ATTR_HP_MAX = 2105;

    /// <summary>
    /// These inspector references come from XDataBattleTeachNormalTipsManager in Awake and may stay
    /// null, which is why every use is guarded.
    /// </summary>
    private GameObject objBuyEquipTips = null;
    private GameObject objTeachGuide = null;
    /// <summary>
    /// Resolved lazily on the first big-map notification that finds a child under the map's Center
    /// node.
    /// </summary>
    private GameObject objBattleBigMap_3v3 = null;
    /// <summary>
    /// Shown or hidden by ListenHomeButtonCondition according to the active hero's visibility mask.
    /// </summary>
    private GameObject objHomeButton = null;

    /// <summary>
    /// Player-team actor last reported as active; its target changes drive OnTargetChanged, and its
    /// listener is removed in OnDestroy.
    /// </summary>
    private DynamicCharactor actor;
    /// <summary>
    /// Base or tower-boss actor currently targeted, holding an HP change listener that feeds
    /// updateBlood.
    /// </summary>
    private DynamicCharactor towerActor;
    /// <summary>
    /// Floating HP bar, created at the end of InitCommonComponent; until then OnTargetChanged
    /// returns early.
    /// </summary>
    private GameObject towerGo;
    private ClipMesh m_towerGoSlider;
    private BattleUIController mUIController;
    private BattleTeachGuide mBattleTeachGuide;

    private GameObject mwater;
    private Renderer mgrassRender;
    /// <summary>
    /// Seconds since the last step callback or forced finish, compared against maxShowTime in
    /// Update.
    /// </summary>
    private float addTime = 0f;

    Transform m_CameraRoot = null;

    protected float m_elapsedTime = 0f;    //逝去的时间

    Transform _staticRoot;

    GameObject m_shopBtnGO = null;    //商店按钮对象
    GameObject m_backBtnGO = null;    /// 回城按钮对象

    public static bool BattleShopOpen = false;

    Vector3 m_position = Vector3.zero;

    /// <summary>
    /// Get the instance.
    /// </summary>
    /// <value>The instance.</value>
    public static BattleTeachNormalTipsManager Instance
    {
        // Set only in Awake and only while empty, so the first instance to wake keeps it and later
        // instances leave it unchanged.
        get;
        private set;
    }

    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake()
    {
        // If the component is absent, the three referenced fields keep their current values.
        XDataBattleTeachNormalTipsManager xData = gameObject.GetComponent<XDataBattleTeachNormalTipsManager>();
        if (xData != null)
        {
            objBuyEquipTips = xData.objBuyEquipTips;
            objTeachGuide = xData.objTeachGuide;
            objSkipButton = xData.objSkipButton;
        }

        if(Instance == null)
        {
            Instance = this;
        }
        // Init runs in Awake so all listeners and the HUD coroutine are set up before Start.
        Init();
    }

    /// <summary>
    /// Lazily created on first access; every later read returns the same controller.
    /// </summary>
    public BattleUIController UIController
    {
        get
        {
            if (null == mUIController)
            {
                mUIController = new BattleUIController();
            }
            return mUIController;
        }
    }

    /// <summary>
    /// Init this instance.
    /// </summary>
    void Init()
    {
        // The step system must exist before InitComponent, which calls InitBattleInfo on it.
        mBattleTeachSys = new BattleTeachNormalOp();
        // Assigned before InitComponent because the HUD coroutine parents several prefabs under
        // StaticRoot.
        _staticRoot = transform.FindChild("StaticRoot");
        InitComponent();
        InitListener();
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        // Runs the base class Start before the tutorial-specific setup.
        base.Start();
        // Requires an object tagged CameraRoot in the scene; otherwise the transform access
        // throws. The transform is later handed to the HP bar in updateBlood.
        m_CameraRoot = GameObject.FindGameObjectWithTag("CameraRoot").transform;
        StartCoroutine(ListenHomeButtonCondition());
        // Cached for the tower steps, which show guide text through it; the guide object stays
        // hidden until then.
        mBattleTeachGuide = objTeachGuide.GetComponent<BattleTeachGuide>();
        SetButtonState(objTeachGuide.transform, false);
    }

    /// <summary>
    /// Inits the component.
    /// </summary>
    void InitComponent()
    {
        base.InitComponent();
        // The skip button stays hidden until LevelUpSkill1 reveals it.
        if (objSkipButton)
        {
            objSkipButton.SetActive(false);
        }
        UserData data = UserData.GetInstance();
        // Overwrites the first selected hero id with 211 before the battle info is initialised, so
        // the list needs at least one entry.
        data.selectedheroList[0] = 211;
        mBattleTeachSys.InitBattleInfo();
        InitAtlas();
        // HUD loading is spread over frames, so skill, shop and home-button references stay null
        // until the coroutine reaches its end.
        StartCoroutine(InitCommonComponent());
        // Arrow cursor used by SetCursorState to point at the control the current step wants
        // pressed.
        cursorTrans = transform.FindChild("Clone/ArrowPanel");
        SetButtonState(cursorTrans, false);
    }

    /// <summary>
    /// Registers the event.
    /// </summary>
    void InitListener()
    {
        // Every step callback resets addTime through BattleTeachStep, which restarts the stall
        // timer.
        BattleTeachNormalOp.AddBattleTeachCallback(BattleTeachStep);

        LevelEventManager.GetInstance().AddEventListener(LevelEventDefine.NotifyActiveActorChanged, _OnActiveActorChanged);

        UILogicManager.GetInstance().AddEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.EUILogicEvent_ActiveBattleBigMap_3v3, _OnNotifyActiveBattleBigMap_3v3);
        UILogicManager.GetInstance().AddEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.EUILogicEvent_Battle_Tips, OnNotifyBattleTips);
        UILogicManager.GetInstance().AddEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.EUILogicEvent_Battle_CommonBattleTips, OnNotifyCommonBattleTips);
        UIEventManager.Instance.AddEventListener(selneRo.Project.UIScript.UIEventDefine.ButtonEvent.ClickBattleShopButton, OnClickShopButton);
        LevelEventManager.GetInstance().AddEventListener(LevelEventDefine.NotifyMessage, OnNoticeMessage);

        // Tutorial start comes through this value listener, which removes itself after the first
        // true value.
        LevelInfoManager.GetInstance().m_BattleTeachStart.AddListener(m_BattleTeachStart);
    }

    /// <summary>
    /// Removes exactly the listeners InitListener added; a listener added there without a matching
    /// removal here would outlive the object.
    /// </summary>
    void RemoveListener()
    {
        BattleTeachNormalOp.RemoveBattleTeachCallback(BattleTeachStep);

        UIEventManager.Instance.RemoveEventListener(selneRo.Project.UIScript.UIEventDefine.ButtonEvent.ClickBattleShopButton, OnClickShopButton);
        LevelEventManager.GetInstance().RemoveEventListener(LevelEventDefine.NotifyActiveActorChanged, _OnActiveActorChanged);

        UILogicManager.GetInstance().RemoveEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.EUILogicEvent_ActiveBattleBigMap_3v3, _OnNotifyActiveBattleBigMap_3v3);
        UILogicManager.GetInstance().RemoveEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.EUILogicEvent_Battle_Tips, OnNotifyBattleTips);
        UILogicManager.GetInstance().RemoveEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.EUILogicEvent_Battle_CommonBattleTips, OnNotifyCommonBattleTips);
        LevelEventManager.GetInstance().RemoveEventListener(LevelEventDefine.NotifyMessage, OnNoticeMessage);

        LevelInfoManager.GetInstance().m_BattleTeachStart.RemoveListener(m_BattleTeachStart);

    }

    void Update()
    {
        base.Update();
        addTime += Time.deltaTime;
        // With maxShowTime at 5, a step with no callback for more than 6 seconds is finished
        // automatically, and the counter starts again from zero.
        if (addTime > (maxShowTime + 1))
        {
            addTime = 0f;
            mBattleTeachSys.AutoSetFinishStep();
        }
    }

    /// <summary>
    /// 回到大厅
    /// </summary>
    public void ReturnHall()
    {
        // Calls the inherited timed ReturnHall overload, then lets the step system run its own
        // return after 0.2 seconds.
        ReturnHall(1f);
        StartCoroutine(mBattleTeachSys._ReturnHall(0.2f));
    }

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    void OnDestroy()
    {
        base.OnDestroy();
        // The static camera cache is cleared so the next scene searches for its own UI particle
        // camera.
        mCachedUIParticleCamera = null;
        m_CameraRoot = null;
        if (actor != null)
        {
            actor.RemovetargetChangeListener(OnTargetChanged);
        }
        // The HP listener exists only while a base or tower boss is tracked, so it is removed only
        // in that case.
        if (towerActor != null && towerActor.DynamicData != null)
        {
            towerActor.DynamicData.RemoveDataChangeListener(ROLE_ATTR_CUR_HP, updateBlood);
        }
        RemoveListener();
    }

    void OnNoticeMessage(object sender, object param)
    {
        NoticeMsgArgs args = param as NoticeMsgArgs;
        // Only notice id 10029 is handled: it raises Victory and then SystemStart, and marks the
        // battle as started.
        if (args.Id == 10029)
        {
            //结束教学战斗
            LevelEventManager.GetInstance().RaiseEvent(LevelEventDefine.Victory, null, null);
            LevelEventManager.GetInstance().RaiseEvent(LevelEventDefine.SystemStart, null, null);

            LevelInfoManager.GetInstance().m_BattleStarted.Value = true;
        }
    }

    /// <summary>
    /// Value-change callback; on the first true value it unsubscribes, so DelayInit starts at most
    /// once. Because Unity cannot start coroutines on an inactive object, the start is skipped when
    /// this object is inactive.
    /// </summary>
    void m_BattleTeachStart(bool cur, bool last)
    {
        if (cur)
        {
            LevelInfoManager.GetInstance().m_BattleTeachStart.RemoveListener(m_BattleTeachStart);
            if (this.gameObject.activeSelf)
            {
                StartCoroutine(DelayInit(1f, false));
            }
        }
    }

    void BattleTeachStep(BattleTeachNormalOp.TeachStep mStep)
    {
        // Any step change counts as progress, so the forced-finish timer in Update starts again.
        addTime = 0f;
    }

    /// <summary>
    /// Builds the HUD in three batches from UIPrefab/BattleView0613, except that Skill and
    /// SkillIntro take their paths from UIPrefabManager.UIDefine. The first batch yields a frame
    /// after each prefab that loads, the second after every entry, and the third does not yield.
    /// Prefabs that fail to load are skipped, and each created object is renamed to its list entry
    /// so later FindChild paths can resolve it.
    /// </summary>
    IEnumerator InitCommonComponent()
    {
        // 添加所需组件
        string[] components = new string[] { "Joysticks", "Skill", "AlertPanel", 
                                                "SkillIntro", "SkillChannel", "BattleEquipPanel", "BattleOrder"};
        for (int i = 0; i < components.Length; i++)
        {
            string componentAddr = "UIPrefab/BattleView0613/" + components[i];
            if (components[i] == "SkillIntro" || components[i] == "Skill")
            {
                componentAddr = UIPrefabManager.UIDefine[components[i]];
            }

            GameObject componentPrefab = cybeZo.FS.LoadUI(componentAddr, typeof(GameObject)) as GameObject;
            if (componentPrefab != null)
            {
                GameObject go = null;
                // SkillIntro and SkillChannel go under StaticRoot; the other first-batch parts go
                // directly under this object.
                if (components[i] == "SkillIntro" || components[i] == "SkillChannel" || components[i] == "VoiceRoot")
                {
                    go = NGUITools.AddChild(_staticRoot.gameObject, componentPrefab);
                }
                else
                {
                    go = NGUITools.AddChild(this.gameObject, componentPrefab);
                }
                if (go != null)
                {
                    go.name = components[i];
                }
                yield return null;
            }
        }

        // 先添加在检视面板需要的prefab
        components = new string[] { "BackHomeButton", "Relive",
                                        "MiniMap","BattleNoticePanel",
                                        "BattleAlarm", "BattleBigMapPanel",
                                         "TeamScore","BattleGold","BattleShopButton", "BattleTime"
                                        };

        for (int i = 0; i < components.Length; i++)
        {
            string componentAddr = "UIPrefab/BattleView0613/" + components[i];
            GameObject componentPrefab = cybeZo.FS.LoadUI(componentAddr, typeof(GameObject)) as GameObject;
            if (componentPrefab != null)
            {
                GameObject go = null;
                if (components[i] == "MiniMap")
                {
                    // The minimap is attached to this object's parent, outside the manager's own
                    // hierarchy.
                    go = NGUITools.AddChild(this.gameObject.transform.parent.gameObject, componentPrefab);
                }
                else if (components[i] == "BattleNoticePanel" || components[i] == "BattleShopButton")
                {
                    // These two stay directly under this object, matching the BattleShopButton
                    // paths looked up at the end of the coroutine.
                    go = NGUITools.AddChild(this.gameObject, componentPrefab);
                }
                else
                {
                    go = NGUITools.AddChild(_staticRoot.gameObject, componentPrefab);
                }

                if (go != null)
                {
                    go.name = components[i];
                }
                // Keeps the created shop button object so it can be referenced without searching
                // the hierarchy.
                if (components[i] == "BattleShopButton")
                {
                    m_shopBtnGO = go;    /// 记录商店按钮对象
                }
            }
            yield return null;
        }

        // 添加提示信息
        components = new string[] { "TipsInfo", "PVPBroadcastPanel" };

        for (int i = 0; i < components.Length; i++)
        {
            string componentAddr = "UIPrefab/BattleView0613/" + components[i];
            GameObject componentPrefab = cybeZo.FS.LoadUI(componentAddr, typeof(GameObject)) as GameObject;
            if (componentPrefab != null)
            {
                GameObject go = NGUITools.AddChild(this.gameObject, componentPrefab);
                // Tips panels attach directly under this object.
                go.name = components[i];
            }
        }

        // 信号条
        string signalPath = "UIPrefab/BattleView0613/Signal";
        GameObject signalPrefab = cybeZo.FS.LoadUI(signalPath, typeof(GameObject)) as GameObject;
        if (signalPrefab != null)
        {
            GameObject go = NGUITools.AddChild(_staticRoot.gameObject, signalPrefab);
            go.name = "Signal";
        }

        GameObject towerRes = cybeZo.FS.LoadUI("UIPrefab/BattleView0613/TowerHp");
        // Instantiated without a parent and kept hidden until a base or tower boss becomes the
        // target.
        towerGo = UnityEngine.Object.Instantiate(towerRes) as GameObject;
        towerGo.SetActive(false);
        // The prefab must have a child named Bar carrying a ClipMesh, which updateBlood fills.
        m_towerGoSlider = towerGo.transform.Find("Bar").GetComponent<ClipMesh>();

        // 获取返回主城按钮对象
        Transform trans = transform.Find("StaticRoot/BackHomeButton");
        if (trans != null)
        {
            objHomeButton = trans.gameObject;
        }
        else
        {
            objHomeButton = m_backBtnGO;
        }

        Transform root = transform;
        if (root != null)
        {
            // These paths depend on the names and parents assigned above: Skill and
            // BattleShopButton sit directly under this object.
            skill1LevelUpTrans = root.FindChild("Skill/Skills/SkillLevelUpBtns/0");
            skill2LevelUpTrans = root.FindChild("Skill/Skills/SkillLevelUpBtns/1");
            skill3LevelUpTrans = root.FindChild("Skill/Skills/SkillLevelUpBtns/2");
            skill1Trans = root.FindChild("Skill/Skills/SkillRoot1/0");
            skill2Trans = root.FindChild("Skill/Skills/SkillRoot2/1");
            skill3Trans = root.FindChild("Skill/Skills/SkillRoot3/2");
            normalAttackTrans = root.FindChild("Skill/Skills/NormalAttack");

            shopButtonTrans = root.FindChild("BattleShopButton/ShopButton");
            recommonEquip1Button = root.FindChild("BattleShopButton/RecommendEquipment/Equipment1");
            recommonEquip2Button = root.FindChild("BattleShopButton/RecommendEquipment/Equipment2");
            recommonEquip3Button = root.FindChild("BattleShopButton/RecommendEquipment/Equipment3");
        }
    }

    /// <summary>
    /// Tracks only actors of the player's team that have a non-negative instance id; any other
    /// notification is ignored.
    /// </summary>
    void _OnActiveActorChanged(object raiser, System.EventArgs e)
    {
        ActiveActorChangeArgs args = e as ActiveActorChangeArgs;
        if (null == args)
        {
            return;
        }
        if (LevelInfoManager.GetInstance().PlayerTeamID != args.TeamID)
        {
            return;
        }
        if (0 > args.ActorInstID)
        {
            return;
        }
        actor = DynamicCharactorMgr.GetInstance().FindCharactor(args.ActorInstID);
        if (actor != null)
        {
            // Target changes of this actor decide whether the tower HP bar is shown.
            actor.AddTargetChangeListener(OnTargetChanged);
        }
    }

    /// <summary>
    /// Polls every 0.2 seconds for as long as the coroutine runs, testing bit 1 of the active
    /// hero's visibility mask and changing the home button only when its state differs.
    /// </summary>
    IEnumerator ListenHomeButtonCondition()
    {
        int iMask = 1;
        while (true)
        {
            yield return new WaitForSeconds(0.2f);
            if (BvEventProcess.Instance.CurActiveHero != null && objHomeButton != null)
            {
                if ((BvEventProcess.Instance.CurActiveHero.VisibleMask & iMask) != 0)
                {
                    if (objHomeButton.activeSelf == false)
                    {
                        objHomeButton.SetActive(true);
                        UIController.backHomeState = BackHomeState.Show;
                        // The first time the button is shown in each visible phase, tutorial step
                        // 12 is marked finished.
                        mBattleTeachSys.SetFinishStep(12);
                    }
                }
                else
                {
                    if (objHomeButton.activeSelf == true)
                    {
                        objHomeButton.SetActive(false);
                        UIController.backHomeState = BackHomeState.Hide;
                    }
                }
            }
        }
    }

    void _OnNotifyActiveBattleBigMap_3v3(object param)
    {
        bool bActive = (bool)param;
        // If Center has no child yet, the field stays null and the next notification tries again.
        if (objBattleBigMap_3v3 == null)  
        {
            Transform minmap = transform.Find("StaticRoot/BattleBigMapPanel/Center");
            if (minmap.childCount > 0)
            {
                objBattleBigMap_3v3 = minmap.GetChild(0).gameObject;
            }
        }
        if (objBattleBigMap_3v3 != null)
        {
            objBattleBigMap_3v3.SetActive(bActive);
        }
    }

    /// <summary>
    /// Ignores the click while there is no active hero; otherwise it reads the hero's equipment
    /// button state and opens the battle shop panel.
    /// </summary>
    void OnClickShopButton(object param)
    {
        if (BvEventProcess.Instance.CurActiveHero == null)
        {
            return;
        }
        bool b;
        BvEventProcess.Instance.CurActiveHero.GetState((int)ECommonButtonStateType.COMMONBUTTONSTATE_EQUIPMENT, out b);

        PlayerUIManager.UIManager.Instance.GetPanel<BattleShopPanel>(UIPrefabManager.UIDefine["BattleShopPanel"], true).Show();
    }

    void OnTargetChanged(DynamicCharactor Cur, DynamicCharactor Last)
    {
        if (null == towerGo)
        {
            return;
        }
        // A previously tracked base or tower boss loses its HP listener before the new target is
        // examined.
        if (CharactorHelper.IsValid(towerActor))
        {
            if (towerActor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.ACTORROLETYPE_BASE ||
                towerActor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.ACTORROLETYPE_TOWER_BOSS)
            {
                towerActor.DynamicData.RemoveDataChangeListener(ROLE_ATTR_CUR_HP, updateBlood);
                towerActor = null;
            }
        }

		// Only a base or tower-boss target shows the bar: a base uses unit scale and a tower boss
		// is widened to 1.5 on x and z. Any other or invalid target hides it.
		if (CharactorHelper.IsValid(Cur))
        {
			if (Cur.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.ACTORROLETYPE_BASE)
            {
                towerGo.SetActive(true);

                towerActor = Cur;
                towerActor.DynamicData.AddDataChangeListener(ROLE_ATTR_CUR_HP, updateBlood);
                // The bar is placed at the target's Dummy_foot transform, which must exist on the
                // actor.
                Transform footT = towerActor.findUserTransform("Dummy_foot");
                towerGo.transform.position = footT.position;
                towerGo.transform.localScale = Vector3.one;   //表示血上缩放的比例
            }
            else if (Cur.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.ACTORROLETYPE_TOWER_BOSS)
            {
                towerGo.SetActive(true);

                towerActor = Cur;
                towerActor.DynamicData.AddDataChangeListener(ROLE_ATTR_CUR_HP, updateBlood);
                Transform footT = towerActor.findUserTransform("Dummy_foot");
                towerGo.transform.position = footT.position;
                towerGo.transform.localScale = new Vector3(1.5f, 1.0f, 1.5f);
            }
            else
            {
                towerGo.SetActive(false);
            }
        }
        else
        {
            towerGo.SetActive(false);
        }
    }

    /// <summary>
    /// Ignores the passed values and rereads current and maximum HP; any missing value leaves the
    /// bar unchanged.
    /// </summary>
    void updateBlood(int cur, int last)
    {
        if (towerActor == null || towerActor.DynamicData == null)
        {
            return;
        }

        int curHp;
        if (!towerActor.DynamicData.GetValue(ROLE_ATTR_CUR_HP, out curHp))
        {
            return;
        }

        int maxHp;
        if (!towerActor.DynamicData.GetValue(ROLE_ATTR_HP_MAX, out maxHp))
        {
            return;
        }
        // A maximum of zero or less is treated as 1 so the division below cannot divide by zero.
        if (maxHp <= 0)
        {
            maxHp = 1;
        }

        // The fill maps HP into 0.1 to 0.9: with curHp 500 and maxHp 1000 it is 0.8 * 500 / 1000 +
        // 0.1 = 0.5, and at full HP it is 0.9.
        m_towerGoSlider.FilledFill(0.8f * curHp / maxHp + 0.1f);    //避免满血时系色
        if (curHp == 0)
        {
            // A destroyed target hides the bar even though the listener stays attached.
            towerGo.SetActive(false);
        }

        // The camera root is assigned on every update of the bar.
        m_towerGoSlider.cameraRoot = m_CameraRoot;
    }

    void OnNotifyBattleTips(object param)
    {
        if (UIController != null)
        {
            UIController.OnNotifyBattleTips(param);
        }
    }

    void OnNotifyCommonBattleTips(object param)
    {
        CommonBattleTipsParam Param = (CommonBattleTipsParam)param;
        if (BattleViewTips.Instance == null)
            return;
        // The raw tip content is decoded using '#' as the separator before it is shown in the
        // given colour.
        string content = BattleUIController.DecodeBattleTipsContent(Param.content, '#');
        BattleViewTips.Instance.OutputTips(BattleViewTips.TipsSource.Default, content, Param.color);    //显示战斗提示
    }

    /// <summary>
    /// Hides the water object and switches the grass shader to a cutout diffuse shader; because
    /// sharedMaterial is changed, every renderer using that material is affected.
    /// </summary>
    void CloseSceneEffect()
    {
        if (mwater != null)
            mwater.SetActive(false);
        if (mgrassRender != null)
            mgrassRender.sharedMaterial.shader = Shader.Find("Transparent/Cutout/Diffuse");
    }

    static Camera mCachedUIParticleCamera = null;
    /// <summary>
    /// Camera.allCameras lists only enabled cameras, so the camera on the UI_Particle layer is
    /// cached; once hidden, it could not be found again. If several match, the last one found is
    /// kept.
    /// </summary>
    public static void SetActiveUIParticleCamera(bool active)
    {
        if (null == mCachedUIParticleCamera)
        {
            Camera[] allCameras = Camera.allCameras;
            foreach (Camera c in allCameras)
            {
                if (c.gameObject.layer == LayerMask.NameToLayer("UI_Particle"))
                {
                    mCachedUIParticleCamera = c;
                }
            }
        }

        if (mCachedUIParticleCamera != null)
            mCachedUIParticleCamera.gameObject.SetActive(active);
    }

    #region 教学部分

    /// <summary>
    /// 欢迎来到新英雄试炼场
    /// </summary>
    public void WelcomeTips(int audioID)
    {
        // Text and head picture come from the UI string table; the panel stays up for the length
        // of the given audio.
        string welcomeStr = UIStringHelper.GetUIStringInfo(3471);
        string headpic = UIStringHelper.GetUIStringInfo(3388);
        float time = GetAudioLength(audioID);
        PlayerUIManager.UIManager.Instance.GetPanel<BattleTeachWelcomePanel>(teachWelcomePrefabPath, true).Show(welcomeStr, headpic, time, false, null);
        // Started by name so that StopCoroutine can cancel it by the same string.
        StartCoroutine("DelayFinishStep", BattleTeachNormalOp.TeachStep.Welcome);

        // Disables every tutorial control and the joystick while the welcome panel is shown.
        RestColliderState(false);
    }

    /// <summary>
    /// 地图介绍
    /// </summary>
    /// <param name="audioID"></param>
    public void MapIntroduce(int audioID)
    {
        string typeIntr = UIStringHelper.GetUIStringInfo(3472);
        string headpic = UIStringHelper.GetUIStringInfo(3389);
        float time = GetAudioLength(audioID);
        // The second clip plays after the first ends, so the panel's show time is the sum of both
        // lengths.
        StartCoroutine(DelayPlayAudio(time, 5049));
        float time1 = GetAudioLength(5049);
        PlayerUIManager.UIManager.Instance.GetPanel<BattleTeachTexturePanel>(teachTextuerPrefabPath, true).Show(typeIntr, headpic, time + time1, TeachTextureMode.Introduce, string.Empty);
        StartCoroutine("DelayFinishStep", BattleTeachNormalOp.TeachStep.MapIntroduce);
    }

    public void BuyRecommonEquip()
    {
        if (objBuyEquipTips)
        {
            objBuyEquipTips.SetActive(true);
        }

        // Disables all controls, then enables only the first recommended equipment button and
        // points the cursor at it.
        RestColliderState(false);
        SetColliderState(recommonEquip1Button, true);
        SetCursorState(recommonEquip1Button, string.Empty);
        StartCoroutine("DelayFinishStep", BattleTeachNormalOp.TeachStep.BuyEquip);
    }

    public void LevelUpSkill1()
    {
        if (objSkipButton)
        {
            objSkipButton.SetActive(true);
        }
        // Gives back control of every button and the joystick, then points the cursor at the first
        // skill level-up button.
        RestColliderState(true);
        if (objBuyEquipTips)
        {
            objBuyEquipTips.SetActive(false);
        }
        SetCursorState(skill1LevelUpTrans, string.Empty);
        string tipStr = UIStringHelper.GetUIStringInfo(3390);
        PlayerUIManager.UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath, true).Show(tipStr, maxShowTipsTime, false);
    }

    public void FinishLevelUpSkill1()
    {
        if (cursorTrans)
        {
            cursorTrans.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 现在，让我们摧毁对方基地吧
    /// </summary>
    public void MoveBaseTarget()
    {
        string tipStr = UIStringHelper.GetUIStringInfo(3391);
        PlayerUIManager.UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath, true).Show(tipStr, maxShowTipsTime, false);
    }
    /// <summary>
    /// 提示移动去摧毁对方防御塔
    /// </summary>
    public void MoveTower()
    {
        string tipStr = UIStringHelper.GetUIStringInfo(3367);
        PlayerUIManager.UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath, true).Show(tipStr, maxShowTipsTime, false);
    }

    public void RemindDestroyTower()
    {
        // The tips panel is hidden first so that the new text starts a fresh showing.
        PlayerUIManager.UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath, true).Hide();
        string tipStr = UIStringHelper.GetUIStringInfo(3392);

        PlayerUIManager.UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath, true).Show(tipStr, maxShowTipsTime, false);
        {
            tipStr = UIStringHelper.GetUIStringInfo(3348);
            if (mBattleTeachGuide)
            {
                mBattleTeachGuide.Show(tipStr);
            }
        }
    }

    /// <summary>
    /// 敌方防御塔警告
    /// </summary>
    /// <param name="audioID"></param>
    public void EnemyTowerWarn(int audioID)
    {
        string typeIntr = string.Empty;
        string headpic = UIStringHelper.GetUIStringInfo(3393);
        float time = GetAudioLength(audioID);
        // Shows the texture panel in tower-warning mode with no text, for the length of the given
        // audio.
        PlayerUIManager.UIManager.Instance.GetPanel<BattleTeachTexturePanel>(teachTextuerPrefabPath, true).Show(typeIntr, headpic, time, TeachTextureMode.TowerWarn, string.Empty);

        StartCoroutine("DelayFinishStep", BattleTeachNormalOp.TeachStep.EnemyTowerWarn);
    }

    public void DestroyEnemyTower()
    {
        {
            string tipStr = UIStringHelper.GetUIStringInfo(3349);
            if (mBattleTeachGuide)
            {
                mBattleTeachGuide.Show(tipStr);
            }
        }
    }

    /// <summary>
    /// 摧毁第二座防御塔
    /// </summary>
    /// <param name="audioID"></param>
    public void DestroySecondEnemyTower(int audioID)
    {
        string tipStr = UIStringHelper.GetUIStringInfo(3395);
        float time = GetAudioLength(audioID);
        PlayerUIManager.UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath, true).Show(tipStr, maxShowTipsTime, false);
        // The follow-up clip starts when the given audio's length has passed, while the tip panel
        // and guide text are already shown.
        StartCoroutine(DelayPlayAudio(time, 5058));
        {
            tipStr = UIStringHelper.GetUIStringInfo(3350);
            if (mBattleTeachGuide)
            {
                mBattleTeachGuide.Show(tipStr);
            }
        }
    }
    public void DestroyEnemyBase()
    {
        // The end panel appears two seconds after the enemy base is destroyed.
        StartCoroutine(DelayShowEndPanel(2f));
    }

    /// <summary>
    /// 草丛提示
    /// </summary>
    /// <param name="audioID"></param>
    public void GlassWarn(int audioID)
    {
        string typeIntr = string.Empty;
        string headpic = UIStringHelper.GetUIStringInfo(3394);
        float time = GetAudioLength(audioID);
        PlayerUIManager.UIManager.Instance.GetPanel<BattleTeachTexturePanel>(teachTextuerPrefabPath, true).Show(typeIntr, headpic, time, TeachTextureMode.GlassWarn, string.Empty);

        StartCoroutine("DelayFinishStep", BattleTeachNormalOp.TeachStep.GlassWarn);
    }

    /// <summary>
    /// 击杀野区boss任务
    /// </summary>
    public void KillBoss()
    {
        string headpic = UIStringHelper.GetUIStringInfo(3419);
        string typeStr = UIStringHelper.GetUIStringInfo(3359);
        // The mission panel gets a fixed one-second time instead of an audio length.
        float time = 1f;
        
        PlayerUIManager.UIManager.Instance.GetPanel<BattleTeachMissionPanel>(teachMissionsPrefabPath, true).Show(headpic, typeStr, time, missionKillWildTxt);
    }

    /// <summary>
    /// 回城补血提示
    /// </summary>
    public void HealBloodWarn()
    {
        string tipStr = UIStringHelper.GetUIStringInfo(3422);
        PlayerUIManager.UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath, true).Show(tipStr, maxShowTipsTime, false);
    }

    IEnumerator DelayShowEndPanel(float time)
    {
        yield return new WaitForSeconds(time);
        EndPanel();
    }

    /// <summary>
    /// Cancels every DelayFinishStep started by name on this behaviour, so no pending timed step
    /// finish will fire.
    /// </summary>
    public void StopCoroutine()
    {
        StopCoroutine("DelayFinishStep");
    }
    /// <summary>
    /// 设置碰撞
    /// </summary>
    void RestColliderState(bool bState)
    {
        // Switches the colliders of all eleven tutorial controls together, along with the joystick
        // named "0".
        SetColliderState(shopButtonTrans, bState);
        SetColliderState(skill1LevelUpTrans, bState);
        SetColliderState(skill2LevelUpTrans, bState);
        SetColliderState(skill3LevelUpTrans, bState);
        SetColliderState(recommonEquip1Button, bState);
        SetColliderState(recommonEquip2Button, bState);
        SetColliderState(recommonEquip3Button, bState);
        SetColliderState(skill1Trans, bState);
        SetColliderState(skill2Trans, bState);
        SetColliderState(skill3Trans, bState);
        SetColliderState(normalAttackTrans, bState);
        EasyJoystickNGUI.Instance("0").enabled = bState;
    }

    /// <summary>
    /// Ends the step once maxShowTime has passed, unless StopCoroutine cancels it first.
    /// </summary>
    IEnumerator DelayFinishStep(BattleTeachNormalOp.TeachStep step)
    {
        yield return new WaitForSeconds(maxShowTime);
        FinishStep(step);
    }

    public void FinishStep(BattleTeachNormalOp.TeachStep step)
    {
        // Advances only when the step is still current, so a step already finished by the player
        // or by the stall timer is not finished twice. The panel hiding below runs in either case.
        if ((int)step == mBattleTeachSys.GetCurrentStep())
        {
            FinishStep();
        }
        // The welcome step closes the welcome panel; other steps close the texture panel only if
        // it is still showing.
        if (step == BattleTeachNormalOp.TeachStep.Welcome)
        {
            PlayerUIManager.UIManager.Instance.GetPanel<BattleTeachWelcomePanel>(teachWelcomePrefabPath, true).Hide();
        }
        else
        {
            if (PlayerUIManager.UIManager.Instance.GetPanel<BattleTeachTexturePanel>(teachTextuerPrefabPath, true).IsShow)
            {
                PlayerUIManager.UIManager.Instance.GetPanel<BattleTeachTexturePanel>(teachTextuerPrefabPath, true).Hide();
            }
        }
    }

    /// <summary>
    /// Advances whatever step is current, without checking which one it is.
    /// </summary>
    public void FinishStep()
    {
        mBattleTeachSys.SetFinishStep();
    }

    /// <summary>
    /// Plays a follow-up tutorial clip after the given delay, through the step system.
    /// </summary>
    IEnumerator DelayPlayAudio(float time, int audioID)
    {
        yield return new WaitForSeconds(time);
        mBattleTeachSys._PlayTeachAudio(audioID);
    }

    #endregion
}
