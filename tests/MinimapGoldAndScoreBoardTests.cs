// Tests of the battle HUD of xGame (minimap markers, gold display, offline battle results): each
// driven the way the program drives it - the combat server's notices go through
// CombatStrategy.Handle and the HUD components sit on objects as the prefabs place them.
using System;
using cybeZo;
using evvaRa.Charactor;
using LitJson;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Char;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.Combat;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.RemoteScript;
using selneRo.Project.UIScript;
using UnityEngine;
using Xunit;

public class MinimapGoldAndScoreBoardTests : IDisposable
{
    public MinimapGoldAndScoreBoardTests()
    {
        Engine.Reset();
    }

    public void Dispose()
    {
        TestScene.EndBattle();
        TSingleton<RemoteManager>.Destory();
    }

    internal static DynamicCharactor Unit(int instanceID, int teamID, CharactorDataDefine.EACTORROLETYPE role = CharactorDataDefine.EACTORROLETYPE.EROLE_HERO)
    {
        DynamicCharactor.DynamicCharactorData data = new DynamicCharactor.DynamicCharactorData(101);
        data.RoleType = role;
        DynamicCharactor unit = new DynamicCharactor(data, new GameObject("unit" + instanceID), instanceID, teamID, 0);
        DynamicCharactorMgr.GetInstance().AddCharactor(unit);
        return unit;
    }

    internal static void ActorData(int actor, CharactorDataDefine.EACTORDATA key, int value)
    {
        TSingleton<CombatStrategy>.GetInstance().Handle(CombatStrategy.CombatNotify.ActorData,
            JsonMapper.ToObject("{\"actor\":" + actor + ",\"key\":" + (int)key + ",\"value\":" + value + "}"));
    }

    // A tower's minimap marker fills with the tower's life as the combat server reports it.
    [Fact]
    public void MinimapTowerMarkerFollowsTheTowersLife()
    {
        DynamicCharactor tower = Unit(31, 2);
        ActorData(31, CharactorDataDefine.EACTORDATA.HERO_CURR_HP, 500);
        ActorData(31, CharactorDataDefine.EACTORDATA.HERO_CURR_HP_LIMIT, 1000);

        TestScene.CodeUpdateManager();
        GameObject go = TestScene.View("UIPrefab/MiniMapRole/Tower");
        UISprite icon = go.transform.Find("Icon").GetComponent<UISprite>();
        MiniMap_Tower marker = go.GetComponent<MiniMap_Tower>();

        marker.SetActor(tower);
        marker.AddListener();
        marker.UpdateHp();
        Assert.Equal(0.5f, icon.fillAmount, 3);

        ActorData(31, CharactorDataDefine.EACTORDATA.HERO_CURR_HP, 250);
        Assert.Equal(0.25f, icon.fillAmount, 3);
    }

    // A base's marker on a watcher's minimap takes its camp's colour (the sentinel's blue, the scourge's red).
    [Fact]
    public void MinimapCampMarkerTakesItsCampsColour()
    {
        TestScene.CodeUpdateManager();
        GameObject go = new GameObject("Camp");
        go.SetActive(false);
        UISprite icon = new GameObject("Icon").AddComponent<UISprite>();
        icon.transform.parent = go.transform;
        go.AddComponent<XDataMiniMap_Camp>().Icon = icon;
        go.SetActive(true);
        MiniMap_Camp marker = go.GetComponent<MiniMap_Camp>();

        marker.SetCamp(CampType.SENTINEL);
        Assert.Equal(new Color(60f / 255f, 193f / 255f, 1f, 1f), icon.color);
        marker.SetCamp(CampType.SCOURGE);
        Assert.Equal(new Color(231f / 255f, 92f / 255f, 71f / 255f, 1f), icon.color);
    }

    // The gold display shows the local player's battle gold from the start of the battle;
    // another player's gold leaves it alone.
    [Fact]
    public void GoldDisplayShowsTheLocalPlayersGold()
    {
        TSingleton<UserData>.GetInstance().charId = 5001;
        Unit(7, 1);
        Unit(8, 2);
        LevelInfoManager level = TSingleton<LevelInfoManager>.GetInstance();
        level.BindPlayerHero(5001, 7);
        level.BindPlayerHero(5002, 8);

        TestScene.CodeUpdateManager();
        TestScene.View("UIPrefab/BattleView0613/BattleGold");
        Engine.Frame();

        TSingleton<CombatStrategy>.GetInstance().Handle(CombatStrategy.CombatNotify.BattleStart, JsonMapper.ToObject("{}"));
        ActorData(7, CharactorDataDefine.EACTORDATA.HERO_CURR_BATTLE_MONEY, 300);
        Assert.Equal(300, BattleGoldDisplay.CurOwnedMoney);

        ActorData(8, CharactorDataDefine.EACTORDATA.HERO_CURR_BATTLE_MONEY, 900);
        Assert.Equal(300, BattleGoldDisplay.CurOwnedMoney);
        Assert.Equal(300, level.GetPlayerStatics(5001).TotalGold.Value);
    }

