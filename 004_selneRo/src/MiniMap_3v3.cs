/*
 * Keeps a 3v3 battle minimap in step with the world. Icons for heroes, towers, bases, soldiers, AI
 * objects, wards and clusters are created as children of the map's Role node and repositioned from
 * world coordinates. Awake copies optional settings; Initilization resolves the map nodes, derives
 * the map size and zoom rates, and registers level and UI listeners that OnDestroy removes again.
 * OnBattleStart snapshots the non-soldier actors, and Update, throttled to one pass per
 * ELAPSE_TIME, walks that snapshot, the AI list, wards in observer mode and every soldier. All
 * positions use one mapping: world (x, z) becomes map (x, y) scaled by ZoomRate, mirrored through
 * the origin when the local player is not on team 1.
 */
using System;
using System.Collections.Generic;
using selneRo.Project.Assets.Scripts.DataManager;
using DataManager = selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteController.SightController;
using selneRo.Project.Assets.Scripts.GameLogic.UILogic.BattleLogic;
using selneRo.Project.Assets.Scripts.LevelScript.Actor.Actor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using UnityEngine;
using selneRo;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.AIObject;
using selneRo.Project.Assets.Scripts.GameLogic.Helper;
using evvaRa.Charactor;
using galvaTra.MemCache.GameObjectCachePool;
using cybeZo;
using cybeZo.Helper;
using selneRo.Project.Assets.Scripts.UIDataManager;
using static evvaRa.Charactor.CharactorDataDefine;


/// <summary>
/// The live minimap is reachable through the static Instance, which Awake sets and OnDestroy
/// clears, so callers must check it for null between battles.
/// </summary>
public class MiniMap_3v3 : BaseBattleMap
{
    #region Fields

    private const float ELAPSE_TIME = 0.1f;                                         //update map interval
    /// <summary>
    /// Frame time accumulated since the last refresh pass; Update resets it to zero once it reaches
    /// ELAPSE_TIME.
    /// </summary>
    private float fElapseTime;

    private const float MINIMAP_ANGLE = 40f;                                        //3v3小地图旋转40度

    private bool IsShowAIObj = true;                                                //是否显示AI
    public static MiniMap_3v3 Instance;                                             //实例

    /// <summary>
    /// Scratch list refilled from DynamicCharactorMgr on each UpdateSoldierList pass. Soldier icons
    /// are not kept here but on each soldier's own MiniMapGo.
    /// </summary>
    private List<DynamicCharactor> m_soliders = new List<DynamicCharactor>();
    /// <summary>
    /// Ensures the soldier icon pool capacity of 40 is set only on the first soldier icon this
    /// instance creates.
    /// </summary>
    private bool hasSetSoliderIconPoolSize = false;
    /// <summary>
    /// Built in Awake from the base path plus "Solider1". It serves both as the UI load path and as
    /// the cache key for pooled soldier icons.
    /// </summary>
    private string path_soldier;

    /// <summary>
    /// Hero found by the main hero's master ID in OnBattleStart. Its Alive listener is attached
    /// there and removed in OnDestroy.
    /// </summary>
    private DynamicCharactor myActor;                                               //本地玩家角色


    private GameObject objRoot;                                                     //root
    private GameObject objBuildings;                                                //建筑root
    private GameObject objCluster;                                                  //集群root
    private GameObject objHeros;                                                    //heros

    private GameObject objSoliders;                                                 //soliders
    private GameObject objEyes;                                                     //眼
    private GameObject objMapRoot;                                                  //ROOT
    private GameObject objSkillDirection;                                           //大招方向Icon
    private UIWidget mUpDragon;                                                     //上龙图Icon
    private UIWidget mDownDragon;                                                   //下龙图Icon
    private UIWidget mMiniMap;                                                      //小地图
    private UIWidget mFog;                                                          //迷雾
    private GameObject objMiniMapLight;                                             //干扰图Icon
    private UITexture objMiniMapCD;                                                 //干扰CD

    private int CameraAngle = 35;

    private Transform mCameraTrans;                                                 //摄像机
    private MiniMap_CameraView mMiniMapCameraView;                                  //视野Icon

    /// <summary>
    /// Hero, tower and base icons keyed by actor InstanceID. An entry whose GameObject has been
    /// destroyed is dropped in UpdateCharactorList and rebuilt on the following pass.
    /// </summary>
    private Dictionary<int, GameObject> mDicRole = new Dictionary<int, GameObject>();//角色Icon

    /// <summary>
    /// Filled by DynamicCharactorMgr in OnBattleStart and used only as the source for the
    /// mTempListActor snapshot.
    /// </summary>
    private List<DynamicCharactor> mListActor = new List<DynamicCharactor>();       //角色List
    /// <summary>
    /// Ward icons. Positive keys are live wards' InstanceIDs; keys -1 down to -mEyeRecycleCount
    /// hold hidden icons parked for reuse by AddEye.
    /// </summary>
    private Dictionary<int, GameObject> mDicEye = new Dictionary<int, GameObject>();//眼List

    /// <summary>
    /// Actors UpdateCharactorList draws. It is built in OnBattleStart and grown by
    /// _OnActiveActorChanged. Dead actors are not removed; the per-pass visibility check hides
    /// their icons instead.
    /// </summary>
    private List<DynamicCharactor> mTempListActor = new List<DynamicCharactor>();   //临时List


    //AIObj

    private List<AICharactor> mListAIActor = new List<AICharactor>();               //AI List
    /// <summary>
    /// Collects bad entries during UpdateAICharactorList so mListAIActor is not modified while it
    /// is being iterated.
    /// </summary>
    private List<AICharactor> mDelListAIActor = new List<AICharactor>();            //DelAIList
    /// <summary>
    /// AI icons keyed by staticData.RoleID rather than instance, so AI actors sharing a RoleID
    /// share one icon.
    /// </summary>
    private Dictionary<int, GameObject> mDicAIRole = new Dictionary<int, GameObject>();//AIIcon

    /// <summary>
    /// Cluster icons keyed by the cluster id carried in ClusterArgs.
    /// </summary>
    private Dictionary<int, GameObject> mDicCluster = new Dictionary<int, GameObject>();              //集群ICON List

    /// <summary>
    /// Fixed pool of three alarm prompts created in Initilization. Each prompt's name holds the
    /// InstanceID of the structure it last flashed for, and is "0" until first use.
    /// </summary>
    private List<GameObject> mListPrompt = new List<GameObject>();
    /// <summary>
    /// Cooldown listener for skill slot 4, created in OnBattleStart only in the glow map modes and
    /// disposed in OnDestroy.
    /// </summary>
    private SkillCDListener mCachedSkillCDListener;

    //other

    private int mEyeRecycleCount = 0;
    /// <summary>
    /// Starts at 0, so a first ChangeActiveHero(0) returns without touching any icon.
    /// </summary>
    private int mCurrentActiveHeroInstanceID;
    private Vector3 mMiniMapPos = Vector3.zero;

    /// <summary>
    /// SmallPath widget width times its x scale, truncated to int; it stays 0 if the widget is
    /// missing. Initilization divides it by a world length to get ZoomRateX.
    /// </summary>
    public int MiniMapWidth { get; private set; }
    public int MiniMapHeight { get; private set; }

    /// <summary>
    /// Default dragon icon colours, overridden by XDataMiniMap_3v3 when present and applied by
    /// _InitSetDragon when combat starts.
    /// </summary>
    private Color BigDragonColor = new Color(244 / 255f, 1 / 255f, 253 / 255f);
    private Color LittleDragonColor = new Color(255 / 255f, 144 / 255f, 0 / 255f);
    #endregion

