// Tests of the in-battle control and skill side of xGame (skill channel bar, move/attack rule,
// item cooldowns, the skill-used notice, the near-unit search): driven the way the program drives
// them - combat server notices through CombatStrategy.Handle, level events through
// LevelEventManager, the panels through the engine's frames.
using System;
using System.Collections.Generic;
using System.Xml;
using Assets.GameScripts.UIScript.BattleStage;
using Assets.GameScripts.UIScript.BattleStage.BattleView0613.SkillButton;
using cybeZo;
using cybeZo.TFSM;
using evvaRa.Charactor;
using evvaRa.Skill;
using LitJson;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteController.FSMController;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.Combat;
using selneRo.Project.Assets.Scripts.LevelScript.Actor.Actor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.UIInterface;
using selneRo.Project.UIScript;
using UnityEngine;
using Xunit;

public class BattleControlsAndSkillsTests : IDisposable
{
    public BattleControlsAndSkillsTests()
    {
        Engine.Reset();
        MoveAttackRule.Reset();
    }

    public void Dispose()
    {
        DynamicCharactorMgr.GetInstance().Dispose();
        TSingleton<LevelInfoManager>.Destory();
        TSingleton<LevelEventManager>.Destory();
        TSingleton<CombatStrategy>.Destory();
        TSingleton<SceneMgr>.Destory();
        MoveAttackRule.Reset();
    }

    static DynamicCharactor Unit(int instanceID, int teamID, Vector3 pos)
    {
        DynamicCharactor.DynamicCharactorData data = new DynamicCharactor.DynamicCharactorData(101);
        data.RoleType = CharactorDataDefine.EACTORROLETYPE.EROLE_HERO;
        GameObject go = new GameObject("unit" + instanceID);
        go.transform.position = pos;
        DynamicCharactor unit = new DynamicCharactor(data, go, instanceID, teamID, 0);
        DynamicCharactorMgr.GetInstance().AddCharactor(unit);
        return unit;
    }

    // A channelled skill opens the bar with its name; a turn-line channel fills it over the
    // level's channel time, and the bar hides when full.
    [Fact]
    public void SkillChannel_BarFillsOverTheChannelTimeThenHides()
    {
        TestScene.CodeUpdateManager();
        SkillChannelPanel panel = TestScene.View("UIPrefab/BattleView0613/SkillChannel").GetComponent<SkillChannelPanel>();
        UISlider slider = panel.ShowObj.GetComponent<UISlider>();
        Engine.Frame();

        DynamicCharactor hero = Unit(41, 1, Vector3.zero);
        HeroSkillModel skill = new HeroSkillModel(0, 1001, 1);
        skill.Model = new SkillModel(1001);
        skill.LevelModel = new SkillLevel(1001, 1);
        XmlDocument doc = new XmlDocument();
        doc.LoadXml("<RECORD ID=\"1001\" ChantTime=\"1000\" ChantType=\"1\"/>");
        Assert.True(skill.LevelModel.LoadFromXML(doc.DocumentElement));
        hero.SetSkillModels(new List<HeroSkillModel> { skill });

        ChannelSkillParam param = new ChannelSkillParam();
        param.SkillChannelType = (int)SkillModelDefine.ESkillChannelType.ESKILLTYPE_TURNLINE;
        param.SkillIndex = 0;
        TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.START_SKILL_CHANNEL, hero, param);
        Assert.True(panel.ShowObj.activeSelf);
        Assert.Equal(0f, slider.value);

