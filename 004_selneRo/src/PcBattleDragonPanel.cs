/*
 * Shows dragon respawn timers in a battle UI. When a dragon-born notification arrives, the panel
 * picks the left, right or center container from the team that last killed that dragon kind. It
 * then creates or reuses a PcbattleDragonItem there to run the countdown. Actor-death events
 * update the remembered killer team for each dragon kind, so a timer goes to the team recorded at
 * the latest earlier kill. Awake copies scene references from XDataPcBattleDragonPanel, sets the
 * dragon IDs from the player-number mode and subscribes to both events; OnDestroy unsubscribes
 * them.
 */
using System;
using UnityEngine;
using galvaTra.Charactor;
using selneRo.GameLogic.Helper;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo;
using selneRo.Project.UIScript;

using selneRo.Project.Assets.Scripts.DataManager.Combat;
using evvaRa;

public class PcBattleDragonPanel : MonoBehaviour
{
    /// <summary>
    /// The values double as indexes into each team root array, so leftTeamRoot and rightTeamRoot
    /// need at least two entries: index 0 for the large dragon and index 1 for the small one.
    /// </summary>
    enum DragonKind
    {
        LargeDragon=0,
        SmallDragon=1
    }
    /// <summary>
    /// 小龙，大龙id
    /// </summary>
    public static int largeDragonId;
    /// <summary>
    /// Static, so every panel instance shares these IDs, and the most recent InitData call decides
    /// them.
    /// </summary>
    public static int smallDragonId;

    /// <summary>
    /// 左边 队伍
    /// </summary>
    private Transform[] leftTeamRoot;
    private Transform[] rightTeamRoot;
    private Transform centerRoot;

    private int bossBornTime;

    /// <summary>
    /// Holds the team of the last killer of each dragon kind. It starts at 3, the team the center
    /// branch's comment describes as not split by side, so a dragon born before any recorded kill
    /// goes there.
    /// </summary>
    private int killLargeBossTeam = 3;
    private int killSmallBossTeam = 3;
    private GameObject objDragonPrefab;

    void Awake()
    {
        // Scene references come from the companion data component; without it the fields keep
        // their defaults and this.enabled is left as it is.
        XDataPcBattleDragonPanel mData = GetComponent<XDataPcBattleDragonPanel>();
        if (mData != null)
        {
            this.enabled = mData.enabled;
            leftTeamRoot = mData.leftTeamRoot;
            rightTeamRoot = mData.rightTeamRoot;
            centerRoot = mData.centerRoot;
            objDragonPrefab = mData.objDragonPrefab;
        }
        Init();
    }

    private void Init()
    {
        InitComponent();
        InitData();
        InitListener();
    }

    private void InitData()
    { 
        // Hundred-people mode uses one pair of role IDs, and every other mode uses the other pair.
        if(CombatDataRemoteManager.GetInstance().PlayerNumberMode==CombatPlayerNumberMode.HundredPeopleMode)
        {
            largeDragonId = 47012;
            smallDragonId = 47013;
        }
        else
        {
            largeDragonId = 45002;
            smallDragonId = 45004;
        }
    }
    private void InitComponent()
    {
   
    }

    private void InitListener()
    {
        // Registered once per panel and removed in OnDestroy, so neither handler runs after the
        // panel is destroyed.
        LevelEventManager.GetInstance().AddEventListener(LevelEventDefine.ACTOR_DEAD, BossDead);
        UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.UILogic_CS_DragonBornTimer, BossBornTimeNotify);

    }


    private void RemvoveListener()
    {
        LevelEventManager.GetInstance().RemoveEventListener(LevelEventDefine.ACTOR_DEAD, BossDead);
        UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.UILogic_CS_DragonBornTimer, BossBornTimeNotify);
    }

    void OnDestroy()
    { 
        RemvoveListener();
    }

    private void BossBornTimeNotify(object param)
    {
        // The cast is unchecked, so this UI event must carry a BossBornParam; a bossId matching
        // neither dragon ID is ignored.
        BossBornParam Param = (BossBornParam)param;
        if (Param.bossId == largeDragonId)
        { 
            AddDragonPanelChild(killLargeBossTeam, (int)DragonKind.LargeDragon, Param);
        }
        else if (Param.bossId == smallDragonId)
        {
            AddDragonPanelChild(killSmallBossTeam, (int)DragonKind.SmallDragon, Param);
        }
        
    }


    private void BossDead(object sender, EventArgs e)
    {
        DeadEventArgs tmpArgs = e as DeadEventArgs;
        // Looks up the dead actor by ID to read its role. Only deaths of the two dragon roles
        // change state, by recording the attacker's team for the next born notification of that
        // kind.
        DynamicCharactor deathActor = DynamicCharactorMgr.GetInstance().FindCharactor(tmpArgs.iDeadActorID);
        if (deathActor.staticData.RoleID == largeDragonId)
        {
            killLargeBossTeam = tmpArgs.iAttackerTeam;
        }
        else if (deathActor.staticData.RoleID == smallDragonId)
        {
            killSmallBossTeam = tmpArgs.iAttackerTeam;
        }
    }

    /// <summary>
    /// 为预警面板添加子对象    
    /// </summary>
    /// <param name="teamID">队伍ID</param>
    /// <param name="dragonKind">龙的种类</param>
    private void AddDragonPanelChild(int teamID, int dragonKind, BossBornParam Param)
    {

        // For example, after the left camp kills the large dragon, the next large-dragon
        // notification lands in leftTeamRoot[0]; any team value that is neither camp goes to the
        // center container.
        if (teamID == (int)GameDefine_Globals.ECampType.CAMP_TYPE_LEFT)
        {
            AddDragonTeamRoot(leftTeamRoot, dragonKind, Param);
        }
        else if (teamID == (int)GameDefine_Globals.ECampType.CAMP_TYPE_RIGHT)
        { 
            AddDragonTeamRoot(rightTeamRoot, dragonKind, Param);
        }
        else  //队伍3不区分左右队
        {
            PcbattleDragonItem cDragonItem = null;
            if (centerRoot != null)
            {
                //实例化
                GameObject dragon = NGUITools.AddChild(centerRoot.gameObject, objDragonPrefab);
                cDragonItem = dragon.GetComponent<PcbattleDragonItem>();
                //关联数据
                if (cDragonItem != null)
                {
                    cDragonItem.WhenShowInit(Param);
                }
                UIGrid grid = centerRoot.GetComponent<UIGrid>();
                if (grid)
                {
                    grid.Reposition();
                }
            }
             
        }
    }

    private void AddDragonTeamRoot(Transform[] teamRoot, int dragonKind, BossBornParam Param)
    {
        PcbattleDragonItem cDragonItem = null;
        // A missing slot transform means the notification is skipped without showing anything.
        if (teamRoot[dragonKind] != null)
        {
            // Reuses the existing first child, so each slot holds at most one item created here;
            // the reused item is reinitialised with the new born time.
            if (teamRoot[dragonKind].childCount > 0)
            {//已经有在存活的Boss取之
                cDragonItem = teamRoot[dragonKind].GetChild(0).GetComponent<PcbattleDragonItem>();
            }
            else
            {
                GameObject dragon = NGUITools.AddChild(teamRoot[dragonKind].gameObject, objDragonPrefab);
                cDragonItem = dragon.GetComponent<PcbattleDragonItem>();
            }
            //关联数据
            if (cDragonItem != null)
            {
                cDragonItem.WhenShowInit(Param);
            }

        }
    }
}
