/*
 * Picks the minimap marker prefab for each battle actor and converts positions between minimap and
 * world space. On Awake it copies map sizes, role root and rotation from an XDataBaseBattleMap on
 * the same object. It then loads the marker prefabs from the MiniMapRole UI folder, subscribes to
 * level and dynamic-atlas events, fetches the battle atlas and finds the camera root. At battle
 * start it fills a cached list of hero and tower actors. The lookup methods search that cache
 * first, fall back to the full actor manager, and add what they find to the cache.
 */
using System.Collections.Generic;
using UnityEngine;
using evvaRa.Charactor;

using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.AIObject;

using selneRo.Project.Assets.Scripts.DataManager;

public class BaseBattleMap : MonoBehaviour
{
    public int mapRealSize { get; private set; }

    public int mapMiniSize { get; private set; }

    /// <summary>
    /// Set in _InitComponent to the real size divided by the minimap size. The conversion methods
    /// below use ZoomRateX and ZoomRateY instead, and nothing in this class sets those.
    /// </summary>
    public float ZoomRate { get; set; }



    /// <summary>
    /// ConvertWorldToMiniMap multiplies by this value and ConvertMiniMapToWorld divides by it, so a
    /// value of zero makes the converted world X infinite or NaN.
    /// </summary>
    public float ZoomRateX { get; set; }
 
    public float ZoomRateY { get; set; }
 

    public float mapRotateAngle { get; private set; }

    /// <summary>
    /// These marker prefabs are loaded once in _InitComponent and are shared templates. Any change
    /// made to them, as GetMapElementPrefab does for soldiers, carries into every later use.
    /// </summary>
    private GameObject objHero = null;
    private GameObject objTower = null;
    private GameObject objCamp = null;
    private GameObject objTowerDead = null;
    private GameObject objWarn = null;
    private GameObject objAIObject = null;

    private GameObject mGodDragonObj = null;
    private GameObject mRoleRoot = null;
    public GameObject roleRoot { get { return mRoleRoot; } }

    private GameObject objEye = null;
    private GameObject objSoldier = null;
    private GameObject mBaseObj = null;

    public UIAtlas BattleDynamicAtlas { get; set; }

    public GameObject TowerDeadPrefab
    {
        get { return objTowerDead; }
    }

    public GameObject MiniMapWarnPrefab
    {
        get { return objWarn; }
    }

    public GameObject SkillDirectionPrefab
    {
        get { return objAIObject; }
    }


    public string path = "UIPrefab/MiniMapRole/";

    private GameObject mBattleCameraPrefab;
    public GameObject miniMapBattleCameraPrefab
    {
        get { return mBattleCameraPrefab; }
    }

    #region 音速战队
    /// <summary>
    /// Boss marker prefabs, chosen by ClusterID in GetMapElementPrefab for actors whose role type
    /// matches none of the named branches.
    /// </summary>
    private GameObject mBoss1Obj = null;
    private GameObject mBoss2Obj = null;
    private GameObject mBoss3Obj = null;
    private GameObject mBoss4Obj = null;
    #endregion
    private GameObject mBattleCameraObj = null;

    public GameObject battleCameraObject { get { return mBattleCameraObj; } }

    /// <summary>
    /// Cache of actors, filled with heroes and towers at battle start and grown by the lookup
    /// methods' fallbacks. Entries are removed only when OnBattleStart clears it.
    /// </summary>
    private List<DynamicCharactor> mActorList = new List<DynamicCharactor>();

    /// <summary>
    /// The XDataBaseBattleMap values must be copied before _Init, because _InitComponent derives
    /// ZoomRate from mapRealSize and mapMiniSize. Without that component both sizes stay 0.
    /// </summary>
    protected virtual void Awake()
    {
        XDataBaseBattleMap instance = this.GetComponent<XDataBaseBattleMap>();
      
        if (instance != null)
        {
            this.enabled = instance.enabled;

            mapRealSize = instance.mapRealSize;
            mapMiniSize = instance.mapMiniSize;
            mRoleRoot = instance.roleRoot;
            mapRotateAngle = instance.mapRotateAngle;
        }
        _Init();
    }

