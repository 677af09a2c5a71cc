// The hall 1v1 online: against the servers' stand-in as the start starts it, the account logs in,
// the mode page's 1v1 click asks for a match, the combat server takes the player in and, once he is ready, begins the
// battle; the client enters its level, both heroes exist (the empty seat's robot driven by the client's AI), a move
// of the player's hero and a skill's level-up go to the combat server, whose relay moves it and levels the skill, a
// revive bought revives him, a destroyed base reported ends the battle, its gold is taken, and the end panel's close
// goes back to the hall.
// The hero picked for a match is the one its battle spawns; a watcher who comes late enters the running battle.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using LitJson;
using cybeZo;
using evvaRa.Charactor;
using selneRo.GameLogic.GameHallLogic.SelectHero;
using selneRo.GameLogic.Others.ChargeSystem;
using selneRo.GameLogic.Others.PowerSystem;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.AIObject;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.DataManager.CombatReporter;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.LevelScript.Actor.Actor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.OB;
using selneRo.Project.Assets.Scripts.RemoteScript;
using selneRo.Project.UIScript;
using selneRo.RemoteScript.DataMgr;
using UnityEngine;
using Xunit;

public class OnlineBattleJobTests : IDisposable
{
    GameServer.Server m_stand;

    public OnlineBattleJobTests()
    {
        Engine.Reset();
        Engine.DeltaTime = 0.1f;
        TestScene.Hall();
        TestScene.EndBattle();
        TSingleton<RemoteManager>.GetInstance().Dispose();
        TSingleton<RemoteManager>.GetInstance().OffLine = false;
        // HallRequest asks the connection for an id once: ids an earlier connection was asked for (the hall's stamina
        // display makes PowerSystem listen for 7401-7403, the award's answer) are asked of this one again.
        HashSet<int> listened = (HashSet<int>)typeof(selneRo.GameLogic.Others.HallRequest).GetField("m_remoteListened", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        System.Collections.IDictionary onThis = (System.Collections.IDictionary)typeof(RemoteManager).GetField("m_handlers", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(TSingleton<RemoteManager>.GetInstance());
        listened.RemoveWhere(id => !onThis.Contains(id));
        TSingleton<UserData>.Destory();
        TSingleton<ServerInfoManager>.Destory();
        TSingleton<GameStateManager>.Destory();
        // A fresh event hub with the listeners the program's managers put on it.
        TSingleton<UILogicManager>.Destory();
        TSingleton<RemoteDataMgr>.Destory();
        TSingleton<selneRo.GameLogic.GameHallLogic.PreBattle.PreBattlePrepareSystem>.Destory();
        typeof(PlayerUIManager.UIManager).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, new PlayerUIManager.UIManager());
        TSingleton<GameManager>.GetInstance().InitGame();
        LoadingLevel();
    }

    /// <summary>No scene asked for and no view to go to, as in a fresh process: an earlier test's back button or login
    /// (whose preload state asks for the hall's scene once a view is set) leaves them for the loader to load at once.</summary>
    static void LoadingLevel()
    {
        LoadingLevelConfig.to_view = GameState.invalid;
        LoadingLevelConfig.loadingLevel = string.Empty;
    }

    public void Dispose()
    {
        if (m_stand != null)
            m_stand.Stop();
        // The scene's objects go first, taking their listeners off the managers that go after them.
        Engine.Reset();
        BvEventProcess.Instance.Dispose();
        TSingleton<RemoteManager>.GetInstance().Dispose();
        TestScene.EndBattle();
        TSingleton<GameStateManager>.Destory();
        TSingleton<UserData>.Destory();
        TSingleton<selneRo.GameLogic.GameHallLogic.PreBattle.PreBattlePrepareSystem>.Destory();
        // The match's ban-pick, which the game's start made listen (a ban panel made later would wake in its turn).
        TSingleton<selneRo.GameLogic.GameHallLogic.SelectHero.BanSelHeroSystem>.Destory();
        TSingleton<selneRo.GameLogic.GameHallLogic.SelectHero.BanSelHeroModel>.Destory();
        TSingleton<RemoteDataMgr>.Destory();
        TSingleton<UILogicManager>.Destory();
        typeof(UIEventManager).GetField("m_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new UIEventManager());
        LoadingLevel();
        Engine.Reset();
    }

    /// <summary>The state machine's and the connections' step each frame, as the hall scene takes them.</summary>
    class HallFrame : MonoBehaviour
    {
        void FixedUpdate()
        {
            TSingleton<GameStateManager>.GetInstance().Update();
            GameManager.GetInstance().FixedUpdate();
            UIEventManager.Instance.Update(Time.time);
        }
    }

    /// <summary>Frames, each leaving the servers' threads a moment to answer.</summary>
    static bool RunUntil(Func<bool> done)
    {
        for (int i = 0; i < 600 && !done(); ++i)
        {
            Engine.Run(1);
            Thread.Sleep(5);
        }
        return done();
    }

    static List<DynamicCharactor> Heroes(int team)
    {
        List<DynamicCharactor> list = new List<DynamicCharactor>();
        DynamicCharactorMgr.GetInstance().GetActorByFilterFun(a => a.TeamID == team && a.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.EROLE_HERO, list);
        return list;
    }

    /// <summary>The stand-in started, the hall's frame, and the account logged in at the publish server and on the
    /// game server it lists.</summary>
    void LogIn()
    {
        m_stand = GameServer.Server.Start();
        new GameObject("Hall").AddComponent<HallFrame>();
        RemoteDataMgr data = TSingleton<RemoteDataMgr>.GetInstance();
        TSingleton<RemoteManager>.GetInstance().ConnectPublishServer();
        Assert.True(RunUntil(() => data.GetServerInfoByID(1) != null));
        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.Event_InHsu_SelServerOK, new stSelectServerParam { serverId = 1 });
        Assert.True(RunUntil(() => data.CombatLoginSign != 0));
        TSingleton<GameManager>.GetInstance().ReqUserData();
        Assert.True(RunUntil(() => TSingleton<UserData>.GetInstance().charId != 0));
    }

    /// <summary>Once the combat server's prepare list is heard, the player is ready (the prepare panel's button).</summary>
    static void Ready()
    {
        Assert.True(RunUntil(() => TSingleton<selneRo.GameLogic.GameHallLogic.PreBattle.PreBattlePrepareSystem>.GetInstance().CharacterInfoList.Count > 0));
        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EVT_PREBATTLE_PLAYER_READY, null);
    }

