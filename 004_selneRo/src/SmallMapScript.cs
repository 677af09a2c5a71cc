/*
 * Draws a one-axis minimap. Each frame it collects living actors from DynamicCharactorMgr and
 * turns each world x coordinate into a local x offset from Map. It then moves the friendly or
 * enemy icon for heroes, portals, homes and totems, choosing between them by comparing the actor's
 * team with PlayerTeamID; one kind of box gets the Chest icon. Level events do the rest: damage
 * starts an icon's TweenScale pulse, death hides icons, and every 302 frames all pulses stop and
 * scales reset. The first active player hero is stored, and its target changes decide which icon
 * the SelectTarget marker replaces.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using galvaTra.Charactor;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using evvaRa.Charactor;
using EACTORROLETYPE = evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE;
using static evvaRa.Charactor.CharactorDataDefine;

public class SmallMapScript : MonoBehaviour {

    public Transform Map; 
    private float MapLen;
    private float SmallLen;
    private Vector3 Mid = new Vector3(0 , 0 , 0);
    /// <summary>
    /// Instance id of the stored hero's current target, set by _OnActorTargetChanged; -1 means no
    /// target, and it is 0 until the first change.
    /// </summary>
    private int curTaegetHeroID;
    private DynamicCharactor curRole;
    
    /// <summary>
    /// Scratch list shared by Update and _SetBaseFalse; each use clears it before and after, so no
    /// entries carry over between calls.
    /// </summary>
    List<DynamicCharactor> m_listTmp = new List<DynamicCharactor>();

    public Transform role1;//我方
    public Transform role2;//敌方
    public Transform tower1;//我方
    public Transform tower2;//敌方
    public Transform God1;
    public Transform God2;
    public Transform Home1;
    public Transform Home2;
    public Transform Chest1;
    public Transform Chest2;
    public Transform Chest;
    public Transform SelectTarget;


    TweenScale TweenScal;
    /// <summary>
    /// Frame counter for the periodic reset in Update; it counts up once per frame.
    /// </summary>
    int Flash;
	void Start () {
        MapInfo mapinfo;
        // If the lookup fails, MapLen and SmallLen keep their default of zero.
        if (MapInfoManager.GetInstance().GetMapInfo(LevelInfoManager.GetInstance().CurrentMapID , out mapinfo))
        {
            MapLen = mapinfo.iMapHeight;
            // SmallLen / 2 * |x / MapLen| in Update works out to 2.5 * |x|, so MapLen cancels out.
            // For example, a world x of 4 lands 10 units from Map's local x.
            SmallLen = MapLen * 5;
        }

        LevelEventManager.GetInstance().AddEventListener(LevelEventDefine.UNIT_DAMAGE, _Damage);
        LevelEventManager.GetInstance().AddEventListener(LevelEventDefine.UNIT_DEAD, _OnActorDead);
        LevelEventManager.GetInstance().AddEventListener(LevelEventDefine.SPAWN_ACTOR, _OnActorSpawn);

        // Only the first hero passed to OnActiveHero is kept, so later activations do not change
        // the target tracking.
        BvEventProcess.Instance.onPlayerHeroActive += OnActiveHero;
	}
    public void AddHeroInfo(DynamicCharactor role) {
    }

    void _OnActorSpawn(object sender, EventArgs param) {
        DynamicCharactor role = sender as DynamicCharactor;
        if (role != null && role.staticData != null && role.staticData.RoleType == EACTORROLETYPE.HERO) {
            AddHeroInfo(role);
        }
    }
    
    void Update() {
        int Count = 0;
        float LocalX = 0;
        // Post-increment: the test first passes when Flash held 301, so _SetEnable runs on frames
        // 302, 604 and so on, then counting restarts from 0.
        if (Flash++ > 300)
        {
            _SetEnable();
            Flash = 0;
        }
        m_listTmp.Clear();
        // Collects every actor whose Alive flag is set into the shared scratch list.
        DynamicCharactorMgr.GetInstance().GetActorByFilterFun((ac) => {
            if (ac.Alive.Value) { return true; }
            return false;
        }, m_listTmp);

        // Stops either at the end of the list or once the visited count reaches the number the
        // manager reports, whichever comes first.
        for (int i = 0; i < m_listTmp.Count && DynamicCharactorMgr.GetInstance().GetNumberActor() > Count; i++)
        {
            DynamicCharactor role = m_listTmp[i];
            
            Count++;
            if (role == null || !role.Alive.Value) { continue; }
            
            // The mapping is mirrored by team. For team 1, world x = 4 gives Map.x + 10 and x = -4
            // gives Map.x - 10. For any other team the signs flip, so x = 4 gives Map.x - 10.
            if (LevelInfoManager.GetInstance().PlayerTeamID == 1) {
                if (role.transform.position.x > 0) {
                    LocalX = Map.localPosition.x + SmallLen / 2 * Mathf.Abs(role.transform.position.x / MapLen);
                } else {
                    LocalX = Map.localPosition.x - SmallLen / 2 * Mathf.Abs(role.transform.position.x / MapLen);
                }
            } else {
                if (role.transform.position.x < 0) {
                    LocalX = Map.localPosition.x + SmallLen / 2 * Mathf.Abs(role.transform.position.x / MapLen);
                } else {
                    LocalX = Map.localPosition.x - SmallLen / 2 * Mathf.Abs(role.transform.position.x / MapLen);
                }
            }
            // Heroes are the only type that also get a facing rotation from _SetRaration before
            // visibility is set.
            if (role.staticData.RoleType == EACTORROLETYPE.HERO) {
                if (role.TeamID == LevelInfoManager.GetInstance().PlayerTeamID) {
                    role1.localPosition = new Vector3(LocalX, role1.localPosition.y, role1.localPosition.z);
                    _SetRaration(role, role1);
                    _SetDisp(true, role1, role);
                } else {
                    role2.localPosition = new Vector3(LocalX, role2.localPosition.y, role2.localPosition.z);
                    _SetRaration(role, role2);
                    _SetDisp(true, role2, role);
                }
            } else if (role.staticData.RoleType == EACTORROLETYPE.PORTAL) {
                if (role.TeamID == LevelInfoManager.GetInstance().PlayerTeamID) {
                    _SetDisp(true, tower1, role);
                    tower1.localPosition = new Vector3(LocalX, tower1.localPosition.y, tower1.localPosition.z);
                } else {
                    _SetDisp(true, tower2, role);
                    tower2.localPosition = new Vector3(LocalX, tower1.localPosition.y, tower1.localPosition.z);
                }
            }
            else if (role.staticData.RoleType ==EACTORROLETYPE.HOME) {
                if (role.TeamID == LevelInfoManager.GetInstance().PlayerTeamID) {
                    _SetDisp(true, Home1, role);
                    Home1.localPosition = new Vector3(LocalX, Home1.localPosition.y, Home1.localPosition.z);
                }
                else {
                    _SetDisp(true, Home2, role);
                    Home2.localPosition = new Vector3(LocalX, Home2.localPosition.y, Home2.localPosition.z);
                }
            } else if (role.staticData.RoleType == EACTORROLETYPE.BOX) {
                // Only boxes with this RoleID move and show the Chest icon; its TweenScale is
                // enabled so it pulses while shown.
                if (role.staticData.RoleID == 61001) {
                    TweenScal = Chest.GetComponent<TweenScale>();
                    TweenScal.gameObject.SetActive(true);
                    TweenScal.enabled = true;
                    Chest.transform.gameObject.SetActive(true);
                    Chest.transform.localPosition = new Vector3(LocalX, Chest1.transform.localPosition.y, Chest1.transform.localPosition.z);
                }
            } else if (role.staticData.RoleType == EACTORROLETYPE.TOTEM) {
                if (role.TeamID == LevelInfoManager.GetInstance().PlayerTeamID) {
                    _SetDisp(true, God1, role);
                    God1.transform.localPosition = new Vector3(LocalX, God1.transform.localPosition.y, God1.transform.localPosition.z);
                } else {
                    _SetDisp(true, God2, role);
                    God2.transform.localPosition = new Vector3(LocalX, God2.transform.localPosition.y, God2.transform.localPosition.z);
                }
            }
        }
        m_listTmp.Clear();
    }
    /// <summary>
    /// The bool parameter is the requested visibility. The current target is looked up from
    /// curTaegetHeroID. If that target is missing or dead, the SelectTarget marker is hidden and
    /// this icon is shown. If this actor is the target, the marker takes the icon's position and
    /// starts pulsing, and the icon is hidden. After that, the last two steps decide the final
    /// visibility.
    /// </summary>
    private void _SetDisp(bool role, Transform ui, DynamicCharactor ac) {
        if (null == ui) {
            Debug.LogError("Ui is Null");
            return;
        }
        DynamicCharactor Cur = DynamicCharactorMgr.GetInstance().FindCharactor(curTaegetHeroID);
        if (Cur == null || !Cur.Alive.Value) {
            TweenScal = SelectTarget.GetComponent<TweenScale>();
            TweenScal.gameObject.SetActive(false);
            ui.gameObject.SetActive(true);
            TweenScal.enabled = false;
        } 
        else if (Cur.InstanceID == ac.InstanceID) {
            SelectTarget.transform.localPosition = ui.transform.localPosition;
            TweenScal = SelectTarget.GetComponent<TweenScale>();
            TweenScal.gameObject.SetActive(true); ;
            ui.gameObject.SetActive(false);
            TweenScal.enabled = true;
        }
        // If the stored hero exists and this actor is on another team with a nonzero VisibleMask,
        // the icon is hidden no matter what visibility was requested.
        if (curRole != null && (ac.VisibleMask != 0 && ac.TeamID != curRole.TeamID)) {
            ui.gameObject.SetActive(false);
            return;
        }
        ui.gameObject.SetActive(role);
    }

    /// <summary>
    /// Sets an icon's facing by checking whether one step along the actor's forward vector brings
    /// it closer to its own team's camp. Example: with the actor at x = 5 facing -x and the camp at
    /// x = -10, the distance drops from 15 to 14, so it counts as heading home. The friendly icon
    /// then turns 180 degrees on z while the enemy icon turns 0. Moving away gives the opposite. If
    /// the team statistics can't be found, the rotation is left unchanged.
    /// </summary>
    private void _SetRaration(DynamicCharactor role , Transform ui)
    {
        TeamStatics ts = null;
        if (!LevelInfoManager.GetInstance().GetTeamStatics(role.TeamID, out ts))
        {
            return;
        }

        if (Vector3.Distance(role.transform.position + role.transform.forward, ts.m_campLoc) < Vector3.Distance(role.transform.position, ts.m_campLoc))
        {
            if (ui == role1)
            {
                role1.localRotation = Quaternion.Euler(0.0f, 0, 180.0f);
            }
            else
            {
                role2.transform.localRotation = Quaternion.Euler(0.0f, 0, 0.0f);
            }
        }
        else
        {
            if (ui == role1)
            {
                role1.localRotation = Quaternion.Euler(0.0f, 0, 0.0f);
            }
            else
            {
                role2.transform.localRotation = Quaternion.Euler(0.0f, 0, 180.0f);
            }
        }
    }
    /// <summary>
    /// The sender is the attacker and is only checked for null. The icon that pulses belongs to the
    /// defender, found by d.iDefencerID. The pulse only begins here, and _SetEnable switches it off
    /// later.
    /// </summary>
    private void _Damage(object sender, EventArgs param) {
        DynamicCharactor Att = sender as DynamicCharactor;
        if (Att == null) {
            return;
        }
        DamageInfo d = param as DamageInfo;
        if (d == null) {
            return;
        }
        // A defender that is missing or already dead gets no pulse.
        DynamicCharactor Dec = DynamicCharactorMgr.GetInstance().FindCharactor(d.iDefencerID);
        if (Dec == null || !Dec.Alive.Value) {
            return;
        }
      
        if (Dec.staticData.RoleType == EACTORROLETYPE.HERO) {
            if (Dec.TeamID == LevelInfoManager.GetInstance().PlayerTeamID) {
                _ChangeScale(role1);
            } else {
                _ChangeScale(role2);
            }
        } else if (Dec.staticData.RoleType == EACTORROLETYPE.PORTAL) {
            if (Dec.TeamID == LevelInfoManager.GetInstance().PlayerTeamID) {
                _ChangeScale(tower1);
            } else {
                _ChangeScale(tower2);
            }
        } else if (Dec.staticData.RoleType == EACTORROLETYPE.BASE) {
            if (Dec.TeamID == LevelInfoManager.GetInstance().PlayerTeamID) {
                _ChangeScale(Home1);
            }
            else {
                _ChangeScale(Home2);
            }
        } else if (Dec.staticData.RoleType == EACTORROLETYPE.TOTEM) {
            if (Dec.TeamID == LevelInfoManager.GetInstance().PlayerTeamID) {
                _ChangeScale(God1);
            } else {
                _ChangeScale(God2);
            }
        }
    }

    private void _OnActorDead(object sender, System.EventArgs param) {
        DynamicCharactor att = sender as DynamicCharactor;
        if (att == null) { return; }
        if (att.staticData.RoleType == EACTORROLETYPE.HERO) {
            if (att.TeamID == LevelInfoManager.GetInstance().PlayerTeamID) {
                _SetDisp(false, role1, att);
            } else {
                _SetDisp(false, role2, att);
            }
        } else if (att.staticData.RoleType == EACTORROLETYPE.PORTAL) {
            if (att.TeamID == LevelInfoManager.GetInstance().PlayerTeamID) {
                _SetDisp(false, tower1, att);
            } else {
                _SetDisp(false, tower2, att);
            }
            // When a portal dies, the home actors of that same team are also changed.
            _SetBaseFalse(att.TeamID);
        } else if (att.staticData.RoleType == EACTORROLETYPE.BASE) {
            if (att.TeamID == LevelInfoManager.GetInstance().PlayerTeamID) {
                _SetDisp(false, Home1, att);
            } else {
                _SetDisp(false, Home2, att);
            }
        } else if (att.staticData.RoleType == EACTORROLETYPE.TOTEM) {
            if (att.TeamID == LevelInfoManager.GetInstance().PlayerTeamID) {
                _SetDisp(false, God1, att);
            } else {
                _SetDisp(false, God2, att);
            }
        } else if (att.staticData.RoleType == EACTORROLETYPE.BOX) {
            if (att.staticData.RoleID == 61001) {
                Chest.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Finds the living HOME actors of the given team. For each one it deactivates the child
    /// transform named "shenxiang" and sets the STATE_ATTACKED state to true. FindChild is called
    /// without a null check, so each home is expected to have that child.
    /// </summary>
    private void _SetBaseFalse(int teamid) {
        m_listTmp.Clear();
        DynamicCharactorMgr.GetInstance().GetActorByFilterFun((ac) => {
            if (ac.Alive.Value && ac.TeamID == teamid && ac.staticData.RoleType == EACTORROLETYPE.HOME) { return true; }
            return false;
        }, m_listTmp);

        for (int i = 0; i < m_listTmp.Count; i++)
        {
            DynamicCharactor ac = m_listTmp[i];
            ac.transform.FindChild("shenxiang").gameObject.SetActive(false);
            ac.SetState((int)EACTORDATA.STATE_ATTACKED, true);
        }
        m_listTmp.Clear();
    }

    /// <summary>
    /// Only enables the icon's TweenScale; nothing here resets the scale, which is left to
    /// _SetEnable.
    /// </summary>
    private void _ChangeScale(Transform role) {
        TweenScal = role.GetComponent<TweenScale>();
        TweenScal.enabled = true;
    }

    /// <summary>
    /// Registered as a target-change listener on the stored hero; the id it stores is what _SetDisp
    /// compares against on every call.
    /// </summary>
    protected void _OnActorTargetChanged(DynamicCharactor cur, DynamicCharactor last) {
        if (null == cur) {
            curTaegetHeroID = -1;
            return;
        } 
        curTaegetHeroID = cur.InstanceID;
    }
    /// <summary>
    /// The hero reference is set only once, so the listener is added a single time.
    /// </summary>
    private void OnActiveHero(DynamicCharactor hero) {
        if (curRole != null) { return; }
        curRole = hero;
        curRole.AddTargetChangeListener(_OnActorTargetChanged);
    }
    /// <summary>
    /// Stops the damage pulses on the six hero, home and tower icons and resets their scales to
    /// one, so a pulse stopped partway through does not leave an icon enlarged. Totem, chest and
    /// SelectTarget tweens are not touched here.
    /// </summary>
    private void _SetEnable() {
        TweenScal = role1.GetComponent<TweenScale>();
        TweenScal.enabled = false;
        TweenScal = role2.GetComponent<TweenScale>();
        TweenScal.enabled = false;
        TweenScal = Home1.GetComponent<TweenScale>();
        TweenScal.enabled = false;
        TweenScal = Home2.GetComponent<TweenScale>();
        TweenScal.enabled = false;
        TweenScal = tower1.GetComponent<TweenScale>();
        TweenScal.enabled = false;
        TweenScal = tower2.GetComponent<TweenScale>();
        TweenScal.enabled = false;
        role1.localScale = Vector3.one;
        role2.localScale = Vector3.one;
        Home1.localScale = Vector3.one;
        Home2.localScale = Vector3.one;
        tower1.localScale = Vector3.one;
        tower2.localScale = Vector3.one;
    }
    /// <summary>
    /// Unity calls Awake before Start, so the references and enabled flag copied from an
    /// XDataSmallMapScript on the same object are already in place when Start reads the map size
    /// and subscribes to events. If that component is absent, the Inspector values are kept.
    /// </summary>
    void Awake() {
        XDataSmallMapScript mapExtra = this.GetComponent<XDataSmallMapScript>();
        if (mapExtra != null) {
            base.enabled = mapExtra.enabled;
            Map = mapExtra.Map;
            role1 = mapExtra.role1;
            role2 = mapExtra.role2;
            tower1 = mapExtra.tower1;
            tower2 = mapExtra.tower2;
            God1 = mapExtra.God1;
            God2 = mapExtra.God2;
            Home1 = mapExtra.Home1;
            Home2 = mapExtra.Home2;
            Chest1 = mapExtra.Chest1;
            Chest2 = mapExtra.Chest2;
            Chest = mapExtra.Chest;
            SelectTarget = mapExtra.SelectTarget;
        }
    }
}
