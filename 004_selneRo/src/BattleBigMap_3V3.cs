/*
 * Draws a 3v3 battle overview map by mirroring live characters as icons under the "Map/RoleRoot"
 * child and showing one alarm marker. Awake copies settings from an XDataBattleBigMap_3V3
 * component if one exists, subscribes to two UI logic events, publishes the static Instance and
 * then hides the object. OnEnable refreshes at once, and Update then refreshes about every 0.1
 * seconds. Each refresh creates the icons that are missing, keyed by actor InstanceID in mDicRole,
 * moves them from world to map coordinates, and shows an icon only while its actor is in sight and
 * alive. Alarm events move a sight marker that is created on the first alarm, and WarningSight
 * switches its tint between red and white.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using galvaTra.Charactor;
using cybeZo;
using cybeZo.Helper;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteController.SightController;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using evvaRa.Charactor;
using EACTORROLETYPE = evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE;
using EACTORACTIONTYPE = evvaRa.Charactor.CharactorDataDefine.EACTORACTIONTYPE;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.GameLogic.UILogic;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.UIDataManager;
using static evvaRa.Charactor.CharactorDataDefine;

public class BattleBigMap_3V3 : BaseBattleMap
{
    #region ------------------- Property --------------------------
    /// <summary>
    /// Minimum seconds between two refreshes in Update.
    /// </summary>
    private const float ELAPSE_TIME = 0.1f;
    #endregion

    #region ------------------- Unity Api --------------------------
    /// <summary>
    /// 初始化
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // Settings from this component replace the field defaults, including the dragon colors.
        // They must be copied before _Init, because _Init deactivates the object.
        var data = GetComponent<XDataBattleBigMap_3V3>();
        if (data != null)
        {
            enabled = data.enabled;
            BigDragonColor = data.BigDragonColor;
            LittleDragonColor = data.LittleDragonColor;
            BattleMapSightPrefab = data.BattleMapSightPrefab;
            // zoomRate scales only the alarm marker. Icon positions use the inherited ZoomRate
            // instead.
            zoomRate = data.joystickRate;
        }
        _Init();
    }

    /// <summary>
    /// 每帧更新 (注：设置每帧驱动 ， 不然UpdateShowBigMapInfo 更新频率太高 ，导致不知名错误)
    /// </summary>
    void Update()
    {
        fElapseTime += Time.deltaTime;
        // The timer is reset to zero, not reduced by the step, so any overshoot is lost. At a
        // steady 0.033 s per frame the total reaches 0.132 on the fourth frame, so the map
        // refreshes every fourth frame.
        if(fElapseTime < ELAPSE_TIME)
        {
            return;
        }
        fElapseTime = 0.0f;
        UpdateShowBigMapInfo();
    }

    void OnEnable()
    {
        // Refreshing here shows the icons at once, without waiting out the Update throttle.
        UpdateShowBigMapInfo();
        WarningSight(false);        
        // This is called on every enable but has an effect only once.
        _InitSetDragon();
    }
    #endregion

    #region ------------------- Helper --------------------------
    /// <summary>
    /// 更新角色位置
    /// </summary>
    public void UpdateShowBigMapInfo()
    {
        // mListActor is reused on every refresh to hold the current characters.
        DynamicCharactorMgr.GetInstance().GetAllCharactors(mListActor);
        for (int i = 0; i < mListActor.Count; ++i)
        {
            var actor = mListActor[i];
            if (actor == null)
                continue;

            // These role types never get an icon here. Every other type goes through the creation
            // and positioning below.
            if (actor.staticData.RoleType == EACTORROLETYPE.MONSTER ||
                actor.staticData.RoleType == EACTORROLETYPE.OBSTACLE ||
                actor.staticData.RoleType == EACTORROLETYPE.HERO ||
                actor.staticData.RoleType == EACTORROLETYPE.PET ||
                actor.staticData.RoleType == EACTORROLETYPE.GOLD_HERO)
            {
                continue;
            }

            GameObject role = null;
            if (mDicRole.ContainsKey(actor.InstanceID))
            {
                role = mDicRole[actor.InstanceID];
                // A Unity object that was destroyed compares equal to null. Its entry is dropped,
                // and the next refresh builds a new icon for the same actor.
                if (role == null || role.transform == null)
                {
                    mDicRole.Remove(actor.InstanceID);
                    continue;
                }
            }
            else
            {
                if (actor.gameObject != null)
                {
                    GameObject elem = GetMapElementPrefab(actor);
                    // Actors that have no map prefab are skipped on every refresh.
                    if (elem == null)
                        continue;
                    role = xGameObjectUtility.xGameAddChild(objMapRoot, elem);
                    _InitSetRoleInfo(actor, role);
                    // The icon is stored only if the add succeeded, so a failed add is tried again
                    // on the next refresh.
                    if (role != null)
                        mDicRole.Add(actor.InstanceID, role);
                }
            }


            if (role != null && role.transform != null && actor.transform != null)
            {
                var roleTransform = role.transform;
                var actorTransform = actor.transform;
                var roleType = actor.staticData.RoleType;
                _SetActorInfo(actorTransform, roleTransform, roleType);
                bool isInSight = RoleInOneSightMgr.GetInstance().IsInSight(actor.InstanceID);
                // A gold stage that belongs to a non-friendly team stays hidden even when it is in
                // sight.
                if ((actor.staticData.RoleType == EACTORROLETYPE.GOLD_STAGE) && (!LevelInfoManager.IsFriend(LevelInfoManager.GetInstance().CurrentTeamID, actor.TeamID)))
                {
                    isInSight = false;
                }
                role.SetActive(isInSight && actor.Alive.Value);
            }
        }
        // Icons whose actors were not in this refresh's list are hidden here as well.
        _HideDeadRole();
    }


    /// <summary>
    /// Set from the data component's joystickRate in Awake. Otherwise it keeps its default of zero,
    /// which collapses the alarm marker onto the map origin.
    /// </summary>
    public float zoomRate { get; private set; }
    public void WarningSight(bool b)
    {
        // Does nothing until the first alarm has created the marker.
        if (transSight != null)
        {
            if (b)
                transSight.GetComponentInChildren<UISprite>().color = Color.red;
            else
                transSight.GetComponentInChildren<UISprite>().color = Color.white;

        }
    }

    //func
    private float _GetRad(float x, float y)
    {
        float rad = 0;
        // The angle of (x, y) in degrees, taken from acos and signed by y, shifted by -30.
        // Mathf.Sign(0) is 1, so (1, 0) gives -30° and (-1, 0) gives 150°. The vector (0, 1) gives
        // 90 - 30 = 60°, which is returned as about 1.047 rad. The zero vector returns 0.
        if (x != 0 || y != 0)
            rad = Mathf.Acos(x / Mathf.Sqrt(x * x + y * y)) * 57.29578f * Mathf.Sign(y) - 30.0f;//270 为y轴正方向 （边的下方）

        return rad * 0.017453292f;
    }

    /// <summary>
    /// 相应地图角色死亡
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="param"></param>
    protected override void _OnActorDead(System.Object sender, System.EventArgs param)
    {
        DynamicCharactor actor = sender as DynamicCharactor;
        if (actor == null)
            return;
        // Only towers are hidden at the moment of death. Other icons are hidden by the next
        // refresh.
        if (actor.staticData.RoleType == EACTORROLETYPE.TOWER && mDicRole.ContainsKey(actor.InstanceID))
            mDicRole[actor.InstanceID].SetActive(false);
    }
    #endregion

    #region Internal
    private const int DEFAULT_ZOOM_RATE = 260;
    private GameObject BattleMapSightPrefab;
    private List<DynamicCharactor> mListActor = new List<DynamicCharactor>();
    private Dictionary<int, GameObject> mDicRole = new Dictionary<int, GameObject>();

    private float fElapseTime = 0.0f;
    private UITexture mMapTex;
    private GameObject objMapRoot;
    private Transform transSight;

    //paras
    private UIWidget mUpDragon;
    private UIWidget mDownDragon;
    private Color BigDragonColor = new Color(244f / 255f, 1f / 255f, 253f / 255f);
    private Color LittleDragonColor = new Color(1f, 144f / 255f, 0f);
    private bool isInit = false;

    public static BattleBigMap_3V3 Instance = null;

    protected override void OnDestroy()
    {
        // Listeners are removed first, so no event reaches the component while it is being torn
        // down.
        _RemoveListener();
        base.OnDestroy();
        mMapTex = null;
        // Clears the static reference so callers do not keep a destroyed map.
        Instance = null;
    }
    private void _Init()
    {
        base.Initilization();
        _InitListener();
        Instance = this;
        Transform root = this.transform;
        // This throws if the prefab has no Map/RoleRoot child. Every icon and the alarm marker are
        // parented under it.
        objMapRoot = root.Find("Map/RoleRoot").gameObject;
        // DownDragon is looked up only when UpDragon exists. _InitSetDragon needs both widgets.
        if (root.Find("Map/UpDragon") != null)
        {
            mUpDragon = root.Find("Map/UpDragon").GetComponent<UIWidget>();
            mDownDragon = root.Find("Map/DownDragon").GetComponent<UIWidget>();
        }
        // The map starts hidden. Update and OnEnable run only after something activates it.
        this.gameObject.SetActive(false);
    }

    private void _InitListener()
    {
        UILogicManager.GetInstance().AddEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.EUILogicEvent_UpdateAlarmPosition, _OnNotifyUpdateAlarmPosition);
        UILogicManager.GetInstance().AddEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.EUILogicEvent_PlayerIconSet, _OnNotifyPlayerStatus);
    }
    private void _RemoveListener()
    {
        UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.EUILogicEvent_UpdateAlarmPosition, _OnNotifyUpdateAlarmPosition);
        UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.EUILogicEvent_PlayerIconSet, _OnNotifyPlayerStatus);
    }
    private void _InitSetDragon()
    {
        // isInit is set even when the camp is neither LEFT nor RIGHT. In that case the colors are
        // never applied.
        if (isInit)
            return;
        if (mDownDragon == null || mUpDragon == null)
            return;

        isInit = true;
        // The two camps receive mirrored colors. LEFT gives the lower dragon the little-dragon
        // color, and RIGHT gives it the big-dragon color.
        if (LevelInfoManager.GetInstance().PlayerTeamCamp == CampType.LEFT)
        {
            mDownDragon.color = LittleDragonColor;
            mUpDragon.color = BigDragonColor;
        }
        else if (LevelInfoManager.GetInstance().PlayerTeamCamp == CampType.RIGHT)
        {
            mUpDragon.color = LittleDragonColor;
            mDownDragon.color = BigDragonColor;
        }
    }
    private void _InitSetRoleInfo(DynamicCharactor actor, GameObject role)
    {
        if (actor == null)
            return;

        if (actor.staticData.RoleType == EACTORROLETYPE.MAINROLE)
        {
            // The battle atlas is fetched once and then reused for every main-role icon.
            if(BattleDynamicAtlas==null)
            {
                BattleDynamicAtlas = TSingleton<DynamicAtlas>.GetInstance().GetAtlas(UIPrefabManager.UIDefine["BattleDynamicAtlas"]);
            }

            role.transform.localScale = new Vector3(0.3f, 0.3f, 1f);
            CombatCharInfo combat_char_info = CombatDataRemoteManager.GetInstance().GetCombatCharByHeroInstanceID(actor.InstanceID);
            string iconName = string.Empty;
            // With no combat record, iconName stays empty.
            if (combat_char_info != null)
                iconName = HeroPictureManager.GetSkinHeadName(combat_char_info.combatHero.heroSkin_id);
            MiniMap_Hero iconHandler = role.GetComponent<MiniMap_Hero>();
            if (iconHandler != null)
            {
                iconHandler.SetInfo(actor, BattleDynamicAtlas, string.Format("{0}", iconName));
                iconHandler.UpdateIconRotation();

                // Observers color the icon by the team's camp. Players color it by team and flag
                // their own main hero.
                if (LevelInfoManager.GetInstance().m_bObserverMode)
                {
                    TeamStatics _td;
                    if (LevelInfoManager.GetInstance().GetTeamStatics(actor.TeamID, out _td))
                    {
                        iconHandler.SetCamp(_td.TeamCamp, false);
                    }
                }
                else
                    iconHandler.SetBigMapTeam(actor.TeamID, actor.InstanceID == LevelInfoManager.GetInstance().GetMainHeroID());
            }
        }
        else if (actor.staticData.RoleType == EACTORROLETYPE.TOWER)
        {
            // Base towers use the camp layout. Other towers also get the actor, so UpdateHp can
            // read its health later.
            if (actor.staticData.SubRoleType == EACTORACTIONTYPE.TOWER_BASE)
            {
                MiniMap_Camp layoutHandler = role.GetComponent<MiniMap_Camp>();
                if (layoutHandler != null)
                {
                    layoutHandler.SetTeam(actor.TeamID);
                }
            }
            else
            {
                MiniMap_Tower layoutHandler = role.GetComponent<MiniMap_Tower>();
                if (layoutHandler != null)
                {
                    layoutHandler.SetActor(actor);
                    layoutHandler.SetTeam(actor.TeamID);
                }
            }
            role.transform.localScale = new Vector3(0.5f, 0.6f, 1f);
            role.transform.localRotation = Quaternion.Euler(0, 0, 320);
        }
        else if (actor.staticData.RoleType == EACTORROLETYPE.GOLD_STAGE)
        {
            role.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
        }
        else if (actor.staticData.RoleType == EACTORROLETYPE.CRYSTAL)
        {
            role.GetComponent<MiniMap_Base>().SetTeam(actor.TeamID);
            role.transform.localScale = new Vector3(0.5f, 0.6f, 1f);
            role.transform.localRotation = Quaternion.Euler(0, 0, 320);
        }
    }
    private void _SetActorInfo(Transform actorTrans, Transform mapRoleTrans, EACTORROLETYPE roleType)
    {
        // World x and z become map x and y, and world height goes to map z. With actor (10, 0, 5)
        // and ZoomRate 2, team 1 gets (20, 10, 0).
        if (LevelInfoManager.GetInstance().PlayerTeamID == 1)//蓝方在左
        {
            mapRoleTrans.localPosition = new Vector3(actorTrans.position.x, actorTrans.position.z, actorTrans.position.y) * ZoomRate;
        }
        else
        {
            // Other teams see the map turned 180°, so the same actor lands at (-20, -10, 0).
            mapRoleTrans.localPosition = new Vector3(actorTrans.position.x, actorTrans.position.z, actorTrans.position.y) * ZoomRate * -1f;
        }


        // Tower icons refresh their health bar on every refresh.
        if (roleType == EACTORROLETYPE.TOWER)
        {
            MiniMap_Tower layoutHandler = mapRoleTrans.GetComponent<MiniMap_Tower>();
            if (layoutHandler != null)
            {
                layoutHandler.UpdateHp();
            }
        }
    }
    private void _HideDeadRole()
    {
        foreach (var pairs in mDicRole)
        {
            var actor = DynamicCharactorMgr.GetInstance().FindCharactor(pairs.Key);
            // An actor that is missing from the manager counts as dead, so its icon is hidden.
            if (actor == null || !actor.Alive.Value)
            {
                pairs.Value.SetActive(false);
            }
        }
    }

    #region ------------------ 事件相关 ------------------
    void _OnNotifyPlayerStatus(System.Object param)
    {
        int iconState = (int)param;
        if ((iconState & 16) == 16)
        {
            if (mUpDragon != null)
            {
            }
        }
    }
    private void _OnNotifyUpdateAlarmPosition(System.Object param)
    {
        // The event payload must be a boxed Vector2, or the cast throws.
        Vector2 position = (Vector2)param;
        float rad = _GetRad(position.x, position.y);
        if (transSight != null)
        {
            transSight.gameObject.SetActive(true);
            // The marker lies at the alarm vector turned by -30° and scaled by zoomRate. With (0,
            // 2) and zoomRate 100, rad is 60° and the length is 2, which gives about (100, 173.2).
            transSight.localPosition = new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0) * zoomRate * Mathf.Sqrt(position.x * position.x + position.y * position.y);
        }
        else if (transSight == null)
        {
            // The first alarm creates the marker and then positions and activates it like any
            // later alarm.
            var obj = NGUITools.AddChild(objMapRoot, BattleMapSightPrefab);
            if (obj != null)
            {
                // The -35° tilt is applied only when the marker is created. Later alarms change
                // only its position.
                obj.transform.localRotation = Quaternion.Euler(0, 0, -35);
                transSight = obj.transform;
                transSight.gameObject.SetActive(true);
                transSight.localPosition = new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0) * zoomRate * Mathf.Sqrt(position.x * position.x + position.y * position.y);
            }
        }
    }
    #endregion
    #endregion
}
