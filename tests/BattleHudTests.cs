// The battle HUD's bars and fog (HP bars, fog of war) in the online 1v1 reached from the hall by clicks
// (TestScene.HallToOnlineOneVsOne, JobsHudBase): each unit's bar, the fog over the robot's hero. The boss banner on the
// 1v1 map's scene built by the test (no map spawns the boss). A bar shows only while its unit is in the camera's view.
using System;
using System.Collections.Generic;
using cybeZo;
using galvaTra.MemCache.GameObjectCachePool;
using evvaRa.Charactor;
using selneRo.GameLogic.Others.BattleNoticeSystem;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using UnityEngine;
using Xunit;

// (A class a battle: the fixture's login goes to one battle from its hall.)
public class BattleHudBarTests : JobsHudBase, IClassFixture<HallLogin>
{
    readonly HallLogin m_login;

    public BattleHudBarTests(HallLogin login) : base(login)
    {
        m_login = login;
    }

    static HPPanel BarOf(DynamicCharactor unit)
    {
        return unit.gameObject.GetComponentInChildren<HPPanel>(true);
    }

    static List<DynamicCharactor> Creeps(int team)
    {
        List<DynamicCharactor> list = new List<DynamicCharactor>();
        DynamicCharactorMgr.GetInstance().GetActorByFilterFun(a => a.TeamID == team && a.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.EROLE_SOLIDER, list);
        return list;
    }

    // Each unit has the bar of its role type, bound to it; the robot's bar follows the attack button's hit; a killed
    // creep's bar is reset and serves a creep of the next wave.
    [Fact]
    public void EachUnitHasTheBarOfItsRoleWhichFollowsItsLife()
    {
        DynamicCharactor hero = m_hero, robot = m_robot;
        int enemy = robot.TeamID;
        Assert.True(HallLogin.RunUntil(() => Creeps(enemy).Count > 0));
        DynamicCharactor creep = Creeps(enemy)[0];
        Assert.StartsWith("HeroHPBar", BarOf(robot).name);
        Assert.Same(robot, BarOf(robot).m_actor);
        HPPanel creepBar = BarOf(creep);
        Assert.StartsWith("SoliderHPBar", creepBar.name);
        Assert.Same(creep, creepBar.m_actor);

        Place(hero, new Vector3(0f, 0f, 0f));
        Place(robot, new Vector3(3f, 0f, 0f));
        Engine.Run(40);
        Tap(robot);
        Click(Hud, "Skill/Attack");
        Assert.True(HallLogin.RunUntil(() => robot.Life < robot.MaxLife && BarOf(robot).m_HPSlider.value < 1f
            && Mathf.Abs(BarOf(robot).m_HPSlider.value - robot.Life / robot.MaxLife) < 0.001f));

        creep.OnDamage(hero, 99999, default(EDamageSourceType));
        Assert.True(HallLogin.RunUntil(() => creepBar.m_actor == null));
        Assert.False(creepBar.gameObject.activeSelf);
        // The stand-in's next wave (it sends one each half minute: each two seconds here).
        m_login.Stand.World.Section("battle")["waveSeconds"] = 2;
        Assert.True(HallLogin.RunUntil(() => creepBar.m_actor != null));
        Assert.Equal(1f, creepBar.m_HPSlider.value);
        Assert.Empty(Engine.Exceptions);
    }
}

public class BattleHudFogTests : JobsHudBase, IClassFixture<HallLogin>
{
    public BattleHudFogTests(HallLogin login) : base(login)
    {
    }

    // The robot out of the hero's sight is hidden (its renderer), and shown again when he comes near.
    [Fact]
    public void AnEnemyOutOfSightIsHiddenByTheFogAndShownWhenNear()
    {
        DynamicCharactor hero = m_hero, robot = m_robot;
        Place(hero, Vector3.zero);
        Place(robot, new Vector3(20f, 0f, 20f));
        Engine.Run(40);
        Assert.False(robot.gameObject.GetComponent<GalbetecFowClient>().IsVisible);
        Assert.False(robot.mEnableRenderer.Value);
        Assert.True(hero.mEnableRenderer.Value);

        Place(robot, new Vector3(2f, 0f, 3f));
        Engine.Run(40);
        Assert.True(robot.gameObject.GetComponent<GalbetecFowClient>().IsVisible);
        Assert.True(robot.mEnableRenderer.Value);
        Assert.Empty(Engine.Exceptions);
    }
}

