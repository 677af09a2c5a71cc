/*
 * Draws a minimap of the level's characters under the MiniMap_shouhu object and keeps it in step
 * with the scene. Start loads the icon prefabs, works out the world-to-map scale and subscribes to
 * the level's death and damage events. Update, at most about every 0.1 s, reads the characters
 * from DynamicCharactorMgr, creates one icon per InstanceID in m_DirRoleList the first time it
 * can, then moves, turns and shows or hides it. The death handler swaps a fallen tower's icon for
 * a TowerDead icon, the damage handler starts an icon's TweenScale, and Update stops those tweens
 * every few hundred frames.
 */
using UnityEngine;
using System.Collections.Generic;
using galvaTra.Charactor;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;

public class MiniMapController : MonoBehaviour
{
    /// <summary>
    /// Map units per world unit, MapLenth / SceneLenth; with the defaults 150 / 100 it is 1.5, so a
    /// character 20 world units along z sits 30 units up the map.
    /// </summary>
    private float rate;
    public int MapLenth = 150;   //以MapLenth为边长的正方形缩小到以shoulengh为变长的图形
    public int SceneLenth = 100;   //主场景正方形的边长	
    public int CameraAngle = 25;       //主相机夹角

    /// <summary>
    /// Found by name in Start; every icon, including TowerDead icons, is added as its child.
    /// </summary>
    private GameObject pMiniMapContainer;
    /// <summary>
    /// Scratch list shared by Update, which refills it each refresh, and _OnActorDead, which reuses
    /// it for HOUSE actors.
    /// </summary>
    private List<DynamicCharactor> m_listTmp = new List<DynamicCharactor>();
    /// <summary>
    /// Icon per character InstanceID. Update removes an entry only when its icon object is gone, so
    /// characters that have died keep hidden icons here.
    /// </summary>
    private Dictionary<int, GameObject> m_DirRoleList = new Dictionary<int, GameObject>();
    /// <summary>
    /// Frame counter for the damage-tween reset in Update.
    /// </summary>
    private int flash = 0;
    /// <summary>
    /// Seconds accumulated since the last minimap refresh.
    /// </summary>
    private float DeltaTime = 0f;
    //血量处理
    private List<TweenScale> m_DirBlList = new List<TweenScale>();
    private GameObject hero1, hero2, solider1, solider2, tower1, tower2, home1, home2, base1, base2, boss, chest;

    private GameObject Tower, TowerDead;

    void Start()
    {
        // Computed here, not in Awake, so values copied from XDataMiniMapController in Awake,
        // which Unity runs first, are the ones used; a SceneLenth of 0 gives an infinite rate.
        rate = MapLenth / (float)SceneLenth;

        hero1 = (GameObject)cybeZo.FS.LoadUI("UIPrefab/MiniMapRole/Hero1", typeof(GameObject));
        hero2 = (GameObject)cybeZo.FS.LoadUI("UIPrefab/MiniMapRole/Hero2", typeof(GameObject));
        solider1 = (GameObject)cybeZo.FS.LoadUI("UIPrefab/MiniMapRole/solider1", typeof(GameObject));
        solider2 = (GameObject)cybeZo.FS.LoadUI("UIPrefab/MiniMapRole/solider2", typeof(GameObject));
        tower1 = (GameObject)cybeZo.FS.LoadUI("UIPrefab/MiniMapRole/Tower1", typeof(GameObject));
        tower2 = (GameObject)cybeZo.FS.LoadUI("UIPrefab/MiniMapRole/Tower2", typeof(GameObject));
        base1 = (GameObject)cybeZo.FS.LoadUI("UIPrefab/MiniMapRole/Base1", typeof(GameObject));
        base2 = (GameObject)cybeZo.FS.LoadUI("UIPrefab/MiniMapRole/Base2", typeof(GameObject));
        boss = (GameObject)cybeZo.FS.LoadUI("UIPrefab/MiniMapRole/boss", typeof(GameObject));
        chest = (GameObject)cybeZo.FS.LoadUI("UIPrefab/MiniMapRole/chest", typeof(GameObject));
        home1 = (GameObject)cybeZo.FS.LoadUI("UIPrefab/MiniMapRole/home1", typeof(GameObject));
        home2 = (GameObject)cybeZo.FS.LoadUI("UIPrefab/MiniMapRole/home2", typeof(GameObject));

        // Tower and TowerDead serve both teams; SelectGameObject picks no team variant for towers.
        Tower = cybeZo.FS.LoadPrefabFromResources("UIPrefab/MiniMapRole/Tower");
        TowerDead = cybeZo.FS.LoadPrefabFromResources("UIPrefab/MiniMapRole/TowerDead");

        //小地图添加角色死亡事件
        cybeZo.TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.LevelEventManager>.GetInstance().AddEventListener(selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.LevelEventDefine.EVENT_DEAD, _OnActorDead);
        //小地图添加角色受到伤害事件
        cybeZo.TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.LevelEventManager>.GetInstance().AddEventListener(selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.LevelEventDefine.EVENT_DAMAGE, _Damage);

        pMiniMapContainer = GameObject.Find("MiniMap_shouhu");
        m_DirRoleList.Clear();
    }

