// The offline 1v1: the offline room's 1v1 button starts the battle as the program does; the
// map's scene loads under the loading screen, the level is entered against the level (GameStrategyPVE) and its units
// spawn; the player's controls move, attack and cast; the robot fights back; the destroyed base ends the battle.
// The end panel's close goes back through level loading to the offline hall. The offline room is opened by the test
// (TestScene.ClickOfflineOneVsOne): no line of the game opens the offline hall, whose menu holds the room's button.
using System;
using System.Collections.Generic;
using LitJson;
using cybeZo;
using evvaRa.Charactor;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.Combat;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.LevelScript.Actor.Actor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.UIInterface;
using selneRo.Project.UIScript;
using UnityEngine;
using Xunit;

public class OfflineBattleJobTests : IDisposable
{
    const int PLAYER = 1001;

    public OfflineBattleJobTests()
    {
        TestScene.EndBattle();
        Engine.Reset();
        Engine.DeltaTime = 0.1f;
        TestScene.Hall();
        TSingleton<UserData>.GetInstance().charId = PLAYER;
    }

    public void Dispose()
    {
        TestScene.EndOfflineBattle();
    }

    static List<DynamicCharactor> Units(int team, CharactorDataDefine.EACTORROLETYPE type)
    {
        List<DynamicCharactor> list = new List<DynamicCharactor>();
        DynamicCharactorMgr.GetInstance().GetActorByFilterFun(a => a.TeamID == team && a.staticData.RoleType == type, list);
        return list;
    }

    static void Place(DynamicCharactor actor, Vector3 pos)
    {
        actor.transform.position = pos;
        actor.SetLogicPosition(pos);
    }