    /// <summary>
    /// Returns the shared prefab, not an instance, for the actor's marker. It returns null when the
    /// actor or its GameObject is missing or inactive, or when no branch matches.
    /// </summary>
    public GameObject GetMapElementPrefab(DynamicCharactor actor)
    {
        GameObject res = null;
        if (actor == null || actor.gameObject == null || !actor.gameObject.activeSelf)
        {
            return null;
        }

        if (actor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.HERO)
        {
            res = objHero;
        }
        else if (actor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.TOWER)
        {
            if (actor.staticData.SubRoleType == CharactorDataDefine.EACTORACTIONTYPE.TOWER_CAMP_BASE)
            {
                res = objCamp;
            }
            else
            {
                res = objTower;
            }
        }
        else if (actor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.MINDEYE)
        {
            res = objEye;
        }
        else if (actor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.MADARMY)
        {
            res = mBaseObj;
        }
        else if (actor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.SOLDIER)
        {
            res = objSoldier;

            if (res != null)
            {
                // The soldier colour is written onto the shared prefab's sprite, so it holds
                // whatever the latest soldier lookup set. In observer mode team 1 is blue and any
                // other team red; otherwise friends of the current team are green and the rest
                // red.
                if (LevelInfoManager.GetInstance().m_bObserverMode)
                {
                    UISprite frontSprite = res.GetComponent<UISprite>();
                    if (frontSprite != null)
                    {
                        if (actor.TeamID == 1)
                        {
                            frontSprite.color = Color.blue;
                        }
                        else
                        {
                            frontSprite.color = Color.red;
                        }
                    }                    
                }
                else if (LevelInfoManager.IsFriend(actor.TeamID, LevelInfoManager.GetInstance().CurrentTeamID))
                {
                    UISprite frontSprite = res.GetComponent<UISprite>();
                    if (frontSprite != null)
                    {
                        frontSprite.color = Color.green;
                    }                    
                }
                else
                {
                    UISprite frontSprite = res.GetComponent<UISprite>();
                    if (frontSprite != null)
                    {
                        frontSprite.color = Color.red;
                    }                    
                }                               
            }          
        }
        // 音速战队
        else
        {
            // ClusterIDs 1 to 12 that are multiples of 3 get Boss2 and the other eight get Boss1;
            // 13 gets Boss4 and 14 gets Boss3. The sets do not overlap, so at most one assignment
            // runs, and any other ClusterID leaves the result null. Example: ClusterID 9 matches
            // only the second test and returns mBoss2Obj.
            if (actor.ClusterID == 1 ||
                actor.ClusterID == 2 ||
                actor.ClusterID == 4 ||
                actor.ClusterID == 5 ||
                actor.ClusterID == 7 ||
                actor.ClusterID == 8 ||
                actor.ClusterID == 10 ||
                actor.ClusterID == 11)
            {
                res = mBoss1Obj;
            }
            if (actor.ClusterID == 3 ||
                actor.ClusterID == 6 ||
                actor.ClusterID == 9 ||
                actor.ClusterID == 12)
            {
                res = mBoss2Obj;
            }
            if (actor.ClusterID == 14)
            {
                res = mBoss3Obj;
            }
            if (actor.ClusterID == 13)
            {
                res = mBoss4Obj;
            }
        }


        return res;
    }

    /// <summary>
    /// Every non-null AI actor gets the same prefab that SkillDirectionPrefab exposes. A null actor
    /// logs an error and returns null.
    /// </summary>
    public GameObject GetMapAIObjectPrefab(AICharactor aiActor)
    {
        GameObject res = null;
        if (aiActor == null)
        {
            Debug.LogError("The actor is null");
            return null;
        }

        res = objAIObject;
        return res;
    }

    public GameObject GetGodDragonPrefab()
    {
        return mGodDragonObj;
    }

    /// <summary>
    /// Prefabs load before listeners are added and before the virtual Initilization runs, so
    /// subclass setup and every registered handler find them already loaded.
    /// </summary>
    private void _Init()
    {
        _InitComponent();
        _InitListener();

        Initilization();
        InitData();
    }