    #region Unity Functions
    /// <summary>
    /// Reads the optional XDataMiniMap_3v3 settings component once and then destroys it. Its
    /// enabled flag is copied, so a disabled settings component also disables this behaviour and
    /// with it the Update refresh.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        //敌方龙形象不同
        XDataMiniMap_3v3 xdata = GetComponent<XDataMiniMap_3v3>();
        if (xdata != null)
        {
            this.enabled = xdata.enabled;
            BigDragonColor = xdata.BigDragonColor;
            LittleDragonColor = xdata.LittleDragonColor;
            IsShowAIObj = xdata.IsShowAIObj;
            Destroy(xdata);
        }

        // Set before any other minimap code can run this frame, so AddEye/RemoveEye callers reach
        // this instance through Instance.
        Instance = this;
        path_soldier = path + "Solider1";
    }

    /// <summary>
    /// Resolves all child nodes by fixed paths under "Map". A missing path makes Find return null
    /// and the .gameObject access throws, so these node names must match the prefab.
    /// </summary>
    protected override void Initilization()
    {
        base.Initilization();

        Transform ts = this.transform;
        objRoot = ts.Find("Map").gameObject;

        objHeros = ts.Find("Map/Role/Heros").gameObject;
        objSoliders = ts.Find("Map/Role/Soliders").gameObject;
        objCluster = ts.Find("Map/Role/Cluster").gameObject;
        objBuildings = ts.Find("Map/Role/Buildings").gameObject;
        objEyes = ts.Find("Map/Role/Eyes").gameObject;

        objMapRoot = ts.Find("Map/Role").gameObject;
        objMiniMapLight = ts.Find("Map/SmallPath_glow").gameObject;
        mUpDragon = ts.Find("Map/UpDragon").GetComponent<UIWidget>();
        mDownDragon = ts.Find("Map/DownDragon").GetComponent<UIWidget>();
        mMiniMap = ts.Find("Map/SmallPath").GetComponent<UIWidget>();
        mFog = ts.Find("Map/Fog").GetComponent<UIWidget>();


        // The fog overlay starts hidden.
        if (null != mFog)
        {
            mFog.gameObject.SetActive(false);
        }

        if (null != mMiniMap)
        {
            // Example: a SmallPath widget 240 wide with x scale 2 gives MiniMapWidth 480.
            MiniMapWidth = (int)(mMiniMap.width * ts.Find("Map/SmallPath").transform.localScale.x);
            MiniMapHeight = (int)(mMiniMap.height * ts.Find("Map/SmallPath").transform.localScale.y);
        }

        // In these modes the SmallPath_glow texture is shown as a skill-cooldown meter. Its
        // animation is stopped and fillAmount starts at 0, to be filled later by
        // OnSkillCDTimeChange. The map centre is also handed to BattleTeachTPSys.
        if (CombatDataRemoteManager.Instance.MapMode == CombatMapMode.MAP_MODE_3V3_DR_CheckPoint ||
            CombatDataRemoteManager.Instance.MapMode == CombatMapMode.MAP_MODE_3V3_DR ||
            CombatDataRemoteManager.Instance.MapMode == CombatMapMode.MAP_MODE_3v3V1_MiniMap ||
            CombatDataRemoteManager.Instance.MapMode == CombatMapMode.MAP_MODE_TKPS ||
            CombatDataRemoteManager.Instance.MapMode == CombatMapMode.MAP_MODE_Drama_3V3)
        {
            ts.Find("Map/SmallPath").gameObject.AddComponent<MiniMap_Move>();
            objMiniMapLight.SetActive(true);
            if (objMiniMapLight.animation)
            {
                objMiniMapLight.animation.enabled = false;
                objMiniMapCD = objMiniMapLight.GetComponent<UITexture>();
                objMiniMapCD.fillAmount = 0.0f;
            }
            Singleton<BattleTeachTPSys>.GetInstance().transMiniMapCenter = ts.Find("Map/SmallPath");
        }

        // Moves the Role root onto the SmallPath widget so every icon's localPosition is measured
        // from the map centre.
        if (null != mMiniMap && null != objMapRoot)
        {
            objMapRoot.transform.localPosition = mMiniMap.transform.localPosition;
            objMapRoot.transform.localScale = Vector3.one;

            // World extents covered by the map: 240×210 by default, 200×160 for 5v5, 160×110 for
            // 3v3. Example in 3v3: MiniMapWidth 480 and MiniMapHeight 220 give ZoomRateX 3 and
            // ZoomRateY 2.
            int LengthX = 240, LengthY = 210;
            if (CombatDataRemoteManager.Instance.PlayerNumberMode == CombatPlayerNumberMode.COMBAT_PLAYER_NUMBER_MODE_5V5)
            {
                LengthX = 200; LengthY = 160;
            }
            else if (CombatDataRemoteManager.Instance.PlayerNumberMode == CombatPlayerNumberMode.COMBAT_PLAYER_NUMBER_MODE_3V3)
            {
                LengthX = 160; LengthY = 110;
            }
            ZoomRateX = MiniMapWidth / (float)LengthX;
            ZoomRateY = MiniMapHeight / (float)LengthY;
        }

        // Listeners are registered before the dictionaries are cleared. Any handler that fires
        // later still finds empty maps, not stale ones.
        _InitListener();

        mDicRole.Clear();
        mDicEye.Clear();
        mDicCluster.Clear();

        // Observers see the whole map, so panel clipping is removed.
        if (LevelInfoManager.Instance.m_bObserverMode)
        {
            SetOBMiniMapState();
        }

        // Pre-creates three hidden alarm prompts named "0" so _GetPromptObject treats them as
        // free. Each is typed as Alarm for the player's camp, and at most three structures can
        // flash at once.
        for (int i = 0; i < 3; i++)
        {
            GameObject obj = NGUITools.AddChild(objMapRoot, MiniMapWarnPrefab);
            if (null != obj)
            {
                obj.SetActive(false);
                obj.name = "0";
                mListPrompt.Add(obj);

                BattleMapPrompt_UI script = obj.GetComponent<BattleMapPrompt_UI>();
                if (null != script)
                {
                    script.SetPromptType(BattleMapPrompt_UI.PromptType.Alarm, LevelInfoManager.Instance.PlayerTeamCamp);
                }
            }
        }
    }

    /// <summary>
    /// 设置OB模式下小地图状态（扩大显示区域）
    /// </summary>
    private void SetOBMiniMapState()
    {
        // With clipping off, icons outside the panel rectangle are still drawn.
        UIPanel panel = GetComponent<UIPanel>();

        if (null != panel)
        {
            panel.clipping = UIDrawCall.Clipping.None;
        }
    }

    /// <summary>
    /// Every listener added here has a matching RemoveEventListener in OnDestroy. Adding one here
    /// means adding its removal there too.
    /// </summary>
    private void _InitListener()
    {
        UILogicManager.Instance.AddEventListener(UILogicEventDefine.EUILogicEvent.NotifyJoyStickMove, _OnNotifyJoyStickMove);
        LevelEventManager.Instance.AddEventListener(LevelEventDefine.PLAYER_JOYSTICK_MOVE_END, _OnNotifyJoystickMoveEnd);
        LevelEventManager.Instance.AddEventListener(LevelEventDefine.AI_SET_SHOW_LIST, _SetAIShowList);
        LevelEventManager.Instance.AddEventListener(LevelEventDefine.LEVEL_ACTIVE_ACTOR_CHANGED, _OnActiveActorChanged);
        LevelEventManager.Instance.AddEventListener(LevelEventDefine.CLUSTER_ADD_EVENT, _OnClusterAdd);
        LevelEventManager.Instance.AddEventListener(LevelEventDefine.CLUSTER_APPEAR, _OnClusterAppear);
        LevelEventManager.Instance.AddEventListener(LevelEventDefine.CLUSTER_DISAPPEAR, _OnClusterDispear);
        LevelEventManager.Instance.AddEventListener(LevelEventDefine.COMBAT_START, _OnCombatStart);
    }


    /// <summary>
    /// Shows a ward icon. Null wards and wards already present are ignored. A parked icon under the
    /// most negative key is reused first. Example: after RemoveEye(101) and RemoveEye(102), icons
    /// sit under -1 and -2 with a count of 2; the next AddEye takes the -2 icon and the count drops
    /// to 1. A new icon is created only when none is parked, and nothing is added if no prefab is
    /// found.
    /// </summary>
    public void AddEye(DynamicCharactor eye)
    {
        if (eye == null) return;

        if (!mDicEye.ContainsKey(eye.InstanceID))
        {
            GameObject eyeObj = null;

            if (mEyeRecycleCount > 0)
            {
                eyeObj = mDicEye[-mEyeRecycleCount];
                mDicEye.Remove(-mEyeRecycleCount);
                mEyeRecycleCount--;
                eyeObj.SetActive(true);
            }
            else
            {
                GameObject eyePre = GetMapElementPrefab(eye);
                if (eyePre == null) return;
                eyeObj = objEyes.xGameAddChild(eyePre);
            }

            // The ward's position is set only here. UpdateEye later toggles visibility but never
            // moves the icon.
            mDicEye[eye.InstanceID] = eyeObj;
            Transform eyeTs = eyeObj.transform;

            Transform actorTs = eye.transform;
            EACTORROLETYPE type = eye.staticData.RoleType;
            _SetActorInfo(actorTs, eyeTs, type);

            //OB观战特殊处理，真眼为红，假眼为蓝
            if (LevelInfoManager.Instance.m_bObserverMode)
            {
                if (eye.TeamID == 2)
                {
                    eyeObj.GetComponent<UISprite>().spriteName = "ObRedEye";
                }
                else
                {
                    eyeObj.GetComponent<UISprite>().spriteName = "ObBlUEye";
                }
            }
        }
    }

    /// <summary>
    /// Hides a ward icon and parks it under the next negative key instead of destroying it. Unknown
    /// ids are ignored. Example: with a count of 0, removing ward 101 stores its icon under -1 and
    /// sets the count to 1.
    /// </summary>
    public void RemoveEye(int id)
    {
        if (mDicEye.ContainsKey(id))
        {
            mDicEye[id].SetActive(false);
            mEyeRecycleCount++;
            mDicEye[-mEyeRecycleCount] = mDicEye[id];
            mDicEye.Remove(id);
        }
    }

    /// <summary>
    /// Clears the AI list and snapshots the actors to draw. Soldiers, wards and OTHERSUB actors are
    /// left out, as are actors without a GameObject and duplicates. Soldiers and wards get their
    /// own update paths.
    /// </summary>
    protected override void OnBattleStart(object sender, EventArgs e)
    {
        mListAIActor.Clear();

        DynamicCharactorMgr.Instance.GetAllCharactors(mListActor);

        mTempListActor.Clear();
        for (int i = 0; i < mListActor.Count; i++)
        {
            DynamicCharactor actor = mListActor[i];

            if (actor == null) continue;

            if (actor.staticData.RoleType == EACTORROLETYPE.ACTORTYPE_SOLDIER
                || actor.staticData.RoleType == EACTORROLETYPE.ACTORTYPE_EYE
                || actor.staticData.RoleType == EACTORROLETYPE.ACTORTYPE_OTHERSUB)
            {
                continue;
            }

            if (null != actor.gameObject && !mTempListActor.Contains(actor)) mTempListActor.Add(actor);
        }

        // Looks up the local hero by master ID. In the glow modes it binds the slot-4 skill
        // cooldown to OnSkillCDTimeChange.
        myActor = DynamicCharactorMgr.Instance.FindCharactor(LevelInfoManager.Instance.GetMainHeroMasterID());
        if (myActor != null)
        {
            myActor.Alive.AddListener(_OnMyHeroAlive);
            if (CombatDataRemoteManager.Instance.MapMode == CombatMapMode.MAP_MODE_3V3_DR_CheckPoint ||
                CombatDataRemoteManager.Instance.MapMode == CombatMapMode.MAP_MODE_3V3_DR ||
                CombatDataRemoteManager.Instance.MapMode == CombatMapMode.MAP_MODE_3v3V1_MiniMap ||
                CombatDataRemoteManager.Instance.MapMode == CombatMapMode.MAP_MODE_Drama_3V3 ||
                CombatDataRemoteManager.Instance.MapMode == CombatMapMode.MAP_MODE_TKPS)
            {
                HeroSkillModel model = myActor.GetSkillModelByIndex(4);
                mCachedSkillCDListener = new SkillCDListener(myActor, model, OnSkillCDTimeChange);
            }
        }
    }

    /// <summary>
    /// Colours the two dragon icons by camp. Camp A sees the little dragon colour on the lower icon
    /// and the big one on the upper; camp B is swapped; any other camp leaves the colours
    /// unchanged.
    /// </summary>
    private void _InitSetDragon()
    {
        if (LevelInfoManager.Instance.PlayerTeamCamp == CampType.CampA)
        {
            mDownDragon.color = LittleDragonColor;
            mUpDragon.color = BigDragonColor;
        }
        else if (LevelInfoManager.Instance.PlayerTeamCamp == CampType.CampB)
        {
            mUpDragon.color = LittleDragonColor;
            mDownDragon.color = BigDragonColor;
        }
    }

    /// <summary>
    /// Clears the caches, removes every listener added in _InitListener and the hero Alive
    /// listener, disposes the cooldown listener, then clears Instance.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        mDicRole.Clear();
        mListActor.Clear();
        mDicEye.Clear();
        mDicCluster.Clear();

        //AIobj
        mListAIActor.Clear();
        mListPrompt.Clear();
        LevelEventManager.Instance.RemoveEventListener(LevelEventDefine.AI_SET_SHOW_LIST, _SetAIShowList);
        LevelEventManager.Instance.RemoveEventListener(LevelEventDefine.PLAYER_JOYSTICK_MOVE_END, _OnNotifyJoystickMoveEnd);
        UILogicManager.Instance.RemoveEventListener(UILogicEventDefine.EUILogicEvent.NotifyJoyStickMove, _OnNotifyJoyStickMove);
        LevelEventManager.Instance.RemoveEventListener(LevelEventDefine.LEVEL_ACTIVE_ACTOR_CHANGED, _OnActiveActorChanged);
        LevelEventManager.Instance.RemoveEventListener(LevelEventDefine.CLUSTER_ADD_EVENT, _OnClusterAdd);
        LevelEventManager.Instance.RemoveEventListener(LevelEventDefine.CLUSTER_APPEAR, _OnClusterAppear);
        LevelEventManager.Instance.RemoveEventListener(LevelEventDefine.CLUSTER_DISAPPEAR, _OnClusterDispear);
        LevelEventManager.Instance.RemoveEventListener(LevelEventDefine.COMBAT_START, _OnCombatStart);

        if (myActor != null)
        {
            myActor.Alive.RemoveListener(_OnMyHeroAlive);
        }
        if (mCachedSkillCDListener != null)
        {
            mCachedSkillCDListener.Dispose();
        }

        Instance = null;
        hasSetSoliderIconPoolSize = false;
    }

    /// <summary>
    /// Runs at most once per ELAPSE_TIME. The accumulator is reset to zero rather than reduced, so
    /// overshoot is dropped. Example: at 0.03 s per frame the pass runs on the fourth frame at 0.12
    /// s, and the next one four frames later.
    /// </summary>
    private void Update()
    {
        fElapseTime += Time.deltaTime;
        if (fElapseTime < ELAPSE_TIME) return;
        fElapseTime = 0f;

        UpdateCharactorList();

        // AI icons are skipped entirely when the settings component turned IsShowAIObj off.
        if (IsShowAIObj) UpdateAICharactorList();

        // Ward visibility is refreshed only for observers; for players, ward icons keep the state
        // set by AddEye/RemoveEye.
        if (LevelInfoManager.Instance.m_bObserverMode)
        {
            UpdateEye();
        }
        UpdateSoldierList();
    }

    /// <summary>
    /// Creates and repositions icons for the actors in mTempListActor. Besides the battle-start
    /// filter it skips TOWER_BASE, neutral organisms, follow NPCs and embodiment heroes, because
    /// _OnActiveActorChanged can add actors that never passed that filter.
    /// </summary>
    private void UpdateCharactorList()
    {
        for (int i = 0; i < mTempListActor.Count; i++)
        {
            DynamicCharactor actor = mTempListActor[i];

            if (actor == null) continue;
            if (actor.staticData == null) continue;

            if (actor.staticData.RoleType == EACTORROLETYPE.ACTORTYPE_SOLDIER ||
                actor.staticData.RoleType == EACTORROLETYPE.ACTORTYPE_EYE ||
                actor.staticData.RoleType == EACTORROLETYPE.ACTORTYPE_OTHERSUB ||
                actor.staticData.RoleType == EACTORROLETYPE.ACTORTYPE_TOWER_BASE ||
                actor.staticData.RoleType == EACTORROLETYPE.ACTORTYPE_NEUTRAL_ORGANISM||
                actor.staticData.RoleType == EACTORROLETYPE.ACTORTYPE_FOLLOW_NPC)
            {
                continue;
            }
            else if(actor.staticData.RoleType == EACTORROLETYPE.ACTORTYPE_HERO && actor.staticData.SubRoleType == EACTORACTIONTYPE.HERO_TYPE_EMBODIMENT)
            {
                continue;
            }

            GameObject role = null;

            // If the cached icon was destroyed, the entry is dropped and the actor skipped for
            // this pass. The next pass then builds a fresh icon.
            if (mDicRole.ContainsKey(actor.InstanceID))
            {
                role = mDicRole[actor.InstanceID];
                if (role == null || role.transform == null)
                {
                    mDicRole.Remove(actor.InstanceID);
                    continue;
                }
            }
            else if (actor.gameObject != null)
            {
                // A missing prefab skips the actor without caching anything, so the lookup is
                // retried every pass.
                GameObject rolePre = GetMapElementPrefab(actor);
                if (rolePre == null)
                {
                    //is maybe died
                    continue;
                }
                // Heroes go under the Heros node and every other drawn type under Buildings, which
                // keeps hero icons in their own group.
                if (actor.staticData.RoleType == EACTORROLETYPE.ACTORTYPE_HERO)
                {
                    role = objHeros.xGameAddChild(rolePre);
                }
                else
                {
                    role = objBuildings.xGameAddChild(rolePre);
                }

                _InitSetRoleInfo(actor, role);

                if (role != null)
                {
                    mDicRole.Add(actor.InstanceID, role);
                }
            }

            if (role != null && role.transform != null && actor.transform != null)
            {
                Transform roleTrans = role.transform;
                Transform actorTrans = actor.transform;
                EACTORROLETYPE type = actor.staticData.RoleType;
                _SetActorInfo(actorTrans, roleTrans, type);

                // An icon is visible only when the actor is in the player's sight, alive, active
                // in the scene and not flagged as disappeared; if any one fails, the icon is
                // hidden.
                bool isInSight = RoleInOneSightMgr.Instance.IsInSight(actor.InstanceID);
                role.SetActive(isInSight && actor.Alive.Value && actor.gameObject.activeSelf && !actor.DissappearFlag.Value);
            }
        }
    }

    /// <summary>
    /// One-time setup of a new icon by role type. Heroes are scaled to 0.2 and get their skin head,
    /// crystals and bases are scaled to 0.3×0.4, other towers to 0.5, and structures are turned
    /// 320° about z. Observers colour by team camp, players by team ID.
    /// </summary>
    private void _InitSetRoleInfo(DynamicCharactor actor, GameObject role)
    {
        if (actor == null)
            return;
        //hero
        if (actor.staticData.RoleType == EACTORROLETYPE.ACTORTYPE_HERO)
        {
            role.transform.localScale = new Vector3(0.2f, 0.2f, 1);
            // The hero's combat info is looked up by OwnerID. If none is found, the head name
            // stays empty.
            CombatCharInfo charInfo = CombatDataRemoteManager.Instance.GetCombatCharByHeroInstanceID(actor.OwnerID);

            string heroName = string.Empty;
            if (charInfo != null)
            {
                heroName = HeroPictureManager.GetSkinHeadName(charInfo.combatHero.heroSkin_id);
            }

            // The battle atlas is loaded on first use and then kept on the base class for later
            // icons.
            if (BattleDynamicAtlas == null) BattleDynamicAtlas = DynamicAtlas.Instance.GetAtlas(DataManager.UIPrefabManager.UIDefine["BattleDynamicAtlas"]);

            var s = role.GetComponent<MiniMap_Hero>();
            var sh = role.GetComponent<MinMap_HeroSign>();
            if (s != null)
            {
                s.SetInfo(actor, BattleDynamicAtlas, string.Format("{0}", heroName));
                if (sh) sh.SetInfo(actor);
                if (LevelInfoManager.Instance.m_bObserverMode)
                {
                    TeamStatics csTeam;
                    if (LevelInfoManager.Instance.GetTeamStatics(actor.TeamID, out csTeam))
                    {
                        s.SetCamp(csTeam.TeamCamp, false);
                    }
                }
                else
                {
                    // The second argument marks whether this icon belongs to the local main hero.
                    s.SetTeam(actor.TeamID, actor.InstanceID == LevelInfoManager.Instance.GetMainHeroID());
                }
            }
        }
        //Tower
        else if (actor.staticData.RoleType == EACTORROLETYPE.ACTORTYPE_TOWER)
        {
            if (actor.staticData.SubRoleType == EACTORACTIONTYPE.TOWER_TYPE_CRYSTAL)
            {
                if (LevelInfoManager.Instance.m_bObserverMode)
                {
                    TeamStatics csTeam;
                    if (LevelInfoManager.Instance.GetTeamStatics(actor.TeamID, out csTeam))
                    {
                        MiniMap_Camp t = role.GetComponent<MiniMap_Camp>();
                        if (t != null)
                        {
                            t.SetCamp(csTeam.TeamCamp);
                        }
                    }
                }
                else
                {
                    MiniMap_Camp t = role.GetComponent<MiniMap_Camp>();
                    if (t != null)
                    {
                        t.SetTeam(actor.TeamID);
                    }
                }
                role.transform.localScale = new Vector3(0.3f, 0.4f, 1);
                role.transform.localRotation = Quaternion.Euler(0, 0, 320);
            }
            else
            {
                if (LevelInfoManager.Instance.m_bObserverMode)
                {
                    TeamStatics csTeam;
                    if (LevelInfoManager.Instance.GetTeamStatics(actor.TeamID, out csTeam))
                    {
                        MiniMap_Tower t = role.GetComponent<MiniMap_Tower>();
                        if (t != null)
                        {
                            // Binding the tower and adding its listener let the tower icon follow
                            // that tower's own state after creation.
                            t.SetActor(actor);
                            t.AddListener();
                            t.SetCamp(csTeam.TeamCamp);
                        }
                    }
                }
                else
                {
                    MiniMap_Tower t = role.GetComponent<MiniMap_Tower>();
                    if (t != null)
                    {
                        t.SetActor(actor);
                        t.AddListener();
                        t.SetTeam(actor.TeamID);
                    }
                }
                role.transform.localScale = new Vector3(0.5f, 0.5f, 1);
                role.transform.localRotation = Quaternion.Euler(0, 0, 320);
            }
        }
        else if (actor.staticData.RoleType == EACTORROLETYPE.ACTORTYPE_TOWER_NEXUS)
        {
            if (LevelInfoManager.Instance.m_bObserverMode)
            {
                TeamStatics csTeam;
                if (LevelInfoManager.Instance.GetTeamStatics(actor.TeamID, out csTeam))
                {
                    MiniMap_Base t = role.GetComponent<MiniMap_Base>();
                    if (t != null)
                    {
                        t.SetCamp(csTeam.TeamCamp);
                    }
                }
            }
            else
            {
                role.GetComponent<MiniMap_Base>().SetTeam(actor.TeamID);
            }
            role.transform.localScale = new Vector3(0.3f, 0.4f, 1);
            role.transform.localRotation = Quaternion.Euler(0, 0, 320);
        }
    }

    /// <summary>
    /// Maps a world transform onto a map icon. For team 1 the world point (10, 0, 20) with ZoomRate
    /// 2 becomes (20, 40, 0). Hero icons also turn by the negative world yaw, so a yaw of 90 gives
    /// -90 about z.
    /// </summary>
    private void _SetActorInfo(Transform actorTrans, Transform mapRoleTrans, EACTORROLETYPE roleType)
    {
        if (LevelInfoManager.Instance.PlayerTeamID == 1)
        {
            mapRoleTrans.localPosition = new Vector3(actorTrans.position.x, actorTrans.position.z, actorTrans.position.y) * ZoomRate;

            if (roleType == EACTORROLETYPE.ACTORTYPE_HERO)
            {
                mapRoleTrans.localRotation = Quaternion.Euler(0, 0, -actorTrans.rotation.eulerAngles.y);
                MiniMap_Hero roleObj = mapRoleTrans.GetComponent<MiniMap_Hero>();
                if (roleObj != null)
                    roleObj.UpdateIconRotation();
            }
        }
        else
        {
            // Other teams see the map mirrored through the centre. In 3V3_DR and 3v3V1_MiniMap the
            // result is shifted 10 units right: (10, 0, 20) with ZoomRate 2 becomes (-20, -40, 0)
            // + (10, 0, 0) = (-10, -40, 0).
            if (roleType != EACTORROLETYPE.ACTORTYPE_TOWER)
            {
                if (CombatDataRemoteManager.Instance.MapMode == CombatMapMode.MAP_MODE_3V3_DR ||
                    CombatDataRemoteManager.Instance.MapMode == CombatMapMode.MAP_MODE_3v3V1_MiniMap)
                {
                    mapRoleTrans.localPosition = new Vector3(actorTrans.position.x, actorTrans.position.z, actorTrans.position.y) * ZoomRate * -1
                        + new Vector3(10, 0, 0);
                }
                else
                {
                    mapRoleTrans.localPosition = new Vector3(actorTrans.position.x, actorTrans.position.z, actorTrans.position.y) * ZoomRate * -1;
                }
            }
            else
            {
                if (CombatDataRemoteManager.Instance.MapMode == CombatMapMode.MAP_MODE_3V3_DR ||
                    CombatDataRemoteManager.Instance.MapMode == CombatMapMode.MAP_MODE_3v3V1_MiniMap)
                {
                    mapRoleTrans.localPosition = new Vector3(actorTrans.position.x, actorTrans.position.z, actorTrans.position.y) * ZoomRate * -1
                        + new Vector3(10, 0, 0);
                }
                else
                {
                    mapRoleTrans.localPosition = new Vector3(actorTrans.position.x, actorTrans.position.z, actorTrans.position.y) * ZoomRate * -1;
                }
            }

            if (roleType == EACTORROLETYPE.ACTORTYPE_HERO)
            {
                // The extra 180° keeps the hero arrow matching the mirrored map, so a yaw of 90
                // gives 90 instead of -90.
                mapRoleTrans.localRotation = Quaternion.Euler(0, 0, -actorTrans.rotation.eulerAngles.y + 180);
                MiniMap_Hero roleObj = mapRoleTrans.GetComponent<MiniMap_Hero>();
                if (roleObj != null)
                    roleObj.UpdateIconRotation();
            }
        }
    }

    /// <summary>
    /// 更新英雄显示icon
    /// </summary>
    public void ChangeActiveHero(int activeHeroInstanceId)
    {
        // Swaps the highlighted hero icon. It turns off the camp state on the previous icon and on
        // for the new one, skipping either if it has no icon yet, then remembers the new id.
        if (mCurrentActiveHeroInstanceID == activeHeroInstanceId)
        {
            return;
        }

        GameObject heroObj = null;
        if (mDicRole.TryGetValue(mCurrentActiveHeroInstanceID, out heroObj) && heroObj != null)
        {
            SetMiniMapHeroCampState(mCurrentActiveHeroInstanceID, heroObj, false);
        }

        if (mDicRole.TryGetValue(activeHeroInstanceId, out heroObj) && heroObj != null)
        {
            SetMiniMapHeroCampState(activeHeroInstanceId, heroObj, true);
        }

        mCurrentActiveHeroInstanceID = activeHeroInstanceId;
    }

    /// <summary>
    /// Hides a dead tower's icon in every mode. Hero icons are hidden here only outside the listed
    /// modes, where the glow is also lit when the main hero dies.
    /// </summary>
    protected override void _OnActorDead(object sender, EventArgs param)
    {
        DynamicCharactor actor = sender as DynamicCharactor;
        if (actor == null)
            return;

        if (actor.staticData.RoleType == EACTORROLETYPE.ACTORTYPE_TOWER)
        {
            if (mDicRole.ContainsKey(actor.InstanceID))
            {
                mDicRole[actor.InstanceID].SetActive(false);
            }
        }
        // MAP_MODE_Drama_3V3 is not in this list, so in that mode hero death still hides the icon
        // and lights the glow, although Initilization treats Drama_3V3 as a cooldown-glow mode.
        if (CombatDataRemoteManager.Instance.MapMode != CombatMapMode.MAP_MODE_3V3_DR_CheckPoint &&
                CombatDataRemoteManager.Instance.MapMode != CombatMapMode.MAP_MODE_3V3_DR &&
                CombatDataRemoteManager.Instance.MapMode != CombatMapMode.MAP_MODE_3v3V1_MiniMap &&
                CombatDataRemoteManager.Instance.MapMode != CombatMapMode.MAP_MODE_TKPS)
        {
            if (actor.staticData.RoleType == EACTORROLETYPE.ACTORTYPE_HERO)
            {
                if (mDicRole.ContainsKey(actor.InstanceID))
                {
                    mDicRole[actor.InstanceID].SetActive(false);
                    if (actor.InstanceID == LevelInfoManager.Instance.GetMainHeroMasterID() && objMiniMapLight != null)
                    {
                        objMiniMapLight.SetActive(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Outside the listed modes the glow marks a dead main hero, so revival (bCur true) hides it. A
    /// false value is ignored here because _OnActorDead handles death.
    /// </summary>
    private void _OnMyHeroAlive(bool bCur, bool bLast)
    {
        if (CombatDataRemoteManager.Instance.MapMode != CombatMapMode.MAP_MODE_3V3_DR_CheckPoint &&
                CombatDataRemoteManager.Instance.MapMode != CombatMapMode.MAP_MODE_3V3_DR &&
                CombatDataRemoteManager.Instance.MapMode != CombatMapMode.MAP_MODE_3v3V1_MiniMap &&
                CombatDataRemoteManager.Instance.MapMode != CombatMapMode.MAP_MODE_TKPS)
        {
            if (objMiniMapLight != null)
            {
                if (bCur)
                {
                    objMiniMapLight.SetActive(!bCur);
                }
            }
        }
    }

    /// <summary>
    /// Adds an AI actor to the list UpdateAICharactorList draws. Null senders, actors without a
    /// transform and duplicates are ignored.
    /// </summary>
    private void _SetAIShowList(object sender, EventArgs param)
    {
        AICharactor actor = sender as AICharactor;
        if (actor == null) return;
        if (null == actor.transform) return;

        if (!mListAIActor.Contains(actor)) mListAIActor.Add(actor);
    }

    /// <summary>
    /// Creates and repositions one icon per AI RoleID, then hides icons for missing or dead AI.
    /// After the loop it drops entries whose staticData was null.
    /// </summary>
    private void UpdateAICharactorList()
    {
        for (int i = 0; i < mListAIActor.Count; i++)
        {
            AICharactor actor = mListAIActor[i];
            if (actor == null || actor.staticData == null)
            {
                mDelListAIActor.Add(actor);
                continue;
            }

            GameObject aiObj = null;

            // A destroyed icon is dropped and its actor skipped for this pass; the icon is rebuilt
            // on the next pass.
            if (mDicAIRole.ContainsKey(actor.staticData.RoleID))
            {
                aiObj = mDicAIRole[actor.staticData.RoleID];
                if (aiObj == null || aiObj.transform == null)
                {
                    mDicAIRole.Remove(actor.staticData.RoleID);
                    continue;
                }
            }
            else
            {
                GameObject rolePre = GetMapAIObjectPrefab(actor);
                if (rolePre == null)
                {
                    return;
                }

                aiObj = objMapRoot.xGameAddChild(rolePre);
                if (aiObj != null)
                {
                    mDicAIRole.Add(actor.staticData.RoleID, aiObj);
                }
            }

            if (aiObj != null && aiObj.transform != null && actor.transform != null)
            {
                Transform aiObjTrans = aiObj.transform;
                Transform actorTrans = actor.transform;

                _SetAIActorInfo(actor, actorTrans, aiObjTrans);
            }
        }

        // Hiding runs after positioning, so a dead AI's icon ends the pass hidden whatever
        // SetObjActive set above.
        _HideDeadAIRole();

        // Deferred removal: entries collected during the loop are removed only now, so the loop
        // never sees the list change.
        for (int i = 0; i < mDelListAIActor.Count; i++)
        {
            if (mDelListAIActor[i] != null) mListAIActor.Remove(mDelListAIActor[i]);
        }

        mDelListAIActor.Clear();
    }


    /// <summary>
    /// 设置Ai挂载点
    /// </summary>
    /// <param name="aiActor">Ai 脚本</param>
    /// <param name="aiRoleTrans">Game Ai </param>
    /// <param name="mapRoleTrans">地图上的Ai</param>
    private void _SetAIActorInfo(AICharactor aiActor, Transform aiRoleTrans, Transform mapRoleTrans)
    {
        if (mapRoleTrans != null)
        {
            MiniMap_AIObj roleObj = mapRoleTrans.GetComponent<MiniMap_AIObj>();
            roleObj.SetObjActive(aiActor, aiRoleTrans);

            if (LevelInfoManager.Instance.m_bObserverMode)
            {
                if (aiActor != null)
                {
                    DynamicCharactor actor = aiActor.GetContext();
                    TeamStatics csTeam;
                    if (actor != null && LevelInfoManager.Instance.GetTeamStatics(actor.TeamID, out csTeam))
                    {
                        if (roleObj != null)
                        {
                            roleObj.SetType(csTeam.TeamCamp);
                        }

                        if (csTeam.TeamCamp == CampType.CampA)
                        {
                            mapRoleTrans.localPosition = new Vector3(aiRoleTrans.position.x, aiRoleTrans.position.z, aiRoleTrans.position.y) * ZoomRate;
                            mapRoleTrans.localRotation = Quaternion.Euler(0, 0, -aiRoleTrans.rotation.eulerAngles.y);
                        }
                        else if (csTeam.TeamCamp == CampType.CampB)
                        {
                            mapRoleTrans.localPosition = new Vector3(aiRoleTrans.position.x, aiRoleTrans.position.z, -aiRoleTrans.position.y) * -1 * ZoomRate;
                            mapRoleTrans.localRotation = Quaternion.Euler(0, 0, -aiRoleTrans.rotation.eulerAngles.y + 180);
                        }
                    }
                }
            }
            else
            {
                if (roleObj != null)
                {
                    roleObj.SetType(CampType.CampA);
                }
                if (LevelInfoManager.Instance.PlayerTeamID == 1)
                {
                    mapRoleTrans.localPosition = new Vector3(aiRoleTrans.position.x, aiRoleTrans.position.z, aiRoleTrans.position.y) * ZoomRate;
                    mapRoleTrans.localRotation = Quaternion.Euler(0, 0, -aiRoleTrans.rotation.eulerAngles.y);
                }
                else
                {
                    if (CombatDataRemoteManager.Instance.MapMode == CombatMapMode.MAP_MODE_3V3_DR ||
                        CombatDataRemoteManager.Instance.MapMode == CombatMapMode.MAP_MODE_3v3V1_MiniMap)
                    {
                        mapRoleTrans.localPosition = new Vector3(aiRoleTrans.position.x, aiRoleTrans.position.z, aiRoleTrans.position.y) * -1 * ZoomRate
                            + new Vector3(10, 0, 0);
                    }
                    else
                    {
                        mapRoleTrans.localPosition = new Vector3(aiRoleTrans.position.x, aiRoleTrans.position.z, aiRoleTrans.position.y) * -1 * ZoomRate;
                    }
                    mapRoleTrans.localRotation = Quaternion.Euler(0, 0, -aiRoleTrans.rotation.eulerAngles.y + 180);
                }
            }
        }
    }

    /// <summary>
    /// For each AI icon this searches mListAIActor for an actor with the icon's RoleID. The icon is
    /// hidden when none is found or the actor is Dead. This method never re-shows an icon.
    /// </summary>
    private void _HideDeadAIRole()
    {

        foreach (var key in mDicAIRole)
        {
            AICharactor aiActor = mListAIActor.Find((find) =>
            {
                if (find != null && find.staticData != null && find.staticData.RoleID == key.Key) return true;
                return false;
            });
            if (aiActor == null || aiActor.State == EAIObjectState.Dead)
            {
                key.Value.gameObject.SetActive(false);
            }
        }
    }

    private void UpdateCamera()
    {
        if (mMiniMapCameraView == null)
        {
            GameObject prefab = base.miniMapBattleCameraPrefab;
            if (prefab == null)
            {
                return;
            }

            GameObject go = objMapRoot.xGameAddChild(prefab);
            if (go != null)
            {
                mMiniMapCameraView = go.GetComponent<MiniMap_CameraView>();
                if (mMiniMapCameraView != null)
                {
                    Transform ts = mMiniMapCameraView.transform.FindChild("Sprite");
                    if (ts != null) ts.localRotation = Quaternion.Euler(0, 0, 90 - mapRotateAngle);
                }
            }
        }

        if (mMiniMapCameraView != null)
        {
            if (mCameraTrans == null && battleCameraObject != null) mCameraTrans = battleCameraObject.transform;

            if (mCameraTrans != null)
            { mMiniMapPos = ConvertWorldToMiniMap(mCameraTrans.position); }

            mMiniMapCameraView.SetPosition(mMiniMapPos);
        }
    }

    /// <summary>
    /// Refreshes visibility of live ward icons only; parked icons under keys ≤ 0 are skipped. The
    /// visibility rule is the same sight, alive, active and not-disappeared test used for heroes.
    /// </summary>
    private void UpdateEye()
    {
        if (mDicEye.Count == 0)
        {
            return;
        }

        foreach (KeyValuePair<int, GameObject> v in mDicEye)
        {
            if (v.Key > 0)
            {
                DynamicCharactor eye = DynamicCharactorMgr.Instance.FindCharactor(v.Key);
                if (eye != null)
                {
                    CharactorRendererController controller = eye.GetController<CharactorRendererController>();

                    bool isInSight = RoleInOneSightMgr.Instance.IsInSight(eye.InstanceID);
                    v.Value.SetActive(isInSight && eye.Alive.Value && eye.gameObject.activeSelf && !eye.DissappearFlag.Value);
                }
            }
        }
    }

    /// <summary>
    /// Gives every soldier its own icon stored on the actor's MiniMapGo, then repositions it and
    /// sets its visibility each pass. Non-soldier entries returned by the manager are skipped.
    /// </summary>
    private void UpdateSoldierList()
    {
        DynamicCharactorMgr.Instance.GetAllCharactors(m_soliders);

        for (int i = 0; i < m_soliders.Count; i++)
        {
            DynamicCharactor soliderActor = m_soliders[i];
            if (soliderActor == null) continue;
            if (soliderActor.staticData == null) continue;

            if (soliderActor.staticData.RoleType != EACTORROLETYPE.ACTORTYPE_SOLDIER) continue;

            if (soliderActor.MiniMapGo != null)
            {
                // A destroyed icon is cleared from the actor and the soldier skipped. The next
                // pass fetches a new one.
                if (soliderActor.MiniMapGo.transform == null)
                {
                    soliderActor.MiniMapGo = null;
                    continue;
                }
            }
            else
            {
                // The icon is taken from the shared cache first. Only on a miss is the UI prefab
                // loaded and instantiated, and the new copy handed to the cache under the same
                // path key.
                soliderActor.MiniMapGo = GameObjectCacheMgr.GetInstance().GetObject(path_soldier, Vector3.zero, true) as GameObject;
                if (soliderActor.MiniMapGo == null)
                {
                    soliderActor.MiniMapGo = FS.LoadUI(path_soldier);
                    soliderActor.MiniMapGo = GameObject.Instantiate(soliderActor.MiniMapGo) as GameObject;
                    if (soliderActor.MiniMapGo != null)
                    {
                        GameObjectCacheMgr.GetInstance().SetObject(path_soldier, soliderActor.MiniMapGo);
                    }
                }
                // Sets the pool capacity to 40 the first time this instance creates a soldier
                // icon.
                if (!hasSetSoliderIconPoolSize)
                {
                    hasSetSoliderIconPoolSize = true;
                    GameObjectCacheMgr.GetInstance().SetPoolCapacity(path_soldier, 40);
                }
                if (soliderActor.MiniMapGo == null) continue;

                // Colouring happens once, when the icon is fetched. Observers see team 1 blue and
                // others red; players see allies of the current team green and everyone else red.
                if (LevelInfoManager.Instance.m_bObserverMode)
                {
                    if (soliderActor.TeamID == 1)
                    {
                        UISprite sprite = soliderActor.MiniMapGo.GetComponent<UISprite>();
                        if (sprite != null)
                        {
                            sprite.color = Color.blue;
                        }
                    }
                    else
                    {
                        UISprite sprite = soliderActor.MiniMapGo.GetComponent<UISprite>();
                        if (sprite != null)
                        {
                            sprite.color = Color.red;
                        }
                    }
                }
                else if (LevelInfoManager.IsFriend(soliderActor.TeamID, LevelInfoManager.Instance.CurrentTeamID))
                {
                    UISprite sprite = soliderActor.MiniMapGo.GetComponent<UISprite>();
                    if (sprite != null)
                    {
                        sprite.color = Color.green;
                    }
                }
                else
                {
                    UISprite sprite = soliderActor.MiniMapGo.GetComponent<UISprite>();
                    if (sprite != null)
                    {
                        sprite.color = Color.red;
                    }
                }

                // Re-parents the icon under Soliders so it shares the map's coordinate space.
                objSoliders.xGameAddChildImp(soliderActor.MiniMapGo);
                _InitSetRoleInfo(soliderActor, soliderActor.MiniMapGo);
            }

            if (soliderActor.MiniMapGo != null && soliderActor.MiniMapGo.transform != null && soliderActor.transform != null)
            {
                Transform soliderTrans = soliderActor.MiniMapGo.transform;
                Transform actorTrans = soliderActor.transform;
                EACTORROLETYPE type = soliderActor.staticData.RoleType;
                _SetActorInfo(actorTrans, soliderTrans, type);

                bool isInSight = RoleInOneSightMgr.Instance.IsInSight(soliderActor.InstanceID);
                soliderActor.MiniMapGo.SetActive(isInSight && soliderActor.Alive.Value && soliderActor.gameObject.activeSelf && !soliderActor.DissappearFlag.Value);
            }
        }
    }

    private void UpdateFog()
    {
        if (CombatDataRemoteManager.Instance.MapMode == CombatMapMode.MAP_MODE_3V3_DR ||
                 CombatDataRemoteManager.Instance.MapMode == CombatMapMode.MAP_MODE_Drama_3V3 ||
                 CombatDataRemoteManager.Instance.MapMode == CombatMapMode.MAP_MODE_TKPS)
        {
            return;
        }

        if (null != mFog && null != GalbetecFogOfWar.GetInstance())
        {
            if (LevelInfoManager.Instance.FogOfWar)
            {
                if (!mFog.gameObject.activeSelf)
                    mFog.gameObject.SetActive(true);

                mFog.mainTexture = GalbetecFogOfWar.GetInstance().FogOfWarMap;
            }
            else
            {
                if (mFog.gameObject.activeSelf)
                    mFog.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Flashes an alarm prompt when a tracked tower or base is hit. Dead or unknown defenders and
    /// actors without an icon are ignored.
    /// </summary>
    protected override void _OnDamage(object sender, EventArgs param)
    {
        DynamicCharactor actor = sender as DynamicCharactor;
        if (actor == null) return;

        DamageInfo damageInfo = param as DamageInfo;
        if (damageInfo == null) return;

        DynamicCharactor defender = DynamicCharactorMgr.Instance.FindCharactor(damageInfo.iDefencerID);

        if (defender == null || defender.staticData == null || !defender.Alive.Value)
            return;

        if (!mDicRole.ContainsKey(defender.InstanceID))
            return;

        GameObject roleObj = mDicRole[defender.InstanceID];
        if (roleObj == null)
            return;

        // Players see alarms only for their own team's structures; observers see them for both
        // teams.
        if (!LevelInfoManager.Instance.m_bObserverMode && defender.TeamID != LevelInfoManager.Instance.PlayerTeamID)
        {
            return;
        }

        if (defender.staticData.RoleType == EACTORROLETYPE.ACTORTYPE_TOWER || defender.staticData.RoleType == EACTORROLETYPE.ACTORTYPE_TOWER_NEXUS)
        {
            // The prompt is placed on the structure's icon and renamed to its InstanceID. Later
            // hits then find the same prompt and replay it instead of taking another.
            Transform promptObj = _GetPromptObject(defender.InstanceID);
            if (promptObj != null)
            {
                promptObj.gameObject.SetActive(true);
                promptObj.name = defender.InstanceID.ToString();
                Transform ts = promptObj.transform;
                ts.localPosition = roleObj.transform.localPosition;
                var script = ts.GetComponent<BattleMapPrompt_UI>();
                if (null != script)
                {
                    script.PlayAnimation();
                }
            }
        }
    }

    /// <summary>
    /// Picks a prompt for a structure. The prompt already named with this InstanceID comes first,
    /// then the first hidden one. It returns null when all three are busy with other structures,
    /// and that hit then shows no prompt.
    /// </summary>
    private Transform _GetPromptObject(int InstanceID)
    {
        Transform ts = null;
        for (int i = 0; i < mListPrompt.Count; i++)
        {
            if (mListPrompt[i].name == InstanceID.ToString())
            {
                return mListPrompt[i].transform;
            }
        }

        for (int i = 0; i < mListPrompt.Count; i++)
        {
            if (!mListPrompt[i].activeSelf)
            {
                return mListPrompt[i].transform;
            }
        }

        return ts;
    }

    private bool _IsInMiniMap(float x, float y)
    {
        float dx = MiniMapWidth / 2;
        float dy = MiniMapHeight / 2;
        if (x > -dx && x < dx && y > -dy && y < dy)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Dragon colours are applied once combat starts, when PlayerTeamCamp is set.
    /// </summary>
    private void _OnCombatStart(object sender, EventArgs e)
    {
        _InitSetDragon();
    }

    private void _OnNotifyPlayerStatus(object param)
    {
        int iStatu = (int)param;
        if ((iStatu & (int)StatusType.STATUS_CAN_USE_TOWER) == (int)StatusType.STATUS_CAN_USE_TOWER)
        {
            _InitSetDragon();
        }
    }

    /// <summary>
    /// Shows the skill-direction arrow on the main hero's icon. Its z rotation is -angle plus
    /// CameraAngle (35), and camp B adds 180. Example: an angle of 90 gives -55 for camp A and 125
    /// for camp B.
    /// </summary>
    private void _OnNotifyJoyStickMove(object param)
    {
        float angle = (float)param;
        if (objSkillDirection == null)
        {
            // The arrow is created on first use and then reused; the end event only hides it.
            objSkillDirection = objMapRoot.xGameAddChild(SkillDirectionPrefab);
        }
        if (objSkillDirection != null)
        {
            objSkillDirection.SetActive(true);
            if (LevelInfoManager.Instance.PlayerTeamCamp == CampType.CampA)
                objSkillDirection.transform.rotation = Quaternion.Euler(new Vector3(0, 0, -angle + this.CameraAngle));
            else
                objSkillDirection.transform.rotation = Quaternion.Euler(new Vector3(0, 0, -angle + this.CameraAngle + 180));
            if (_GetActiveHeroTransform() != null)
            {
                objSkillDirection.transform.localPosition = _GetActiveHeroTransform().localPosition;
            }
        }
    }

    private void _OnNotifyJoystickMoveEnd(object sender, EventArgs param)
    {
        if (objSkillDirection != null)
        {
            objSkillDirection.SetActive(false);
        }
    }

    /// <summary>
    /// When the active actor changes, a hero on the player's team becomes the highlighted icon. The
    /// actor is also added to mTempListActor if missing, so actors that appear after battle start
    /// still get icons.
    /// </summary>
    private void _OnActiveActorChanged(object raiser, EventArgs e)
    {
        DynamicCharactor actor = raiser as DynamicCharactor;
        if (!CharactorHelper.IsValid(actor))
            return;
        if (actor.TeamID == LevelInfoManager.Instance.PlayerTeamID)
            ChangeActiveHero(actor.InstanceID);

        if (mTempListActor.Contains(actor)) return;
        lock (mTempListActor)
        {
            mTempListActor.Add(actor);
        }
    }

    /// <summary>
    /// Looks up the icon by the main hero ID, not the master ID used in OnBattleStart, and returns
    /// null if that hero has no icon yet.
    /// </summary>
    private Transform _GetActiveHeroTransform()
    {
        int id = LevelInfoManager.Instance.GetMainHeroID();
        if (mDicRole.ContainsKey(id))
        {
            return mDicRole[id].transform;
        }
        return null;
    }

    /// <summary>
    /// Fills the glow texture with the remaining cooldown share; for example, 3 s left of 10 s
    /// gives fillAmount 0.3.
    /// </summary>
    protected virtual void OnSkillCDTimeChange(float curCDTime, float totalCDTime)
    {
        if (null == objMiniMapLight) return;
        objMiniMapLight.GetComponent<UITexture>().fillAmount = curCDTime / totalCDTime;
    }

    #endregion
    #region Cluster

    /// <summary>
    /// Resolves the cluster's actor from its instance id and hands it to AddCluster, which ignores
    /// unknown actors.
    /// </summary>
    private void _OnClusterAdd(object raiser, EventArgs e)
    {
        ClusterArgs clu = e as ClusterArgs;
        if (clu != null)
        {
            DynamicCharactor cluAc = DynamicCharactorMgr.Instance.FindCharactor(clu.insid);
            AddCluster(clu.cluid, cluAc);
        }
    }

    /// <summary>
    /// Shows an existing cluster icon; ids without an icon are ignored.
    /// </summary>
    private void _OnClusterAppear(object raiser, EventArgs e)
    {
        ClusterArgs clu = e as ClusterArgs;
        if (clu != null)
        {
            if (mDicCluster.ContainsKey(clu.cluid))
            {
                mDicCluster[clu.cluid].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Hides an existing cluster icon without removing it, so a later appear event can show it
    /// again.
    /// </summary>
    private void _OnClusterDispear(object raiser, EventArgs e)
    {
        ClusterArgs clu = e as ClusterArgs;
        if (clu != null)
        {
            if (mDicCluster.ContainsKey(clu.cluid))
            {
                mDicCluster[clu.cluid].SetActive(false);
            }
        }
    }

    #endregion
    #region Get
    /// <summary>
    ///小地图基础属性
    /// </summary>
    /// <returns></returns>
    public GameObject MapRoot()
    {
        return objMapRoot;
    }
    #endregion

    /// <summary>
    /// Adds one icon per cluster id. Null actors, already known ids and missing prefabs are
    /// ignored. The icon is positioned only here, so it does not follow the actor afterwards.
    /// </summary>
    public void AddCluster(int cluId, DynamicCharactor cluAc)
    {
        if (cluAc != null && !mDicCluster.ContainsKey(cluId))
        {
            GameObject cluPre = GetMapElementPrefab(cluAc);
            if (cluPre == null)
            {
                return;
            }
            GameObject cluObj = objCluster.xGameAddChild(cluPre);
            mDicCluster[cluId] = cluObj;
            Transform cluTs = cluObj.transform;

            Transform actorTs = cluAc.transform;
            EACTORROLETYPE type = cluAc.staticData.RoleType;
            _SetActorInfo(actorTs, cluTs, type);
        }
    }
}
