// Tests of the client's unit layer: units made as the tutorial and the test panels make them
// (CharactorHelper.AddRole in a level entered with ChangeCurrentLevel and GameStrategyPVE), driven by
// the first commit's entry points (the joystick's events, NormalAttackButton's click,
// UseHeroSkillHelper.RequestUseSkill) and the engine's frames.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using cybeZo;
using evvaRa.Charactor;
using evvaRa.Charactor.ConcreteCharactor.DynamicCharactor;
using evvaRa.Skill;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy;
using selneRo.Project.Assets.Scripts.LevelScript.Actor.Actor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.UIScript;
using UnityEngine;
using Xunit;
using DataMgrData = selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor.DynamicCharactor.DynamicCharactorData;

public class UnitLayerTests : IDisposable
{
    const int HERO = 901, CREEP = 902, TOWER = 903, SKILL = 9101;
    GameObject m_Controller;

    public UnitLayerTests()
    {
        Engine.Reset();
        Engine.DeltaTime = 0.1f;
        MoveAttackRule.Reset();
        var datas = new Dictionary<int, DataMgrData>();
        // A hero (shown as its player's), a creep and a tower; speeds in hundredths per second,
        // attack speed in attacks per 100 s.
        _Data(datas, "<RECORD ID='901' Class='0' ShowClass='7' InitHPLimit='300' InitAD='40' AttackDistance='2' InitMoveSpeed='300' InitAtkSpeed='200' InitDeathTime='1' HeroSkill='9101'/>");
        _Data(datas, "<RECORD ID='902' Class='1' InitHPLimit='200' InitAD='10' AttackDistance='1' InitMoveSpeed='200' TargetAcquisitionRange='1'/>");
        _Data(datas, "<RECORD ID='903' Class='3' InitHPLimit='2000' InitAD='60' AttackDistance='5'/>");
        typeof(DynamicCharactorDataMgr).GetField("m_Datas", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(TSingleton<DynamicCharactorDataMgr>.GetInstance(), datas);
        // The hero's skill: an instant skill with a 5 s cooldown hitting what stands within 4.
        SkillDataManager skills = TSingleton<SkillDataManager>.GetInstance();
        SkillModel model = new SkillModel(0);
        Assert.True(model.LoadFromXML(_Node("<RECORD ID='9101' OperationType='2'/>")));
        SkillLevel level = new SkillLevel(0, 0);
        Assert.True(level.LoadFromXML(_Node("<RECORD ID='9101' Level='1' CD='5000' RangeParam1='4'/>")));
        var flags = BindingFlags.Instance | BindingFlags.NonPublic;
        ((Dictionary<int, SkillModel>)typeof(SkillDataManager).GetField("m_Skills", flags).GetValue(skills))[SKILL] = model;
        ((Dictionary<long, SkillLevel>)typeof(SkillDataManager).GetField("m_Levels", flags).GetValue(skills))[((long)SKILL << 16) | 1u] = level;
        typeof(SkillDataManager).GetField("m_bLoaded", flags).SetValue(skills, true);

        // The level as TestSkillPanel._InitLevel enters it, with its spawn points.
        m_Controller = new GameObject("GameController");
        _Point(1, new Vector3(0f, 0f, 0f));
        _Point(2, new Vector3(1.5f, 0f, 0f));
        _Point(3, new Vector3(-10f, 0f, 0f));
        _Point(4, new Vector3(20f, 0f, 0f));
        Assert.True(TSingleton<LevelInfoManager>.GetInstance().ChangeCurrentLevel(1, m_Controller));
        m_Controller.AddComponent<GameStrategyPVE>();
        CharactorHelper.RestActorCreator();
    }

    public void Dispose()
    {
        BvEventProcess.Instance.Dispose();
        TSingleton<DynamicCharactorDataMgr>.Destory();
        TSingleton<SkillDataManager>.Destory();
        TestScene.EndBattle();
        MoveAttackRule.Reset();
        Engine.Reset();
    }

    static XmlNode _Node(string xml)
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(xml);
        return doc.DocumentElement;
    }

    static void _Data(Dictionary<int, DataMgrData> datas, string xml)
    {
        XmlNode node = _Node(xml);
        DataMgrData data = new DataMgrData(int.Parse(node.Attributes["ID"].Value));
        Assert.True(DataHelper.InitFromXML(data, node));
        datas[data.RoleID] = data;
    }

    void _Point(int id, Vector3 pos)
    {
        GameObject point = new GameObject("SpawnPoint" + id);
        point.transform.parent = m_Controller.transform;
        point.transform.position = pos;
    }