    [Fact]
    public void HallOneVsOneIsMatchedEnteredAndTheHerosMoveIsRelayed()
    {
        LogIn();
        RemoteManager remote = TSingleton<RemoteManager>.GetInstance();

        // The hall menu with its match-wait button, and the mode page; the 1v1 click.
        TestScene.View("UIPrefab/MainInterface/MenuPanel");
        GameObject page = TestScene.View("UIPrefab/ModePanel1");
        page.GetComponent<ModePanel1>().Show();
        Engine.Run(2);
        page.transform.Find("Center/Button_1v1").gameObject.SendMessage("OnClick");

        // Matched, logged in on the combat server, the prepare list heard: the player is ready (the prepare
        // panel's button), the battle begins and the client enters its level.
        Ready();
        LevelInfoManager level = TSingleton<LevelInfoManager>.GetInstance();
        Assert.True(RunUntil(() => level.m_BattleStarted.Value));
        Assert.Equal(GameState.battle, TSingleton<GameStateManager>.GetInstance().CurrentState);
        Assert.True(level.InCombatSever.Value);
        Assert.NotNull(GameObject.FindGameObjectWithTag("GameController").GetComponent<GameStrategyPVP>());

        // Both heroes: the player's, his active hero, on team 1; the robot's seat on team 2, driven by the AI here.
        DynamicCharactor hero = DynamicCharactorMgr.GetInstance().FindCharactor(level.GetMainHeroID());
        Assert.NotNull(hero);
        Assert.Same(hero, BvEventProcess.Instance.CurActiveHero);
        Assert.Single(Heroes(1));
        Assert.Same(hero, Heroes(1)[0]);
        DynamicCharactor robot = Assert.Single(Heroes(2));
        Assert.NotNull(robot.GetController<ActorAI>());
        Assert.Null(hero.GetController<ActorAI>());

        // A tap on the ground (FreeMoveCameraController's action) goes to the combat server; its relay walks the hero.
        List<int> relayed = new List<int>();
        Action<JsonData> onRelay = d => relayed.Add((int)d["actor"]);
        remote.RegisterHandler((int)RemoteManager.MessageId.NOTIFY_COMBAT_ACTION, onRelay);
        Vector3 from = hero.transform.position;
        Vector3 to = from + new Vector3(0f, 0f, 5f);
        ChangeActionArgs tap = TEventArgs<ChangeActionArgs>.AutoCreate();
        tap.vDesPos = to;
        tap.actionStatus = 0;
        LevelEventManager.GetInstance().RaiseEvent(LevelEventDefine.ChangeAction, hero, tap);
        Assert.True(RunUntil(() => Vector3.Distance(hero.transform.position, to) < 0.5f));
        Assert.Contains(hero.InstanceID, relayed);
        remote.UnregisterHandler((int)RemoteManager.MessageId.NOTIFY_COMBAT_ACTION, onRelay);

        // A skill's level-up goes to the combat server too; its relay spends the point here.
        HeroSkillModel skill = hero.GetSkillModelByIndex(0);
        int skillLevel = skill.level.Value;
        hero.SkillPoint.Value = 1;
        Assert.True(UseHeroSkillHelper.RequestLevelSkill(skill.ID, hero));
        Assert.Equal(1, hero.SkillPoint.Value);
        Assert.True(RunUntil(() => hero.SkillPoint.Value == 0));
        Assert.Equal(skillLevel + 1, skill.level.Value);

        // Killed, the hero is revived before his death time by an instant revive bought with diamonds held.
        TSingleton<ChargeSystem>.Destory();
        int credit = TSingleton<UserData>.GetInstance().charCredit;
        hero.OnDamage(robot, 1000000, default(EDamageSourceType));
        Assert.False(hero.Alive.Value);
        int left = hero.ReliveCD.Value;
        float died = Time.time;
        TSingleton<ChargeSystem>.GetInstance().RequestBuyRelive();
        Assert.True(RunUntil(() => hero.Alive.Value));
        Assert.True(Time.time - died < left - 1);
        // Paid at the price shown for the seconds he had left.
        int price = TSingleton<CombatReporterDataManager>.GetInstance().Battle_Relive_Consume(left);
        Assert.True(price > 0);
        Assert.True(RunUntil(() => TSingleton<UserData>.GetInstance().charCredit == credit - price));

        // The robot's base destroyed here is reported to the combat server, whose end (won by the player's team) ends
        // the battle.
        List<DynamicCharactor> bases = new List<DynamicCharactor>();
        DynamicCharactorMgr.GetInstance().GetActorByFilterFun(a => a.TeamID == 2 && a.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.EROLE_BASE, bases);
        Assert.Single(bases).OnDamage(hero, 1000000, default(EDamageSourceType));
        Assert.True(RunUntil(() => !level.m_BattleStarted.Value));
        Assert.Equal(1, level.WinTeam.Value);

        // The end panel's award request gives the gold the end report told (its gold, first win and MVP lines), once.
        TSingleton<PowerSystem>.Destory();
        int gold = TSingleton<UserData>.GetInstance().charGold;
        int won = level.CurrentCombatReporterData.GetValue((int)CombatReporterPro.TotalMoney)
            + level.CurrentCombatReporterData.FirstWinCoinCount + level.CurrentCombatReporterData.MVPCoinAward;
        Assert.True(won > 0);
        List<object> awards = new List<object>();
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EUILogicEvent_GetAward, awards.Add);
        TSingleton<PowerSystem>.GetInstance().RequestGetBattleAward();
        Assert.True(RunUntil(() => awards.Count == 1));
        Assert.Equal(0, (int)awards[0]);
        Assert.True(RunUntil(() => TSingleton<UserData>.GetInstance().charGold == gold + won));
        TSingleton<PowerSystem>.GetInstance().RequestGetBattleAward();
        Assert.True(RunUntil(() => awards.Count == 2));
        Assert.NotEqual(0, (int)awards[1]);

