// Tests of the client's unit layer: units made as the tutorial and the test panels make them
// (CharactorHelper.AddRole in a level entered with ChangeCurrentLevel and GameStrategyPVP), driven by
// the first commit's entry points (the joystick's events, NormalAttackButton's click,
// UseHeroSkillHelper.RequestUseSkill) and the engine's frames.
using System;
using System.Collections.Generic;
using cybeZo;
using evvaRa.Charactor;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy;
using selneRo.Project.Assets.Scripts.LevelScript.Actor.Actor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.UIScript;
using UnityEngine;
using Xunit;

public class UnitLayerTests : IDisposable
{
    // From configs/DynamicCharactorData: hero 101 (2000 life, attack 120, reach 2, speed 4, revives
    // after 5 s, skill 10101 first), creep 31001 (400 life, armor 5), tower 41001 (reach 7).
    const int HERO = 101, CREEP = 31001, TOWER = 41001, SKILL = 10101;
    GameObject m_Controller;
    DynamicCharactor.DynamicCharactorData m_Hero;
    CharactorDataDefine.EACTORROLETYPE m_ShowRole;

    public UnitLayerTests()
    {
        Engine.Reset();
        Engine.DeltaTime = 0.1f;
        MoveAttackRule.Reset();
        // The level as TestSkillPanel._InitLevel enters it, with its spawn points.
        m_Controller = new GameObject("GameController");
        _Point(1, new Vector3(0f, 0f, 0f));
        _Point(2, new Vector3(1.5f, 0f, 0f));
        _Point(3, new Vector3(-10f, 0f, 0f));
        _Point(4, new Vector3(20f, 0f, 0f));
        Assert.True(TSingleton<LevelInfoManager>.GetInstance().ChangeCurrentLevel(1, m_Controller));
        m_Controller.AddComponent<GameStrategyPVP>();
        CharactorHelper.RestActorCreator();
    }

    public void Dispose()
    {
        if (m_Hero != null)
            m_Hero.ShowRoleType = m_ShowRole;
        UnityEngine.Object.DestroyImmediate(m_Controller);
        BvEventProcess.Instance.Dispose();
        TestScene.EndBattle();
        MoveAttackRule.Reset();
        Engine.Reset();
    }

    void _Point(int id, Vector3 pos)
    {
        GameObject point = new GameObject("SpawnPoint" + id);
        point.transform.parent = m_Controller.transform;
        point.transform.position = pos;
    }