        Engine.DeltaTime = 0.25f;
        Engine.Run(2);
        Assert.Equal(0.5f, slider.value, 3);
        Assert.True(Engine.RunUntil(() => !panel.ShowObj.activeSelf, 4));
    }

    /// <summary>A unit action state whose forced exit the test allows or refuses.</summary>
    class AttackState : TState<DynamicCharactor>
    {
        public bool Forceable;
        public int Index { get; set; }
        public bool CanInterrupt(int iTargetIndex) { return false; }
        public bool CanForceInterrupt(int iTargetIndex) { return Forceable; }
        public bool TryChange() { return true; }
        public bool OnEnter() { return true; }
        public bool OnExit() { return true; }
        public int Update(float fElapseTime) { return 0; }
        public void FixedUpdate(float fElapseTime) { }
        public void SetContext(DynamicCharactor context) { }
        public void Reset() { }
        public void Dispose(bool bShouldRecycle) { }
    }

    class ActorFsm : TCharactorFSMController<DynamicCharactor>
    {
        public bool Enter(int state) { return _ChangeState(state, true, false); }
    }

    // Moving the stick breaks the hero's common attack only when that attack state lets
    // itself be forced out; with no action state the move always goes through.
    [Fact]
    public void MoveStick_InterruptsTheCommonAttackOnlyWhenItCanBeForced()
    {
        DynamicCharactor hero = Unit(42, 1, Vector3.zero);
        ActorFsm fsm = new ActorFsm();
        fsm.Context = hero;
        hero.AddController(fsm);
        Assert.True(MoveAttackRule.MoveCanInterruptAttack(hero));

        AttackState attack = new AttackState();
        fsm.AddState((int)EAttackActState.eAAS_COMMON, attack);
        Assert.True(fsm.Enter((int)EAttackActState.eAAS_COMMON));
        Assert.False(MoveAttackRule.MoveCanInterruptAttack(hero));
        Assert.False(MoveAttackRule.AttackCanInterrupted(hero));

        attack.Forceable = true;
        Assert.True(MoveAttackRule.MoveCanInterruptAttack(hero));
        Assert.True(MoveAttackRule.AttackCanInterrupted(hero));
    }

    // The server's item cooldown starts the slot's cooldown on the hero; the observer's copy
    // of the hero's effects reads the same slot, and the cooldown runs down with the frames.
    [Fact]
    public void ItemCooldown_ServerNoticeStartsTheSlotAndItRunsDown()
    {
        DynamicCharactor hero = Unit(43, 1, Vector3.zero);
        TSingleton<CombatStrategy>.GetInstance().Handle(CombatStrategy.CombatNotify.ItemCD,
            JsonMapper.ToObject("{\"actor\":43,\"slot\":2,\"cd\":2000}"));

        Assert.Equal(2f, hero.BEffectData[2].MaxCD);
        Assert.Equal(2f, new DynamicCharactorEffectData(hero)[2].CD);
        hero.Update(0f, 0.5f);
        Assert.Equal(1.5f, hero.BEffectData[2].CD, 3);
        Assert.Equal(0f, hero.BEffectData[1].CD);
        hero.Update(0f, 3f);
        Assert.Equal(0f, hero.BEffectData[2].CD);
    }

    // The server's skill cooldown means the skill went off: its cooldown starts and the
    // skill-used event (tips, minimap, teaching) carries the hero and the skill id.
    [Fact]
    public void SkillCooldownNotice_RaisesSkillUsedWithTheSkill()
    {
        DynamicCharactor hero = Unit(44, 1, Vector3.zero);
        HeroSkillModel skill = new HeroSkillModel(0, 1001, 1);
        skill.Model = new SkillModel(1001);
        hero.SetSkillModels(new List<HeroSkillModel> { skill });
        object sender = null;
        int skillID = 0;
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.UseSkillSuccess,
            (s, e) => { sender = s; skillID = ((UseSkillSuccessArgs)e).SkillID; });

        TSingleton<CombatStrategy>.GetInstance().Handle(CombatStrategy.CombatNotify.SkillCD,
            JsonMapper.ToObject("{\"actor\":44,\"skill\":1001,\"cd\":3000}"));

        Assert.Same(hero, sender);
        Assert.Equal(1001, skillID);
        Assert.False(skill.IsCanUse.Value);
    }

    // The attack button's search hands each unit within reach to its check and keeps those
    // the check accepts; units out of reach are not asked about.
    [Fact]
    public void NearUnits_SearchKeepsOnlyAcceptedUnitsInReach()
    {
        DynamicCharactor hero = Unit(45, 1, Vector3.zero);
        DynamicCharactor enemy = Unit(46, 2, new Vector3(3f, 0f, 0f));
        Unit(47, 1, new Vector3(0f, 0f, 2f));
        Unit(48, 2, new Vector3(9f, 0f, 0f));
        List<int> asked = new List<int>();
        List<ObjInSceneNode> found = new List<ObjInSceneNode>();

        int count = SceneMgr.GetInstance().ProcessNearObj(Vector2.zero, found, 5f, node =>
        {
            asked.Add(node.GetDynamicCharactor().InstanceID);
            return node.GetDynamicCharactor().TeamID != hero.TeamID ? 1 : 0;
        });

        Assert.Equal(1, count);
        Assert.Same(enemy, found[0].GetDynamicCharactor());
        asked.Sort();
        Assert.Equal(new List<int> { 45, 46, 47 }, asked);
    }

    // A target's marker: choosing a unit names the button after it (the click finds the unit
    // by that name); the line shows only while the unit lives, a dead unit keeps its icon, and a
    // locked marker ignores changes.
    [Fact]
    public void TargetMarker_NamedForTheUnitLineOnlyWhileItLives()
    {
        TestScene.CodeUpdateManager();
        SelectTargetPanel panel = TestScene.View("UIPrefab/BattleView0613/SelectTargetPanel").GetComponent<SelectTargetPanel>();
        Engine.Frame();
        TargeterCell cell = panel.CellLine[0];
        DynamicCharactor enemy = Unit(51, 2, Vector3.zero);

        cell.SetTargeter(enemy);
        Assert.Equal("51", cell.ButtonObj.name);
        cell.ShowLine(true, true);
        Assert.True(cell.LineObj.activeSelf);

        enemy.Alive.Value = false;
        cell.ShowLine(false, false);
        Assert.True(cell.HeroObj.activeSelf);
        Assert.False(cell.LineObj.activeSelf);
        Assert.True(cell.ShowState);

        cell.LockLineState(true);
        enemy.Alive.Value = true;
        cell.ShowLine(true, true);
        Assert.False(cell.LineObj.activeSelf);
    }
}