    // The K/D board of a player slot follows the hero of that player: a hero's death counts
    // for its killer, itself and its helper; a soldier's death for its killer only.
    [Fact]
    public void ScoreBoardOfAPlayerSlotCountsItsHerosKills()
    {
        TSingleton<CombatStrategy>.GetInstance().Handle(CombatStrategy.CombatNotify.BattleInit, JsonMapper.ToObject(
            "{\"team\":1,\"map\":1,\"mode\":0,\"teams\":[{\"team\":1,\"chars\":[{\"char\":11,\"name\":\"a\"}]},{\"team\":2,\"chars\":[{\"char\":12,\"name\":\"b\"}]}]}"));
        Unit(21, 1);
        Unit(22, 2);
        Unit(23, 2, CharactorDataDefine.EACTORROLETYPE.EROLE_SOLIDER);
        TSingleton<LevelInfoManager>.GetInstance().BindPlayerHero(11, 21);
        TSingleton<LevelInfoManager>.GetInstance().BindPlayerHero(12, 22);

        // The first player slot's board (hero 21's).
        TestScene.CodeUpdateManager();
        XDataHeroScoreDisplay data = TestScene.View("UIPrefab/HeroScoreDisplay").GetComponent<XDataHeroScoreDisplay>();
        Engine.Frame();

        TSingleton<CombatStrategy>.GetInstance().Handle(CombatStrategy.CombatNotify.ActorDead,
            JsonMapper.ToObject("{\"actor\":22,\"attacker\":21,\"team\":1,\"relive\":5}"));
        TSingleton<CombatStrategy>.GetInstance().Handle(CombatStrategy.CombatNotify.ActorDead,
            JsonMapper.ToObject("{\"actor\":23,\"attacker\":21,\"team\":1}"));

        Assert.Equal("1", data.lbKillHeroNum.text);
        Assert.Equal("1", data.lbKillSoldierNum.text);
        Assert.Equal("0", data.lbDeadTimes.text);
    }

    static XDataMinMap_HeroSign Sign(DynamicCharactor hero)
    {
        GameObject go = TestScene.View("UIPrefab/MiniMapRole/Hero");
        go.GetComponent<MinMap_HeroSign>().SetInfo(hero);
        return go.GetComponent<XDataMinMap_HeroSign>();
    }

    // A sign a player sends shows on his hero's minimap marker for his team only, in the
    // sign's colour, and goes away after a while.
    [Fact]
    public void MinimapSignShowsOnTheSendersMarkerForHisTeam()
    {
        TSingleton<CombatStrategy>.GetInstance().Handle(CombatStrategy.CombatNotify.BattleInit, JsonMapper.ToObject(
            "{\"team\":1,\"map\":1,\"mode\":0,\"teams\":[{\"team\":1,\"chars\":[{\"char\":11,\"name\":\"a\"}]},{\"team\":2,\"chars\":[{\"char\":12,\"name\":\"b\"}]}]}"));
        TSingleton<CombatDataRemoteManager>.GetInstance().GetCombatChar(11).setHeroInfo(new CharHeroData { hero_id = 101 });
        TSingleton<CombatDataRemoteManager>.GetInstance().GetCombatChar(12).setHeroInfo(new CharHeroData { hero_id = 101 });
        TestScene.CodeUpdateManager();
        XDataMinMap_HeroSign ally = Sign(Unit(21, 1));
        XDataMinMap_HeroSign enemy = Sign(Unit(22, 2));

        UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.BP_SKILLTALK_NOTIFY, new ChatMessageParam { charID = 11, messageID = 2 });
        Assert.True(ally.Icon[1].gameObject.activeSelf);
        Assert.False(ally.Icon[0].gameObject.activeSelf);
        Assert.Equal(new Color(245f / 255, 231f / 255, 26f / 255), ally.EffectObjs[0].color);

        UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.BP_SKILLTALK_NOTIFY, new ChatMessageParam { charID = 12, messageID = 2 });
        Assert.False(enemy.Icon[1].gameObject.activeSelf);

        Engine.Run(90);
        Assert.False(ally.Icon[1].gameObject.activeSelf);
    }
}