    /// <summary>The player's hero as TeachController._CreateHero makes it, made the active one
    /// (BvEventProcess takes a team's active hero only when it shows as EACTORROLETYPE_MONSTER).</summary>
    DynamicCharactor _PlayerHero()
    {
        DynamicCharactor hero = CharactorHelper.AddRole(HERO, 3, 1, 1, 1, null);
        m_ShowRole = hero.staticData.ShowRoleType;
        hero.staticData.ShowRoleType = CharactorDataDefine.EACTORROLETYPE.EACTORROLETYPE_MONSTER;
        m_Hero = hero.staticData;
        TSingleton<LevelInfoManager>.GetInstance().SetTeamActiveHeroID(1, hero.InstanceID);
        BvEventProcess.Instance.Init();
        ActiveActorChangeArgs args = new ActiveActorChangeArgs();
        args.TeamID = 1;
        args.ActorInstID = hero.InstanceID;
        TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.PlayerChangeHero, null, args);
        return hero;
    }

    [Fact]
    public void Joystick_MovesThePlayerHeroAlongItsAngleUntilReleased()
    {
        DynamicCharactor hero = _PlayerHero();
        JoystickMoveArgs move = new JoystickMoveArgs();
        move.angle = 90f;
        TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.EVENT_JOYSTICKMOVESTART, null, move);
        Engine.Run(10);
        Vector3 logic;
        hero.GetLogicPosition(out logic);
        Assert.InRange(hero.transform.position.x, 3.2f, 4f);
        Assert.Equal(0f, hero.transform.position.z, 3);
        Assert.Equal(hero.transform.position, logic);

        TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.EVENT_JOYSTICKMOVEEND, null, new JoystickMoveArgs());
        Engine.Run(2);
        float x = hero.transform.position.x;
        Engine.Run(5);
        Assert.Equal(x, hero.transform.position.x);
    }

    [Fact]
    public void GroundTap_WalksTheHeroToThePointAndStopsThere()
    {
        DynamicCharactor hero = _PlayerHero();
        Vector3 point = new Vector3(0f, 0f, 2f);
        ChangeActionArgs tap = TEventArgs<ChangeActionArgs>.AutoCreate();
        tap.vDesPos = point;
        tap.operationt_changesource = selneRo.Project.Assets.Scripts.LevelScript.Actor.ActionFSM.OperationTypeSource.FreeScreenClick;
        TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.ChangeAction, hero, tap);
        Engine.Run(12);
        Assert.True(Vector3.Distance(hero.transform.position, point) < 0.45f);
        Vector3 stop = hero.transform.position;
        Engine.Run(3);
        Assert.Equal(stop, hero.transform.position);
    }

    [Fact]
    public void AttackButton_HitsTheEnemyInRangeAndRaisesDamage()
    {
        DynamicCharactor hero = _PlayerHero();
        DynamicCharactor creep = CharactorHelper.AddRole(CREEP, 2, 2, 2);
        List<DamageInfo> hits = new List<DamageInfo>();
        object underAttackBy = null;
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.Skill_Damage, (s, e) =>
        {
            if (s == hero)
                hits.Add((DamageInfo)e);
        });
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.CHARACTER_ATTACT_HIT, (s, e) =>
        {
            if (s == hero)
                underAttackBy = s;
        });
        new GameObject("Joystick0").AddComponent<EasyJoystickNGUI>();
        GameObject button = new GameObject("NormalAttackButton");
        button.AddComponent<NormalAttackButton>();
        Engine.Frame();
        Assert.Same(hero, BvEventProcess.Instance.CurActiveHero);

        button.SendMessage("OnClick");
        Assert.Same(creep, hero.CurrentEnemy);
        Assert.True(Engine.RunUntil(() => hits.Count > 0, 20));
        Assert.Equal(creep.InstanceID, hits[0].iDefencerID);
        Assert.Equal(EActorType.ACTORTYPE_HERO, hits[0].eAttackerType);
        Assert.Equal(120 * 100 / 105, hits[0].iDamage);
        Assert.Equal(400 - hits[0].iDamage, (int)creep.Life);
        Assert.Same(hero, underAttackBy);
    }

    [Fact]
    public void Skill_HitsTheTargetPaysAndStartsItsCooldown()
    {
        DynamicCharactor hero = _PlayerHero();
        DynamicCharactor creep = CharactorHelper.AddRole(CREEP, 2, 2, 2);
        creep.SetState((int)CharactorDataDefine.EACTORDATA.STATE_NORMAL_ATTACK, false);
        Assert.True(SelectTargetHelper.ChangeTarget(hero, creep));
        HeroSkillModel skill = hero.GetSkillModelByIndex(0);
        float shown = -1f;
        SkillCDListener cd = new SkillCDListener(hero, skill, (left, total) => shown = total);
        SkillParam param = new SkillParam();
        param.raiser = hero;
        param.listTarget.Add(hero);

        Assert.True(UseHeroSkillHelper.RequestUseSkill(hero.TeamID, SKILL, param));
        Assert.Equal(6f, shown);
        Assert.Equal(400 - (100 + 120) * 100 / 105, (int)creep.Life);
        int mp;
        hero.DynamicData.GetValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_MP, out mp);
        Assert.Equal(460, mp);
        Assert.Equal(UseHeroSkillHelper.UseSkillCheck.NOT_CD, UseHeroSkillHelper.CheckCanUseSkill(SKILL, hero, true, true));
        Assert.False(UseHeroSkillHelper.RequestUseSkill(hero.TeamID, SKILL, param));
        Engine.Run(61);
        Assert.Equal(UseHeroSkillHelper.UseSkillCheck.SUCCESS, UseHeroSkillHelper.CheckCanUseSkill(SKILL, hero, true, true));
        cd.Dispose();
    }

    [Fact]
    public void SkillLevelUp_OfflineSpendsAPointUpToTheHighestLevel()
    {
        DynamicCharactor hero = _PlayerHero();
        HeroSkillModel skill = hero.GetSkillModelByIndex(0);
        hero.SkillPoint.Value = 3;
        Assert.True(UseHeroSkillHelper.RequestLevelSkill(SKILL, hero));
        Assert.True(UseHeroSkillHelper.RequestLevelSkill(SKILL, hero));
        Assert.Equal(3, skill.level.Value);
        Assert.Equal(5000, skill.LevelModel.CDTime);
        Assert.False(UseHeroSkillHelper.RequestLevelSkill(SKILL, hero));
        Assert.Equal(1, hero.SkillPoint.Value);
    }

    [Fact]
    public void Tower_HitsTheEnemyInItsRangeOnly()
    {
        DynamicCharactor tower = CharactorHelper.AddRole(TOWER, 4, 4, 2);
        DynamicCharactor far = CharactorHelper.AddRole(CREEP, 1, 1, 1);
        far.SetState((int)CharactorDataDefine.EACTORDATA.STATE_MOVE, false);
        Engine.Run(20);
        Assert.Equal(400f, far.Life);

        DynamicCharactor near = CharactorHelper.AddRole(CREEP, 1, 1, 1);
        near.SetState((int)CharactorDataDefine.EACTORDATA.STATE_MOVE, false);
        near.transform.position = new Vector3(16f, 0f, 0f);
        DamageInfo hit = null;
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.DAMAGE, (s, e) =>
        {
            if (s == tower)
                hit = (DamageInfo)e;
        });
        Assert.True(Engine.RunUntil(() => hit != null, 30));
        Assert.Equal(near.InstanceID, hit.iDefencerID);
        Assert.True(near.Life < 400);
        Assert.Equal(400f, far.Life);
    }

    [Fact]
    public void Robot_FightsThePlayersHeroWithSkillsAndCreepsWalkTheLane()
    {
        DynamicCharactor hero = _PlayerHero();
        DynamicCharactor robot = CharactorHelper.AddRole(102, 2, 2, 2, 2, "Robot");
        CharactorHelper.AddRole(TOWER, 4, 4, 2);
        DynamicCharactor creep = CharactorHelper.AddRole(CREEP, 3, 3, 1);
        int robotHits = 0;
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.DAMAGE, (s, e) =>
        {
            if (s == robot && ((DamageInfo)e).iDefencerID == hero.InstanceID)
                robotHits++;
        });
        Engine.Run(15);
        Assert.True(robotHits >= 2);
        Assert.True(robot.GetSkillModelByIndex(0).cdTime > 0f);
        Assert.Equal(Vector3.zero, hero.transform.position);
        Assert.True(creep.transform.position.x > -8f);
    }

    [Fact]
    public void Death_RaisesActorDeadAndTheHeroRevivesWhole()
    {
        DynamicCharactor hero = _PlayerHero();
        DynamicCharactor creep = CharactorHelper.AddRole(CREEP, 2, 2, 2);
        hero.transform.position = new Vector3(3f, 0f, 0f);
        DeadEventArgs dead = null;
        bool respawned = false;
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.ACTOR_DEAD, (s, e) => dead = (DeadEventArgs)e);
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.ACTOR_RESPAWN, (s, e) => respawned = s == hero);

        hero.OnDamage(creep, 1999, default(EDamageSourceType));
        Assert.True(hero.Alive.Value);
        Assert.True(Engine.RunUntil(() => dead != null, 40));
        Assert.Equal(hero.InstanceID, dead.iDeadActorID);
        Assert.Equal(creep.InstanceID, dead.iAttackActorID);
        Assert.False(hero.Alive.Value);

        Assert.True(Engine.RunUntil(() => respawned, 60));
        Assert.True(hero.Alive.Value);
        Assert.Equal(2000f, hero.Life);
        Assert.Equal(new Vector3(-10f, 0f, 0f), hero.transform.position);
    }
}