        // The end panel opens, won; its close goes back through level loading, where the start's LevelLoader loads the
        // hall's scene, which enters the hall.
        GameObject keeper = TestScene.LevelLoaderKeeper();
        Assert.True(RunUntil(() => PlayerUIManager.UIManager.Instance.GetPanelWithType<BattleEndPanel>() != null));
        Transform end = PlayerUIManager.UIManager.Instance.GetPanelWithType<BattleEndPanel>().transform;
        Assert.True(end.Find("VictoryFlag").gameObject.activeSelf);
        Assert.False(end.Find("FailureFlag").gameObject.activeSelf);
        end.Find("backButton").gameObject.SendMessage("OnClick");
        Assert.Equal(GameState.hall, LoadingLevelConfig.to_view);
        Assert.True(RunUntil(() => Application.loadedLevelName == "GameHallScene"));
        Assert.True(RunUntil(() => TSingleton<GameStateManager>.GetInstance().CurrentState == GameState.hall));
    }

    // The hero picked in the hero selection of a match is the player's hero in its battle.
    [Fact]
    public void HeroPickedForTheMatchIsTheOneSpawned()
    {
        TSingleton<SelectHeroSystem>.Destory();
        LogIn();
        TestScene.View("UIPrefab/MainInterface/MenuPanel");
        SelectHeroSystem select = TSingleton<SelectHeroSystem>.GetInstance();
        TSingleton<CombatDataRemoteManager>.GetInstance().MapMode = CombatMapMode.PVPMATCH4;
        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.REQUEST_PVP_MODE, null);
        Assert.True(RunUntil(() => select.HeroListView.SelectHeroList.Contains(102)));
        select.HeroSelection.SelectHero(102);
        Assert.True(RunUntil(() => select.PlayerSelectMgr.GetSeatInfo(TeamType.TT_Mine, 0).SelectHeroID.Value == 102));

        Ready();
        LevelInfoManager level = TSingleton<LevelInfoManager>.GetInstance();
        Assert.True(RunUntil(() => level.m_BattleStarted.Value));
        DynamicCharactor hero = DynamicCharactorMgr.GetInstance().FindCharactor(level.GetMainHeroID());
        Assert.Equal(102, hero.staticData.RoleID);
    }

    // A watcher who comes once the battle runs (a client fresh to it, watching from the live list) is sent its
    // start and enters its level, on no team.
    [Fact]
    public void LateWatcherEntersTheRunningBattle()
    {
        LogIn();
        TSingleton<CombatDataRemoteManager>.GetInstance().MapMode = CombatMapMode.PVPMATCH1;
        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.REQUEST_PVP_MODE, null);
        Ready();
        Assert.True(RunUntil(() => TSingleton<LevelInfoManager>.GetInstance().InCombatSever.Value));
        TestScene.EndBattle();
        TSingleton<OBGameSystem>.Destory();

        TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.OB_VIEW);
        OBGameSystem ob = TSingleton<OBGameSystem>.GetInstance();
        ob.RequestGameList(OBGameInfo.eOBGameType.Exhibition);
        string me = TSingleton<UserData>.GetInstance().charName;
        Assert.True(RunUntil(() => ob.mMapRoom.Values.Any(g => g.m_ObTeamInfo[0].TeamName == me)));
        ob.RequestOBGame(ob.mMapRoom.Single(g => g.Value.m_ObTeamInfo[0].TeamName == me).Key);

        LevelInfoManager level = TSingleton<LevelInfoManager>.GetInstance();
        Assert.True(RunUntil(() => level.m_BattleStarted.Value));
        Assert.Equal(GameState.battle, TSingleton<GameStateManager>.GetInstance().CurrentState);
        Assert.Equal(0, level.PlayerTeamID);
        Assert.True(level.m_bObserverMode);
        Assert.Single(Heroes(1));
        Assert.Single(Heroes(2));
    }
}
