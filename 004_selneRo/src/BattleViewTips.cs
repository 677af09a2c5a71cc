/*
 * Shows short battle messages as floating HUD text and keeps a per-source cooldown so repeated
 * tips of the same kind are held back. Awake takes its settings from an XDataBattleViewTips
 * component and publishes itself as the static instance. Start subscribes to level events only
 * when a HUD text target exists, and OnDestroy removes those subscriptions and clears the
 * instance. The event handlers turn skill use, structure death and revival, notify messages and
 * blocked item pickups into tips, all routed through OutputTips, which consults CheckCanOutput and
 * stamps the send time per source. Defeated towers and barracks are watched through their revive
 * countdown, which triggers a one-time tip when it drops below ten.
 */
using UnityEngine;
using System.Collections;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using evvaRa.Charactor;
using cybeZo;
using selneRo.Project.Assets.Scripts.LevelScript.Actor.Actor;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;

public class BattleViewTips : MonoBehaviour
{
    /// <summary>
    /// Target for every tip, filled from the XDataBattleViewTips component in Awake; while it stays
    /// null, Start subscribes to nothing and every output call does nothing.
    /// </summary>
    public HUDText hudText;
    /// <summary>
    /// Most recent tower or barrack of the player's team seen dying; the own-team countdown
    /// handlers unsubscribe from this actor's ReliveCD.
    /// </summary>
    private DynamicCharactor actor1;
    /// <summary>
    /// Most recent tower or barrack of any other team seen dying; the enemy countdown handlers
    /// unsubscribe from this actor's ReliveCD.
    /// </summary>
    private DynamicCharactor actor2;

    /// <summary>
    /// Set in Awake and reset to null in OnDestroy; OutputTips checks it, so no tips are shown
    /// through it once the component is destroyed.
    /// </summary>
    private static BattleViewTips instance = null;
    public static BattleViewTips Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Minimum seconds between two tips of the same source, indexed by TipsSource value:
    /// ChangeTargetToHero, ChangeTargetToBuilding and ChangeTargetToSoldier wait 5 seconds, and
    /// every other source has 0, so it is never held back. The array must have at least as many
    /// entries as the source value used, or CheckCanOutput logs an error and rejects the source.
    /// </summary>
    private static int[] sendInterval = new int[]{0, 0, 0, 5, 5, 5, 0, 0};

    /// <summary>
    /// Time.timeSinceLevelLoad of the last shown tip per source, starting at 0, so a 5-second
    /// source is also held back during the first 5 seconds after the level loads.
    /// </summary>
    private float[] tipsSourceLastSendTime = new float[(int)TipsSource.Max];
    public struct TipsInfo
    {
        public TipsSource sourceType;
        public string content;
        public float sendTime;
    }
    //战斗场景下和展示的提示类型；
    public enum TipsSource
    {
        Default,//默认数据
        SkillDescription,//进攻型技能说明；
        UseSkillError,//释放技能时出错；
        ChangeTargetToHero,//改变目标为英雄目标时；
        ChangeTargetToBuilding,//改变目标为建筑物目标时；
        ChangeTargetToSoldier,//改变目标为小兵型角色时；
        TowerReSpawnTips,//建筑物复活时间到提示
        CannotPickItem,
        Max
    }