    void _InitComponent()
    {
        objHero = (GameObject)cybeZo.FS.LoadUI(path + "Hero", typeof(GameObject));
        objTower = (GameObject)cybeZo.FS.LoadUI(path + "Tower", typeof(GameObject));
        objCamp = (GameObject)cybeZo.FS.LoadUI(path + "Camp", typeof(GameObject));
        objTowerDead = (GameObject)cybeZo.FS.LoadUI(path + "TowerDead", typeof(GameObject));
        objWarn = (GameObject)cybeZo.FS.LoadUI(path + "MiniMapPrompt", typeof(GameObject));
        objAIObject = (GameObject)cybeZo.FS.LoadUI(path + "AIObject", typeof(GameObject));
        objEye = (GameObject)cybeZo.FS.LoadUI(path + "Eye", typeof(GameObject));
        objSoldier = (GameObject)cybeZo.FS.LoadUI(path + "Solider1", typeof(GameObject));
        mBaseObj = (GameObject)cybeZo.FS.LoadUI(path + "Base", typeof(GameObject));
        mBattleCameraPrefab = (GameObject)cybeZo.FS.LoadUI(path + "CameraView", typeof(GameObject));

        mBoss1Obj = (GameObject)cybeZo.FS.LoadUI(path + "Boss1", typeof(GameObject));
        mBoss2Obj = (GameObject)cybeZo.FS.LoadUI(path + "Boss2", typeof(GameObject));
        mBoss3Obj = (GameObject)cybeZo.FS.LoadUI(path + "Boss3", typeof(GameObject));
        mBoss4Obj = (GameObject)cybeZo.FS.LoadUI(path + "Boss4", typeof(GameObject));

        // The map mode is read only once, here during Awake, so a mode set later does not load the
        // dragon head prefab.
        if (CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.DragonExtremeToward)
        {
            mGodDragonObj = (GameObject)cybeZo.FS.LoadUI(path + "DragonHead", typeof(GameObject));
        }

        // Example: a real size of 200 and a minimap size of 100 give 2.0. The sizes are divided as
        // floats, so a minimap size of 0 gives infinity, or NaN when both are 0, instead of
        // throwing.
        ZoomRate = mapRealSize * 1.0f / mapMiniSize;
    }

    /// <summary>
    /// This is the inverse of ConvertWorldToMiniMap. Minimap X and Y become world X and Z, each
    /// divided by its per-axis rate, and minimap Z carries the world height. Example: with both
    /// rates 0.5, (100, 50, 0) becomes (200, 0, 100).
    /// </summary>
    public Vector3 ConvertMiniMapToWorld(Vector3 vin)
    {

        Vector3 vres = new Vector3();

        vres.y = vin.z;
        vres.x = vin.x / this.ZoomRateX;

        vres.z = vin.y / this.ZoomRateY;;

        return vres;
    }

    /// <summary>
    /// Maps the world ground plane (X, Z) onto the minimap plane (X, Y), scaled by ZoomRateX and
    /// ZoomRateY, and keeps the world height in Z. Example: with both rates 0.5, world (200, 0,
    /// 100) becomes (100, 50, 0).
    /// </summary>
    public Vector3 ConvertWorldToMiniMap(Vector3 vin)
    {
        Vector3 vres = new Vector3();
        vres.z = vin.y;
        vres.x = vin.x * this.ZoomRateX;

        vres.y = vin.z * this.ZoomRateY;      
        return vres;
    }

    /// <summary>
    /// Each subscription here is paired with a removal in _RemoveListener, which OnDestroy calls,
    /// so the singletons do not keep a delegate to a destroyed component.
    /// </summary>
    private void _InitListener()
    {
        LevelEventManager.GetInstance().AddEventListener(LevelEventDefine.BATTLE_START, OnBattleStart);
        LevelEventManager.GetInstance().AddEventListener(LevelEventDefine.ACTOR_DEAD, _OnActorDead);
        LevelEventManager.GetInstance().AddEventListener(LevelEventDefine.DAMAGE, _OnDamage);

        selneRo.Project.UIScript.DynamicAtlas.GetInstance().DynamicAtlasCallback += OnNotifyDynamicAtalsSuccess;
    }

    /// <summary>
    /// Looks up the tagged camera root only when none is set. If no active object carries the
    /// "CameraRoot" tag, battleCameraObject stays null.
    /// </summary>
    private void InitData()
    {
        if (mBattleCameraObj == null)
        {
            mBattleCameraObj = GameObject.FindGameObjectWithTag("CameraRoot");
        }
    }