    [Fact]
    public void OneVsOneFromTheRoomRunsUntilTheBaseFallsAndTheEndPanelOpens()
    {
        new GameObject("Hall").AddComponent<HallFrame>();
        bool loaded = false;
        Action<object> onLoaded = p => loaded = true;
        UIEventManager.Instance.AddEventListener(UIEventDefine.NormalEvent.BattleLoadingEnd, onLoaded);
        LevelInfoManager level = TSingleton<LevelInfoManager>.GetInstance();
        try
        {
            TestScene.ClickOfflineOneVsOne();
            Assert.Equal(GameState.battle, TSingleton<GameStateManager>.GetInstance().CurrentState);
            Assert.True(Engine.RunUntil(() => level.m_BattleStarted.Value, 100));
            Assert.True(Engine.RunUntil(() => loaded, 100));
        }
        finally
        {
            UIEventManager.Instance.RemoveEventListener(UIEventDefine.NormalEvent.BattleLoadingEnd, onLoaded);
        }
        Assert.True(level.InCombatSever.Value);
        Assert.NotNull(GameStrategyPVE.GetInstance());

        // Both heroes, each side's tower and base, and the first creep wave.
        DynamicCharactor hero = DynamicCharactorMgr.GetInstance().FindCharactor(level.GetMainHeroID());
        Assert.NotNull(hero);
        Assert.Same(hero, BvEventProcess.Instance.CurActiveHero);
        Assert.Equal(1, hero.TeamID);
        DynamicCharactor robot = DynamicCharactorMgr.GetInstance().FindCharactor(level.GetPlayerHeroID(2));
        Assert.NotNull(robot);
        Assert.Equal(2, robot.TeamID);
        for (int team = 1; team <= 2; ++team)
        {
            Assert.Single(Units(team, CharactorDataDefine.EACTORROLETYPE.EROLE_HERO));
            Assert.Single(Units(team, CharactorDataDefine.EACTORROLETYPE.EROLE_TOWER));
            Assert.Single(Units(team, CharactorDataDefine.EACTORROLETYPE.EROLE_BASE));
            Assert.NotEmpty(Units(team, CharactorDataDefine.EACTORROLETYPE.EROLE_SOLIDER));
        }

        // A joystick move moves the player's hero along the stick's angle.
        Vector3 from = hero.transform.position;
        JoystickMoveArgs move = new JoystickMoveArgs();
        move.angle = 90f;
        TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.EVENT_JOYSTICKMOVESTART, null, move);
        Engine.Run(5);
        TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.EVENT_JOYSTICKMOVEEND, null, new JoystickMoveArgs());
        Assert.True(Vector3.Distance(from, hero.transform.position) > 0.5f);

        // The robot far off at its side is hidden by the fog.
        Assert.False(robot.gameObject.GetComponent<GalbetecFowClient>().IsVisible);

        // The robot beside the hero: the attack button's normal attack lowers its life, and it fights back.
        Place(hero, new Vector3(0f, 0f, 10f));
        Place(robot, new Vector3(1.5f, 0f, 10f));
        float robotLife = robot.Life;
        float heroLife = hero.Life;
        GameObject button = UnityEngine.Object.FindObjectOfType<NormalAttackButton>().gameObject;
        button.SendMessage("OnClick");
        Assert.True(Engine.RunUntil(() => robot.Life < robotLife, 30));
        // Its bar follows its life.
        HPPanel bar = robot.gameObject.GetComponentInChildren<HPPanel>(true);
        Assert.Same(robot, bar.m_actor);
        Assert.True(bar.m_HPSlider.value < 1f);
        Assert.True(Engine.RunUntil(() => hero.Life < heroLife, 60));
        // Near the hero the fog shows the robot.
        Engine.Run(40);
        Assert.True(robot.gameObject.GetComponent<GalbetecFowClient>().IsVisible);
        // A hit floats its damage over the robot.
        robotLife = robot.Life;
        Assert.True(Engine.RunUntil(() => robot.Life < robotLife, 30));
        DamageHUDText text = robot.gameObject.GetComponentInChildren<DamageHUDText>(true);
        Assert.True(text.gameObject.activeInHierarchy && text.isVisible);

        // A skill goes off and its cooldown starts.
        HeroSkillModel skill = hero.GetSkillModelByIndex(0);
        SkillParam param = new SkillParam();
        param.raiser = hero;
        param.listTarget.Add(robot);
        Assert.True(UseHeroSkillHelper.RequestUseSkill(hero.TeamID, skill.ID, param));
        Assert.True(skill.cdTime > 0f);

        // The hero's death shows its notice and the revive countdown, until it revives.
        Transform view = GameObject.Find("BattleView").transform;
        GameObject notice = view.Find("BattleNoticePanel/Notice/Root").gameObject;
        ReliveCDTimeDisplay relive = view.Find("StaticRoot/Relive").GetComponent<ReliveCDTimeDisplay>();
        Assert.False(relive.gameObject.activeSelf);
        hero.OnDamage(robot, 99999, default(EDamageSourceType));
        Assert.True(Engine.RunUntil(() => notice.activeSelf, 5));
        Assert.Equal(robot.staticData.Name + " > " + hero.staticData.Name, notice.transform.Find("Content").GetComponent<UILabel>().text);
        Assert.True(relive.gameObject.activeSelf);
        Assert.Equal(hero.ReliveCD.Value.ToString(), relive.Label_CDTime.text);
        Assert.True(Engine.RunUntil(() => hero.Alive.Value, 100));
        Assert.False(relive.gameObject.activeSelf);

        // The enemy base, all but destroyed, falls to the hero: the battle ends, won, and the end panel opens.
        DynamicCharactor enemyBase = Units(2, CharactorDataDefine.EACTORROLETYPE.EROLE_BASE)[0];
        enemyBase.DynamicData.ModifyCurrentValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_HP, 1);
        Place(robot, new Vector3(-30f, 0f, -10f));
        Place(hero, enemyBase.transform.position + new Vector3(-1.5f, 0f, 0f));
        hero.ChangeCurrentEnemy(enemyBase, true, true);
        TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.ACTION_BEGIN, hero, ActionArgs());
        Assert.True(Engine.RunUntil(() => !level.m_BattleStarted.Value, 60));
        Assert.Equal(1, level.WinTeam.Value);
        Assert.True(Engine.RunUntil(() => PlayerUIManager.UIManager.Instance.GetPanelWithType<BattleEndPanel>() != null, 200));

        // The end panel's close goes back through level loading: the start's LevelLoader loads the offline hall's scene,
        // which enters the offline hall (HallState).
        GameObject keeper = TestScene.LevelLoaderKeeper();
        GameState toView = LoadingLevelConfig.to_view;
        try
        {
            Engine.Run(2);
            // The offline hall's flag (OffLineHallView.OnPreEnter).
            TSingleton<selneRo.Project.Assets.Scripts.RemoteScript.RemoteManager>.GetInstance().OffLine = true;
            BattleEndPanel end = PlayerUIManager.UIManager.Instance.GetPanelWithType<BattleEndPanel>();
            end.transform.Find("backButton").gameObject.SendMessage("OnClick");
            Assert.Equal(GameState.GS_PREPARE, LoadingLevelConfig.to_view);
            Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "OffLineHallScene", 5));
            Assert.Null(GameObject.Find("Map1"));
            Assert.True(Engine.RunUntil(() => TSingleton<GameStateManager>.GetInstance().CurrentState == GameState.HallState, 10));
        }
        finally
        {
            LoadingLevelConfig.to_view = toView;
            LoadingLevelConfig.loadingLevel = string.Empty;
        }
    }

    // The level's rules: a fallen tower goes on with the battle, a fallen base ends it, won by the other team.
    [Fact]
    public void OnlyAFallenBaseEndsTheBattle()
    {
        // The 1v1 map's scene, its game controller entered as the level as TestSkillPanel._InitLevel enters it.
        Application.LoadLevel("Map1");
        GameObject controller = GameObject.FindGameObjectWithTag("GameController");
        LevelInfoManager level = TSingleton<LevelInfoManager>.GetInstance();
        Assert.True(level.ChangeCurrentLevel(1, controller));
        controller.AddComponent<GameStrategyPVE>();
        Engine.Frame();
        TSingleton<CombatDataRemoteManager>.GetInstance().CombatUILoadComplete = true;
        level.m_AllLoaded.Value = true;
        Assert.True(Engine.RunUntil(() => level.m_BattleStarted.Value, 5));
        int ends = 0;
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.BATTLE_END, (s, e) => ends++);

        Units(2, CharactorDataDefine.EACTORROLETYPE.EROLE_TOWER)[0].OnDead(new DeadEventArgs(), 0);
        Assert.Equal(0, ends);
        Assert.True(level.m_BattleStarted.Value);

        Units(1, CharactorDataDefine.EACTORROLETYPE.EROLE_BASE)[0].OnDead(new DeadEventArgs(), 0);
        Assert.Equal(1, ends);
        Assert.False(level.m_BattleStarted.Value);
        Assert.Equal(2, level.WinTeam.Value);
    }

    // The battle's end while the loading screen is still up (the combat server's end notice) is seen: offline, the
    // game goes on through level loading to the replay.
    [Fact]
    public void AnEndDuringLoadingLeadsOnToTheReplay()
    {
        TSingleton<selneRo.Project.Assets.Scripts.RemoteScript.RemoteManager>.GetInstance().OffLine = true;
        TestScene.View(UIPrefabManager.UIDefine["BattleLoading"]);
        Engine.Frame();
        GameState toView = LoadingLevelConfig.to_view;
        try
        {
            TSingleton<CombatStrategy>.GetInstance().Handle(CombatStrategy.CombatNotify.BattleEnd, JsonMapper.ToObject("{\"win\":2}"));
            Assert.Equal(GameState.BATTLE_REPLAY, LoadingLevelConfig.to_view);
            Assert.Equal(GameState.loadingLevel, TSingleton<GameStateManager>.GetInstance().CurrentState);
        }
        finally
        {
            LoadingLevelConfig.to_view = toView;
        }
    }

    static ChangeActionArgs ActionArgs()
    {
        ChangeActionArgs args = TEventArgs<ChangeActionArgs>.AutoCreate();
        args.actionStatus = CharMainStateDefine.EACTORMAINSTATUS_ATTACK;
        args.operationt_changesource = selneRo.Project.Assets.Scripts.LevelScript.Actor.ActionFSM.OperationTypeSource.OPERATIONT_INPUT;
        return args;
    }
}
