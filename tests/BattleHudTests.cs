// The battle HUD (C7 HP bars and damage, C9 fog of war, C10 notices) in the 1v1 map's scene (Map1: the bars' root,
// the fog), on units of the unit data made as the level makes them (CharactorHelper.AddRole: no model art, so a blank
// model with its head dummy), hit and killed as the unit layer does it (DynamicCharactor.OnDamage).
using System;
using cybeZo;
using galvaTra.MemCache.GameObjectCachePool;
using evvaRa.Charactor;
using selneRo.GameLogic.Others.BattleNoticeSystem;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using UnityEngine;
using Xunit;

public class BattleHudTests : IDisposable
{
    const int HERO = 101, CREEP = 31001, BOSS = GlobalDefine.GodDragonRoleID;

    public BattleHudTests()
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

    static HPPanel BarOf(DynamicCharactor unit)
    {
        return unit.gameObject.GetComponentInChildren<HPPanel>(true);
    }

    // C7: each spawned unit gets the bar of its role type, bound to it; the bar follows its life; a
    // recycled unit's bar is reset and serves the next unit.
    [Fact]
    public void SpawnedUnits_GetTheBarOfTheirRole_WhichFollowsTheirLife()
    {
        DynamicCharactor hero = CharactorHelper.AddRole(HERO, 0, 0, 1);
        DynamicCharactor creep = CharactorHelper.AddRole(CREEP, 0, 0, 2);

        HPPanel heroBar = BarOf(hero);
        HPPanel creepBar = BarOf(creep);
        Assert.StartsWith("HeroHPBar", heroBar.name);
        Assert.StartsWith("SoliderHPBar", creepBar.name);
        Assert.Same(creep, creepBar.m_actor);
        Assert.NotNull(hero.gameObject.GetComponent<GameDelegate>());
        Assert.Equal(1f, creepBar.m_HPSlider.value);

        creep.OnDamage(hero, 100, default(EDamageSourceType));
        Assert.Equal(0.75f, creepBar.m_HPSlider.value, 3);

        DynamicCharactorMgr.GetInstance().RecycleCharactor(creep);
        Assert.Null(creepBar.m_actor);
        Assert.False(creepBar.gameObject.activeSelf);

        DynamicCharactor next = CharactorHelper.AddRole(CREEP, 0, 0, 2);
        Assert.Same(creepBar, BarOf(next));
        Assert.Same(next, creepBar.m_actor);
        Assert.Equal(1f, creepBar.m_HPSlider.value);
    }

    // C7: a hit floats its damage over the defender, not over the attacker.
    [Fact]
    public void AHit_FloatsItsDamageOverTheDefender()
    {
        DynamicCharactor hero = CharactorHelper.AddRole(HERO, 0, 0, 1);
        DynamicCharactor creep = CharactorHelper.AddRole(CREEP, 0, 0, 2);
        Engine.Frame();

        creep.OnDamage(hero, 120, default(EDamageSourceType));

        DamageHUDText text = creep.gameObject.GetComponentInChildren<DamageHUDText>(true);
        Assert.True(text.isVisible);
        Assert.Contains("120", text.GetComponentInChildren<UILabel>(true).text);
        Assert.False(hero.gameObject.GetComponentInChildren<DamageHUDText>(true).isVisible);
    }

    static void Place(DynamicCharactor unit, Vector3 pos)
    {
        unit.transform.position = pos;
        unit.SetLogicPosition(pos);
    }

    // C9: an enemy out of the own units' sight is hidden (its renderer), and shown again when it comes near.
    [Fact]
    public void AnEnemyOutOfSight_IsHiddenByTheFog_AndShownWhenNear()
    {
        DynamicCharactor hero = CharactorHelper.AddRole(HERO, 0, 0, 1);
        DynamicCharactor enemy = CharactorHelper.AddRole(HERO, 0, 0, 2);
        Place(hero, Vector3.zero);
        Place(enemy, new Vector3(20f, 0f, 20f));

        Engine.Run(40);
        Assert.False(enemy.gameObject.GetComponent<GalbetecFowClient>().IsVisible);
        Assert.False(enemy.mEnableRenderer.Value);
        Assert.True(hero.mEnableRenderer.Value);

        Place(enemy, new Vector3(2f, 0f, 3f));
        Engine.Run(40);
        Assert.True(enemy.gameObject.GetComponent<GalbetecFowClient>().IsVisible);
        Assert.True(enemy.mEnableRenderer.Value);
    }

    // C10: the own hero's death is announced (first blood for its killer) and its revive countdown shows.
    [Fact]
    public void AHerosDeath_ShowsItsNoticeAndTheReviveTimer()
    {
        TSingleton<BattleNoticePVP>.GetInstance().BattleNoticePVPInit();
        GameObject timer = TestScene.View("UIPrefab/BattleView0613/Relive");
        ReliveCDTimeDisplay display = timer.GetComponent<ReliveCDTimeDisplay>();
        Engine.Frame();
        DynamicCharactor hero = CharactorHelper.AddRole(HERO, 0, 0, 1);
        DynamicCharactor enemy = CharactorHelper.AddRole(HERO, 0, 0, 2);
        TSingleton<LevelInfoManager>.GetInstance().BindPlayerHero(TSingleton<UserData>.GetInstance().charId, hero.InstanceID);
        TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.BATTLE_START, null, null);
        Assert.False(timer.activeSelf);

        hero.OnDamage(enemy, 2000, default(EDamageSourceType));

        BattleNoticeContent notice = TSingleton<BattleNoticeMgr>.GetInstance().GetNotice();
        Assert.Equal((int)BattleNoticeDefine.NoticeID.NOTICE_SELF_ID_FIRST_BLOOD, notice.noticeID);
        Assert.Equal(hero.InstanceID, notice.defendID);
        Assert.Equal(enemy.InstanceID, notice.attackID);
        Assert.True(timer.activeSelf);
        Assert.Equal("5", display.Label_CDTime.text);
    }

    // C10: the boss's birth and death show its banner.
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