    /// <summary>The player's hero as TeachController._CreateHero makes it, made the active one.</summary>
    static DynamicCharactor _PlayerHero()
    {
        DynamicCharactor hero = CharactorHelper.AddRole(HERO, 3, 1, 1, 1, null);
        TSingleton<LevelInfoManager>.GetInstance().SetTeamActiveHeroID(1, hero.InstanceID);
        BvEventProcess.Instance.Init();
        ActiveActorChangeArgs args = new ActiveActorChangeArgs();
        args.TeamID = 1;
        args.ActorInstID = hero.InstanceID;
        TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.PlayerChangeHero, null, args);
        Assert.Same(hero, BvEventProcess.Instance.CurActiveHero);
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
        Assert.InRange(hero.transform.position.x, 2.5f, 3.5f);
        Assert.Equal(0f, hero.transform.position.z, 3);
        Assert.Equal(hero.transform.position, logic);

        TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.EVENT_JOYSTICKMOVEEND, null, new JoystickMoveArgs());
        Engine.Run(2);
        float x = hero.transform.position.x;
        Engine.Run(5);
        Assert.Equal(x, hero.transform.position.x);
    }

    [Fact]
    public void AttackButton_HitsTheEnemyInRangeAndRaisesDamage()
    {
        DynamicCharactor hero = _PlayerHero();
        DynamicCharactor creep = CharactorHelper.AddRole(CREEP, 2, 2, 2);
        creep.SetState((int)CharactorDataDefine.EACTORDATA.STATE_NORMAL_ATTACK, false);
        List<DamageInfo> hits = new List<DamageInfo>();
        object underAttackBy = null;
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.Skill_Damage, (s, e) =>
        {
            if (s == hero)
                hits.Add((DamageInfo)e);
        });
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.CHARACTER_ATTACT_HIT, (s, e) => underAttackBy = s);
        new GameObject("Joystick0").AddComponent<EasyJoystickNGUI>();
        GameObject button = new GameObject("NormalAttackButton");
        button.AddComponent<NormalAttackButton>();
        Engine.Frame();

        button.SendMessage("OnClick");
        Assert.Same(creep, hero.CurrentEnemy);
        Assert.True(Engine.RunUntil(() => hits.Count > 0, 20));
        Assert.Equal(creep.InstanceID, hits[0].iDefencerID);
        Assert.Equal(EActorType.ACTORTYPE_HERO, hits[0].eAttackerType);
        Assert.Equal(200 - hits[0].iDamage, (int)creep.Life);
        Assert.Same(hero, underAttackBy);
    }

    [Fact]
    public void Skill_HitsAroundTheHeroAndStartsItsCooldown()
    {
        DynamicCharactor hero = _PlayerHero();
        DynamicCharactor creep = CharactorHelper.AddRole(CREEP, 2, 2, 2);
        HeroSkillModel skill = hero.GetSkillModelByIndex(0);
        float shown = -1f;
        SkillCDListener cd = new SkillCDListener(hero, skill, (left, total) => shown = total);
        SkillParam param = new SkillParam();
        param.raiser = hero;
        param.listTarget.Add(hero);

        Assert.True(UseHeroSkillHelper.RequestUseSkill(hero.TeamID, SKILL, param));
        Assert.Equal(5f, shown);
        Assert.True(creep.Life < 200);
        Assert.Equal(UseHeroSkillHelper.UseSkillCheck.NOT_CD, UseHeroSkillHelper.CheckCanUseSkill(SKILL, hero, false, true));
        Assert.False(UseHeroSkillHelper.RequestUseSkill(hero.TeamID, SKILL, param));
        Engine.Run(51);
        Assert.Equal(UseHeroSkillHelper.UseSkillCheck.SUCCESS, UseHeroSkillHelper.CheckCanUseSkill(SKILL, hero, false, true));
        cd.Dispose();
    }

    [Fact]
    public void Tower_HitsTheEnemyInItsRangeOnly()
    {
        DynamicCharactor tower = CharactorHelper.AddRole(TOWER, 4, 4, 2);
        DynamicCharactor far = CharactorHelper.AddRole(CREEP, 1, 1, 1);
        far.SetState((int)CharactorDataDefine.EACTORDATA.STATE_MOVE, false);
        Engine.Run(20);
        Assert.Equal(200f, far.Life);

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
        Assert.True(near.Life < 200);
        Assert.Equal(200f, far.Life);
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

        hero.OnDamage(creep, 299, default(EDamageSourceType));
        Assert.True(hero.Alive.Value);
        Assert.True(Engine.RunUntil(() => dead != null, 40));
        Assert.Equal(hero.InstanceID, dead.iDeadActorID);
        Assert.Equal(creep.InstanceID, dead.iAttackActorID);
        Assert.False(hero.Alive.Value);

        Assert.True(Engine.RunUntil(() => respawned, 15));
        Assert.True(hero.Alive.Value);
        Assert.Equal(300f, hero.Life);
        Assert.Equal(new Vector3(-10f, 0f, 0f), hero.transform.position);
    }
}