    private void _RemoveListener()
    {
        LevelEventManager.GetInstance().RemoveEventListener(LevelEventDefine.BATTLE_START, OnBattleStart);
        LevelEventManager.GetInstance().RemoveEventListener(LevelEventDefine.ACTOR_DEAD, _OnActorDead);
        LevelEventManager.GetInstance().RemoveEventListener(LevelEventDefine.DAMAGE, _OnDamage);

        selneRo.Project.UIScript.DynamicAtlas.GetInstance().DynamicAtlasCallback -= OnNotifyDynamicAtalsSuccess;
    }

    /// <summary>
    /// Virtual so subclasses can extend setup. It runs during Awake, after the prefabs are loaded
    /// and the listeners registered.
    /// </summary>
    protected virtual void Initilization()
    {
        BattleDynamicAtlas = selneRo.Project.UIScript.DynamicAtlas.GetInstance().GetAtlas(UIPrefabManager.UIDefine["BattleDynamicAtlas"]);
    }

    protected virtual void OnDestroy()
    {
        _RemoveListener();
        BattleDynamicAtlas = null;
    }

    private void Start()
    {

    }

    protected virtual void _OnActorDead(object sender, System.EventArgs param)
    {

    }

    protected virtual void _OnDamage(object sender, System.EventArgs param)
    {
    
    }

    /// <summary>
    /// Refetches the battle atlas whenever the dynamic atlas reports back, whatever the success
    /// flag says.
    /// </summary>
    private void OnNotifyDynamicAtalsSuccess(bool bSuccess)
    {
        BattleDynamicAtlas = selneRo.Project.UIScript.DynamicAtlas.GetInstance().GetAtlas(UIPrefabManager.UIDefine["BattleDynamicAtlas"]);
    }

    /// <summary>
    /// Rebuilds the cache from the actor manager at battle start. It keeps only heroes and towers
    /// that have a GameObject and skips duplicates.
    /// </summary>
    protected virtual void OnBattleStart(object sender, System.EventArgs param)
    {
        List<DynamicCharactor> actors = new List<DynamicCharactor>();
        DynamicCharactorMgr.GetInstance().GetAllCharactors(actors);
        mActorList.Clear();
        for (int i = 0; i < actors.Count; ++i)
        {
            DynamicCharactor actor = actors[i];
            if (actor == null || actor.staticData == null)
            {
                continue;
            }

            if (actor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.HERO || actor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.TOWER)
            {
                if (null != actor.gameObject && !mActorList.Contains(actor))
                {
                    mActorList.Add(actor);
                }
            }
        }
    }