    /// <summary>
    /// Shows a tip only while the instance is set and the source's cooldown has passed. The send
    /// time is stamped only when the text was actually added, so a tip dropped for lack of a HUD
    /// target does not start a cooldown.
    /// </summary>
    public void OutputTips(TipsSource tipsSource, string info, Color c)
    {
        if (instance == null)
        {
            return ;
        }
        //这条提示在上一次发出的提示间隔太近了，先不输出
        if (!CheckCanOutput(tipsSource))
        {
            return ;
        }
        if (hudText != null)
        {
            hudText.Add(info, c, 2);
            tipsSourceLastSendTime[(int)tipsSource] = Time.timeSinceLevelLoad;
        }
    }
    /// <summary>
    /// Skips both the instance check and the cooldown check, but still stamps the send time, so it
    /// restarts that source's cooldown for later OutputTips calls.
    /// </summary>
    public void OutputTipsWithoutCheck(TipsSource tipsSource, string info, Color c)
    {
        if (hudText != null)
        {
            hudText.Add(info, c, 2);
            tipsSourceLastSendTime[(int)tipsSource] = Time.timeSinceLevelLoad;
        }
    }
    /// <summary>
    /// Example: the last ChangeTargetToHero tip was at 12.0 s and it is now 15.5 s; the gap of 3.5
    /// is below the 5-second interval, so this returns false. At 17.0 s the gap equals 5 and it
    /// returns true.
    /// </summary>
    public bool CheckCanOutput(TipsSource tipsSource)
    {
        if (sendInterval.Length < (int)tipsSource + 1)
        {
            Debug.LogError("array length false. ");
            return false;
        }
        if (Time.timeSinceLevelLoad - tipsSourceLastSendTime[(int)tipsSource] < sendInterval[(int)tipsSource])
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Runs before Start, so hudText is already in place when Start decides whether to subscribe;
    /// this component's enabled flag is copied from XDataBattleViewTips.
    /// </summary>
    void Awake()
    {
        XDataBattleViewTips dataCom = GetComponent<XDataBattleViewTips>();
        if (dataCom != null)
        {
            this.enabled = dataCom.enabled;
            hudText = dataCom.hudText;
        }
		
		instance = this;
    }
    // Use this for initialization
    void Start()
    {
        // Without a HUD target no listeners are added, although OnDestroy still removes them
        // unconditionally.
        if (hudText == null)
        {
            return ;
        }

        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.UseSkillSuccess, OnUseSkillSuccess);
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.ActorActive, _OnActorRepawn);
		TSingleton<LevelEventManager>.GetInstance ().AddEventListener (LevelEventDefine.ActorSpawn, OnSpawnActor);
		TSingleton<LevelEventManager>.GetInstance ().AddEventListener (LevelEventDefine.ActorDead, _OnActorDead);
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.NotifyMsg, _OnMessageRev);
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.NotifyItemCanNotPick, _OnNotifyCannotPickItem);

    }
    /// <summary>
    /// Shows the skill's configured name only for the hero that BvEventProcess reports as the
    /// player's current active hero, and only for the two skill IDs checked below. Any other
    /// raiser, argument type or skill is ignored.
    /// </summary>
    void OnUseSkillSuccess(object raiser, System.EventArgs e)
    {
        if (BvEventProcess.Instance.CurActiveHero == null)
            return;
        DynamicCharactor player = raiser as DynamicCharactor;
        if (player == null)
            return;
        if (player != BvEventProcess.Instance.CurActiveHero)
            return;
        UseSkillSuccessArgs useSkillInfo = e as UseSkillSuccessArgs;
        if (useSkillInfo == null)
            return;
        if (useSkillInfo.SkillID != 1030000 && useSkillInfo.SkillID != 1030001)
            return;
        //读取战斗场景中该技能配置的技能名名称
        HeroSkillModel skillModel = player.GetSkillModelBySkillID(useSkillInfo.SkillID);
        if (skillModel != null && skillModel.Model != null)
        {
            OutputTips(TipsSource.SkillDescription, skillModel.Model.Name, Color.cyan);
        }
    }

    /// <summary>
    /// Fires when the revive countdown crosses from 10 or more to below 10, for example last 10 and
    /// cur 9; a step from 12 to 11 or from 9 to 8 does nothing. After firing, it removes itself
    /// from actor1's countdown so the tip shows once per death.
    /// </summary>
    void _OnTimeTip1(int cur, int last)
    {
        if (cur < 10 && last >= 10)
        {
            OutputTips(TipsSource.TowerReSpawnTips, UIHelper.getString(178), Color.green);
            actor1.ReliveCD.RemoveListener(_OnTimeTip1);
        }
    }

    /// <summary>
    /// Enemy-tower counterpart of _OnTimeTip1, shown in red and removed from actor2's countdown.
    /// </summary>
    void _OnTimeTip2(int cur, int last)
    {
        if (cur < 10 && last >= 10)
        {
            OutputTips(TipsSource.TowerReSpawnTips, UIHelper.getString(179), Color.red);
            actor2.ReliveCD.RemoveListener(_OnTimeTip2);
        }
    }
    /// <summary>
    /// Own-barrack variant, attached in _OnActorDead when the dead own-team structure is a barrack.
    /// </summary>
    void _OnTimeTip3(int cur, int last)
    {
        if (cur < 10 && last >= 10)
        {
            OutputTips(TipsSource.TowerReSpawnTips, UIHelper.getString(180), Color.green);
            actor1.ReliveCD.RemoveListener(_OnTimeTip3);
        }
    }

    /// <summary>
    /// Enemy-barrack variant, shown in red and removed from actor2's countdown.
    /// </summary>
    void _OnTimeTip4(int cur, int last)
    {
        if (cur < 10 && last >= 10)
        {
            OutputTips(TipsSource.TowerReSpawnTips, UIHelper.getString(181), Color.red);
            actor2.ReliveCD.RemoveListener(_OnTimeTip4);
        }
    }

    void OnSpawnActor(object raiser, System.EventArgs e)
    {
        DynamicCharactor actor = raiser as DynamicCharactor;
        if (actor == null)
            return;
    }
    /// <summary>
    /// Only towers and barracks are tracked. The dead actor is stored for its side, and its revive
    /// countdown gets the handler that matches its team and role; that handler later posts the
    /// below-ten warning.
    /// </summary>
    void _OnActorDead(object sender, System.EventArgs e)
    {


        DynamicCharactor actor = sender as DynamicCharactor;
        if (actor == null)
            return;
        if (actor.staticData.RoleType != CharactorDataDefine.EACTORROLETYPE.EACTORROLETYPE_TOWER
            && actor.staticData.RoleType != CharactorDataDefine.EACTORROLETYPE.EACTORROLETYPE_BARRACK)
        {
            //不是防御塔，也不是兵营
            return;
        }

        // Any team other than the player's takes the enemy branch.
        if (actor.TeamID == TSingleton<LevelInfoManager>.GetInstance().PlayerTeamID)
        {
            actor1 = actor;
            if (actor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.EACTORROLETYPE_TOWER)
            {
                //防御塔
                actor1.ReliveCD.AddListener(_OnTimeTip1);
            }
            else
            {
                //兵营
                actor1.ReliveCD.AddListener(_OnTimeTip3);
            }

        }
        else
        {
            actor2 = actor;
            if (actor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.EACTORROLETYPE_TOWER)
            {
                //防御塔
                actor2.ReliveCD.AddListener(_OnTimeTip2);
            }
            else
            {
                //兵营
                actor2.ReliveCD.AddListener(_OnTimeTip4);
            }
        }
    }
    /// <summary>
    /// Announces a revived tower or barrack in red text for another team and green for the player's
    /// own team, with a separate string for each role.
    /// </summary>
    private void _OnActorRepawn(object sender, System.EventArgs e)
    {
        DynamicCharactor actor = sender as DynamicCharactor;
        if (actor == null)
            return;
        if (actor.staticData.RoleType != CharactorDataDefine.EACTORROLETYPE.EACTORROLETYPE_TOWER
            && actor.staticData.RoleType != CharactorDataDefine.EACTORROLETYPE.EACTORROLETYPE_BARRACK)
        {
            return;
        }
        if (actor.TeamID != TSingleton<LevelInfoManager>.GetInstance().PlayerTeamID)
        {

            if (actor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.EACTORROLETYPE_TOWER)
            {
                //防御塔
                OutputTips(TipsSource.TowerReSpawnTips, UIHelper.getString(182), Color.red);
            }
            else
            {
                OutputTips(TipsSource.TowerReSpawnTips, UIHelper.getString(183), Color.red);

            }
        }
        else
        {

            if (actor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.EACTORROLETYPE_TOWER)
            {
                //防御塔
                OutputTips(TipsSource.TowerReSpawnTips, UIHelper.getString(184), Color.green);
            }
            else
            {
                OutputTips(TipsSource.TowerReSpawnTips, UIHelper.getString(185), Color.green);

            }
        }
    }

    private void _OnMessageRev(object sender, System.EventArgs e)
    {
       

        // Notify messages reuse the TowerReSpawnTips source, whose interval is 0, so they share
        // its timestamp but are never held back.
        OutputTips(TipsSource.TowerReSpawnTips, (e as NotifyMsgArgs).Msg, Color.green);
    }

    /// <summary>
    /// Reacts only when the sender maps, by team and role ID, to a combat record whose charId is
    /// the local user's.
    /// </summary>
    void _OnNotifyCannotPickItem(object sender, System.EventArgs e)
    {
        #region 判断是不是自己
		DynamicCharactor player = sender as DynamicCharactor;
        int teamID = player.TeamID;
        int heroID = player.staticData.RoleID;
        CombatCharInfo combatCharInfo = TSingleton<CombatDataRemoteManager>.GetInstance().GetComBatCharByHero(teamID, heroID);
        if (combatCharInfo == null)
        {
            return;
        }
        if (combatCharInfo.charId != TSingleton<UserData>.GetInstance().charId)
        {
			return;
        }
        #endregion
		OutputTips(TipsSource.CannotPickItem, UIHelper.getString(186), Color.red);
        // Unsubscribing here and re-adding the listener after 5 seconds limits this tip to one per
        // 5 seconds, even though its source interval is 0; coroutines stop when this behaviour is
        // destroyed, so no listener is re-added after that.
        TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.NotifyItemCanNotPick, _OnNotifyCannotPickItem);
        StartCoroutine(_WaitAddListener(5));
    }
    private IEnumerator _WaitAddListener(float s)
    {
        yield return new WaitForSeconds(s);
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.NotifyItemCanNotPick, _OnNotifyCannotPickItem);

    }
    void OnDestroy()
    {
       
        TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.UseSkillSuccess, OnUseSkillSuccess);
        TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.ActorActive, _OnActorRepawn);
        TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.ActorDead, _OnActorDead);
        TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.NotifyMsg, _OnMessageRev);
        TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.ActorSpawn, OnSpawnActor);

        TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.NotifyItemCanNotPick, _OnNotifyCannotPickItem);
        // Clearing the instance makes later OutputTips calls return early.
        instance = null;
    }
}