    void onDestroy()
    {
        m_DirRoleList.Clear();
    }

    void Update()
    {

        // Counts every frame, before the 0.1 s throttle. The test uses the value before the
        // increment, so it passes when the old value is 301: once every 302 frames, every damage
        // tween started by _Damage is stopped and reset.
        if (flash++ > 300)
        {
            _SetEnable();
            flash = 0;
        }

        DeltaTime += Time.deltaTime;

        // The rest of the refresh runs only once at least 0.1 s has built up; DeltaTime is then
        // set to 0, so any time beyond 0.1 s is dropped rather than carried over.
        if (DeltaTime < 0.1f)
        {
            return;
        }

        DeltaTime = 0;

        // Fills m_listTmp with the manager's characters, which the loop then walks by index.
        DynamicCharactorMgr.GetInstance().GetAllCharactors(m_listTmp);

        int count = 1;
        for (int i = 0; i < m_listTmp.Count; i++)
        {
            DynamicCharactor actor = m_listTmp[i];
            count++;
            if (null == actor || null == actor.staticData)
            {
                continue;
            }

            // HOME, NORMAL and CHEST actors never reach icon creation, so of the types
            // SelectGameObject handles, only HERO, TOWER and HOUSE actors get icons here.
            if (actor.staticData.RoleType == evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.HOME
                || actor.staticData.RoleType == evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.NORMAL
                || actor.staticData.RoleType == evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.CHEST
                || actor.staticData.RoleType == evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.CHEST)
            {
                continue;
            }

            // Heroes whose SubRoleType is BATONECORPS are also left off the map.
            if (actor.staticData.RoleType == evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.HERO
                 && actor.staticData.SubRoleType == evvaRa.Charactor.CharactorDataDefine.EACTORACTIONTYPE.BATONECORPS)
            {
                continue;
            }

            // go stays null when the actor has no gameObject yet; nothing is positioned this
            // refresh and creation is tried again on the next.
            GameObject go = null;
            //判断是否在列表里
            if (m_DirRoleList.ContainsKey(actor.InstanceID))
            {
                // An entry whose icon object has been destroyed is dropped, and the actor gets a
                // fresh icon on a later refresh.
                go = m_DirRoleList[actor.InstanceID];
                if (null == go || null == go.transform)
                {
                    m_DirRoleList.Remove(actor.InstanceID);
                    continue;
                }
            }
            else
            {
                //在场景中找到角色,且没有在列表中
                if (null != actor.gameObject)
                {
                    // Null for role types without an icon; such actors are tried and skipped on
                    // every refresh.
                    GameObject obj = SelectGameObject(actor);
                    if (null == obj)
                    {
                        continue;
                    }
                    go = cybeZo.Helper.xGameObjectUtility.xGameAddChild(pMiniMapContainer, obj);

                    UISprite pSprite = go.GetComponent<UISprite>();
                    // Icon size by type, in UISprite pixels: NORMAL 3, HERO 30, CHEST 10, TOWER
                    // keeps its prefab size, and any other type, such as HOUSE, 20.
                    if (actor.staticData.RoleType == evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.NORMAL)
                    {
                        pSprite.width = 3;
                        pSprite.height = 3;
                    }
                    else if (actor.staticData.RoleType == evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.HERO)
                    {
                        pSprite.width = 30;
                        pSprite.height = 30;
                    }
                    else if (actor.staticData.RoleType == evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.CHEST)
                    {
                        pSprite.width = 10;
                        pSprite.height = 10;
                    }
                    else if (actor.staticData.RoleType == evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.TOWER)
                    {
                    }
                    else
                    {
                        pSprite.width = 20;
                        pSprite.height = 20;
                    }

                    if (null != go)
                    {
                        m_DirRoleList.Add(actor.InstanceID, go);
                    }
                }
            }

            // The map lies in the icon's x/y plane: world x becomes map x, world z becomes map y
            // and world height goes to map z, all scaled by rate.
            if (null != go && null != go.transform && null != actor.transform)
            {
                // Team 1 gets the plain mapping; any other player team gets it negated, which
                // turns the map 180 degrees about the container's origin. With rate 1.5, world
                // (10, 0, 20) maps to (15, 30, 0) for team 1 and (-15, -30, 0) otherwise.
                if (cybeZo.TSingleton<LevelInfoManager>.GetInstance().PlayerTeamID == 1)
                {
                    if (actor.staticData.RoleType != evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.TOWER)
                    {
                        go.transform.localPosition = new Vector3(actor.transform.position.x, actor.transform.position.z, actor.transform.position.y) * rate;
                    }
                    else
                    {
                        go.transform.localPosition = new Vector3(actor.transform.position.x, actor.transform.position.z, actor.transform.position.y) * rate;
                    }

                    if (actor.staticData.RoleType == evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.HERO)
                    {
                        // Only hero icons turn. Unity yaw runs clockwise seen from above while a z
                        // rotation runs counter-clockwise on the map, so the yaw is negated and
                        // then offset by CameraAngle: yaw 90 with the default 25 gives -65
                        // degrees.
                        go.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, -actor.transform.rotation.eulerAngles.y + CameraAngle);
                    }
                }
                else
                {
                    if (actor.staticData.RoleType != evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.TOWER)
                    {
                        go.transform.localPosition = -new Vector3(actor.transform.position.x, actor.transform.position.z, actor.transform.position.y) * rate;
                    }
                    else
                    {
                        go.transform.localPosition = -new Vector3(actor.transform.position.x, actor.transform.position.z, actor.transform.position.y) * rate;
                    }

                    if (actor.staticData.RoleType == evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.HERO)
                    {
                        // The negated mapping adds 180 degrees to match the flipped positions: yaw
                        // 90 gives 115 degrees.
                        go.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, -actor.transform.rotation.eulerAngles.y + CameraAngle + 180.0f);
                    }
                }
                // An icon is shown when the sight manager reports the actor in sight and the
                // actor's GameObject is active; this is re-checked each refresh, so icons come
                // back when the actor returns to sight.
                var bSight = cybeZo.TSingleton<selneRo.Project.Assets.Scripts.GameLogic.ConcreteController.SightController.RoleInOneSightMgr>.GetInstance().IsInSight(actor.InstanceID);
                go.SetActive(bSight && actor.gameObject.activeSelf);
            }
        }

        // Runs after the positioning loop, so a tracked character the manager can't find, or whose
        // Alive value is false, ends hidden even if the sight check above just showed it. Icons
        // are hidden, not removed.
        foreach (KeyValuePair<int, GameObject> pair in m_DirRoleList)
        {
            if (pair.Value != null)
            {
                DynamicCharactor myhero = DynamicCharactorMgr.GetInstance().FindCharactor(pair.Key);
                if (null == myhero || !myhero.Alive.Value)
                {
                    pair.Value.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Picks the icon prefab: heroes, soldiers, houses (base icons) and homes get the "1" variant
    /// on the player's team and the "2" variant otherwise, while towers and chests share one
    /// prefab. Reads staticData without a check; Update has already checked it.
    /// </summary>
    private GameObject SelectGameObject(DynamicCharactor actor)
    {
        if (null == actor)
        {
            return null;
        }
        if (actor.staticData.RoleType == evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.HERO)
        {
            return (actor.TeamID == cybeZo.TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager>.GetInstance().PlayerTeamID ? hero1 : hero2);
        }
        else if (actor.staticData.RoleType == evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.NORMAL)
        {
            return (actor.TeamID == cybeZo.TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager>.GetInstance().PlayerTeamID ? solider1 : solider2);
        }
        else if (actor.staticData.RoleType == evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.TOWER)
        {
            return Tower;
        }
        else if (actor.staticData.RoleType == evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.HOUSE)
        {
            return (actor.TeamID == cybeZo.TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager>.GetInstance().PlayerTeamID ? base1 : base2);
        }
        else if (actor.staticData.RoleType == evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.HOME)
        {
            return (actor.TeamID == cybeZo.TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager>.GetInstance().PlayerTeamID ? home1 : home2);
        }
        else if (actor.staticData.RoleType == evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.CHEST)
        {
            return chest;
        }

        return null;
    }

    #region 小地图清除死亡的角色


    /// <summary>
    /// Only tower deaths are handled here, and only for towers that already have an icon; other
    /// characters' icons are hidden by Update's alive check.
    /// </summary>
    void _OnActorDead(object sender, System.EventArgs param)
    {
        DynamicCharactor curObj = sender as DynamicCharactor;
        if (null == curObj)
        {
            return;
        }
        if (curObj.staticData.RoleType == evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.TOWER)
        {
            if (m_DirRoleList.ContainsKey(curObj.InstanceID))
            {
                // The tower icon is hidden but kept in the dictionary, so its position can be
                // copied below and Update's alive check keeps it hidden.
                m_DirRoleList[curObj.InstanceID].SetActive(false);

                // The TowerDead icon, 15 by 15 and turned to 330 degrees, takes the tower icon's
                // place; it is not tracked in m_DirRoleList, so Update never moves or hides it.
                GameObject go = cybeZo.Helper.xGameObjectUtility.xGameAddChild(pMiniMapContainer, TowerDead);
                if (null != go)
                {
                    UISprite pSprite = go.GetComponent<UISprite>();
                    pSprite.width = 15;
                    pSprite.height = 15;
                    go.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 330.0f);
                    go.transform.localPosition = m_DirRoleList[curObj.InstanceID].transform.localPosition;
                }
                //显示基地
                m_listTmp.Clear();
                // Takes the dead tower's team's HOUSE actors into the scratch list, which is
                // cleared before and after because Update fills it too.
                DynamicCharactorMgr.GetInstance().getAliveTypeActorByFilter_Team(curObj.TeamID, evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.HOUSE, m_listTmp);
                for (int i = 0; i < m_listTmp.Count; i++)
                {
                    DynamicCharactor actor = m_listTmp[i];

                    // Each of those houses loses its "shenxiang" child, if it has one, and has
                    // STATE_ATTACKED set.
                    if (actor.transform.FindChild("shenxiang"))
                    {
                        actor.transform.FindChild("shenxiang").gameObject.SetActive(false);
                    }

                    actor.SetState((int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.STATE_ATTACKED, true);
                }
                m_listTmp.Clear();
            }
        }
    }
    #endregion

    #region 小地图受到伤害处理
    /// <summary>
    /// Lights up the icon of the defender named in the DamageInfo, not the sender's; the sender
    /// only has to be a DynamicCharactor. Dead defenders, defenders without an icon and icons whose
    /// prefab lacks a TweenScale are left alone.
    /// </summary>
    void _Damage(object sender, System.EventArgs param)
    {
        DynamicCharactor actor = sender as DynamicCharactor;
        if (null == actor)
        {
            return;
        }

        selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.DamageInfo pDamage = param as selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.DamageInfo;

        if (null == pDamage)
        {
            return;
        }

        DynamicCharactor myhero = DynamicCharactorMgr.GetInstance().FindCharactor(pDamage.iDefencerID);

        if (null == myhero || !myhero.Alive.Value)
        {
            return;
        }

        //判断是否在列表里
        if (!m_DirRoleList.ContainsKey(myhero.InstanceID))
        {
            return;
        }

        GameObject go = m_DirRoleList[myhero.InstanceID];
        if (null == go)
        {
            return;
        }

        TweenScale twScale = go.GetComponent<TweenScale>();
        if (null == twScale)
        {
            return;
        }

        // Enabling the tween starts its scale animation; it is recorded so _SetEnable can stop it,
        // once for each hit.
        twScale.enabled = true;

        lock (m_DirBlList)
        {
            m_DirBlList.Add(twScale);
        }
    }

    /// <summary>
    /// Called from Update every 302 frames; disables and resets every recorded tween and leaves the
    /// list as it is, so earlier entries are reset again on later passes.
    /// </summary>
    private void _SetEnable()
    {
        for (int i = 0; i < m_DirBlList.Count; i++)
        {
            if (null != m_DirBlList[i])
            {
                m_DirBlList[i].enabled = false;
                m_DirBlList[i].Reset();
            }
        }
    }
    #endregion

    /// <summary>
    /// Settings copied here from a sibling XDataMiniMapController, including whether this component
    /// is enabled, are the ones Start uses for rate.
    /// </summary>
    void Awake()
    {
        XDataMiniMapController t_XData = this.GetComponent<XDataMiniMapController>();
        if (t_XData != null)
        {
            this.enabled = t_XData.enabled;
            MapLenth = t_XData.MapLenth;
            SceneLenth = t_XData.SceneLenth;
            CameraAngle = t_XData.CameraAngle;
        }
    }
}