    /// <summary>
    /// Acts only in observer mode, for a hero whose marker has a MiniMap_Hero component and whose
    /// team statistics are found. In that case it shows or hides the team's camp on the marker;
    /// every other case returns without a change.
    /// </summary>
    public void SetMiniMapHeroCampState(int instanceId, GameObject role, bool bActive)
    {
        if (role != null)
        {
            DynamicCharactor actor = GetActorByInstanceID(instanceId);
            if (actor != null && actor.staticData != null)
            {
                if (actor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.HERO)
                {
                    if (LevelInfoManager.GetInstance().m_bObserverMode)
                    {
                        MiniMap_Hero miniHero = role.GetComponent<MiniMap_Hero>();
                        TeamStatics teamData;
                        if (miniHero != null && LevelInfoManager.GetInstance().GetTeamStatics(actor.TeamID, out teamData))
                        {
                            miniHero.SetCamp(teamData.TeamCamp, bActive);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// A negative subType, such as the default -1, matches any sub-type; otherwise the role type
    /// and sub-type must both match. Example: type TOWER with subType (int)TOWER_CAMP_BASE returns
    /// only camp-base towers.
    /// </summary>
    public List<DynamicCharactor> GetActorListByType(CharactorDataDefine.EACTORROLETYPE type,int subType=-1)
    {
        List<DynamicCharactor> actors = new List<DynamicCharactor>();
        if (mActorList != null)
        {
            for (int i = 0, max = mActorList.Count; i < max; ++i)
            {
                DynamicCharactor actor = mActorList[i];
                if (actor == null || actor.staticData == null)
                {
                    continue;
                }
                if (subType >= 0)
                {
                    if (actor.staticData.RoleType == type && actor.staticData.SubRoleType == (CharactorDataDefine.EACTORACTIONTYPE)subType)
                    {
                        actors.Add(actor);
                    }
                }
                else if (actor.staticData.RoleType == type)
                {
                    actors.Add(actor);
                }
            }
        }

        // The manager is searched only when the cache yielded nothing. Matches are returned even
        // if their GameObject is null, but only matches with a GameObject are added to the cache.
        if (actors.Count == 0)
        {
            List<DynamicCharactor> tmpActors = new List<DynamicCharactor>();
            DynamicCharactorMgr.GetInstance().GetAllCharactors(tmpActors);
            for (int i = 0; i < tmpActors.Count; ++i)
            {
                DynamicCharactor actor = tmpActors[i];
                if (actor == null || actor.staticData == null)
                {
                    continue;
                }
                if (subType >= 0)
                {
                    if (actor.staticData.RoleType == type && actor.staticData.SubRoleType == (CharactorDataDefine.EACTORACTIONTYPE)subType)
                    {
                        if (null != actor.gameObject && !mActorList.Contains(actor))
                        {
                            mActorList.Add(actor);
                        }
                        actors.Add(actor);
                    }
                }
                else if (actor.staticData.RoleType == type)
                {
                    if (null != actor.gameObject && !mActorList.Contains(actor))
                    {
                        mActorList.Add(actor);
                    }
                    actors.Add(actor);
                }
            }
        }
        return actors;
    }

    /// <summary>
    /// Returns the first cached actor with this RoleID. Otherwise it scans the manager without
    /// stopping, so when several actors share the RoleID the last one in the manager's order is
    /// returned. It returns null when none matches.
    /// </summary>
    public DynamicCharactor GetActorByRoleID(int roleId)
    {
        DynamicCharactor res = null;
        if (mActorList != null)
        {
            for (int i = 0, max = mActorList.Count; i < max; ++i)
            {
                DynamicCharactor actor = mActorList[i];
                if (actor == null || actor.staticData == null)
                {
                    continue;
                }
                if (actor.staticData.RoleID == roleId)
                {
                    res = actor;
                    break;
                }
            }
        }

        if (res == null)
        {
            List<DynamicCharactor> tmpActors = new List<DynamicCharactor>();
            DynamicCharactorMgr.GetInstance().GetAllCharactors(tmpActors);
            for (int i = 0; i < tmpActors.Count; ++i)
            {
                DynamicCharactor actor = tmpActors[i];
                if (actor == null || actor.staticData == null)
                {
                    continue;
                }
                if (actor.staticData.RoleID == roleId)
                {
                    if (null != actor.gameObject && !mActorList.Contains(actor))
                    {
                        mActorList.Add(actor);
                    }
                    res = actor;
                }
            }
        }
        return res;
    }

    /// <summary>
    /// Uses the same two-stage search as GetActorByRoleID, keyed on InstanceID. A fallback hit that
    /// has a GameObject is added to the cache, so later lookups find it there.
    /// </summary>
    public DynamicCharactor GetActorByInstanceID(int instanceId)
    {
        DynamicCharactor res = null;
        if (mActorList != null)
        {
            for (int i = 0, max = mActorList.Count; i < max; ++i)
            {
                DynamicCharactor actor = mActorList[i];
                if (actor == null || actor.staticData == null)
                {
                    continue;
                }
                if (actor.InstanceID == instanceId)
                {
                    res = actor;
                    break;
                }
            }
        }

        if (res == null)
        {
            List<DynamicCharactor> tmpActors = new List<DynamicCharactor>();
            DynamicCharactorMgr.GetInstance().GetAllCharactors(tmpActors);
            for (int i = 0; i < tmpActors.Count; ++i)
            {
                DynamicCharactor actor = tmpActors[i];
                if (actor == null || actor.staticData == null)
                {
                    continue;
                }
                if (actor.InstanceID == instanceId)
                {
                    if (null != actor.gameObject && !mActorList.Contains(actor))
                    {
                        mActorList.Add(actor);
                    }
                    res = actor;
                }
            }
        }
        return res;
    }
}