// The boss's birth and death show its banner. No map the user can play spawns the boss (no level data names the
// god dragon, 46030): the test builds the 1v1 map's scene and makes him as a level would (CharactorHelper.AddRole).
public class BattleHudBossTests : IDisposable
{
    const int HERO = 101, BOSS = GlobalDefine.GodDragonRoleID;

    public BattleHudBossTests()
    {
        TestScene.EndBattle();
        Engine.Reset();
        TestScene.CodeUpdateManager();
        new GameObject("ThirdPtfMgr").AddComponent<ThirdPtfMgr>();
        Application.LoadLevel("Map1");
        CharactorHelper.RestActorCreator();
    }

    public void Dispose()
    {
        TSingleton<BattleNoticePVP>.GetInstance().Dispose();
        TSingleton<BattleNoticeMgr>.Destory();
        TSingleton<DynamicCharactorDataMgr>.Destory();
        TSingleton<SceneMgr>.Destory();
        TSingleton<GameObjectCacheMgr>.Destory();
        BvEventProcess.Instance.Dispose();
        TestScene.EndBattle();
        TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.Destory();
        Engine.Reset();
    }

    [Fact]
    public void TheBoss_BornAndDead_ShowsItsBanner()
    {
        TSingleton<BattleNoticePVP>.GetInstance().BattleNoticePVPInit();
        GameObject banner = TestScene.View("UIPrefab/BattleView0613/BattleNoticeWarnPanel").transform.Find("Animation").gameObject;
        Assert.False(banner.activeSelf);
        DynamicCharactor hero = CharactorHelper.AddRole(HERO, 0, 0, 1);
        Assert.False(banner.activeSelf);

        DynamicCharactor boss = CharactorHelper.AddRole(BOSS, 0, 0, 3);
        Assert.True(banner.activeSelf);
        Assert.Equal(BattleNoticeDefine.DefineID.GodBossBorn, TSingleton<BattleNoticeMgr>.GetInstance().GetNotice().defineID);

        banner.SetActive(false);
        boss.OnDamage(hero, 8000, default(EDamageSourceType));
        Assert.True(banner.activeSelf);
        Assert.Equal(BattleNoticeDefine.DefineID.GodBossDead, TSingleton<BattleNoticeMgr>.GetInstance().GetNotice().defineID);
    }
}

// A unit's bar, as its view holds it, shows while its head is in the game camera's view and hides while it is out.
public class BattleHudBarFollowTests : IDisposable
{
    public BattleHudBarFollowTests()
    {
        Engine.Reset();
        TestScene.CodeUpdateManager();
    }

    public void Dispose()
    {
        Engine.Reset();
    }

    [Fact]
    public void TheBarHidesWhileItsUnitIsOutOfTheCamerasView()
    {
        Camera game = new GameObject("GameCamera").AddComponent<Camera>();
        Camera ui = new GameObject("UICamera").AddComponent<Camera>();
        ui.orthographic = true;
        Transform head = new GameObject("Dummy_Head_0").transform;
        head.position = new Vector3(0f, 0f, 10f);
        // The bar sits under the HP root, as the battle places it.
        GameObject bar = TestScene.View("UIPrefab/Battle/SoliderHPBar");
        bar.transform.parent = new GameObject("HPRoot").transform;
        HPFollowTarget follow = bar.GetComponent<HPFollowTarget>();
        follow.target = head;
        follow.gameCamera = game;
        follow.uiCamera = ui;
        Engine.Run(2);
        Assert.True(bar.transform.Find("HPSlider").gameObject.activeSelf);

        head.position = new Vector3(0f, 0f, -10f);
        Engine.Run(2);
        Assert.False(bar.transform.Find("HPSlider").gameObject.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }
}
