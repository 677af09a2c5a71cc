// Tests of the battle HUD of xGame (minimap markers, gold display, offline battle results): each
// driven the way the program drives it - the combat server's notices go through
// CombatStrategy.Handle and the HUD components sit on objects as the prefabs place them.
using System;
using System.IO;
using cybeZo;
using evvaRa.Charactor;
using LitJson;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.Combat;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.RemoteScript;
using selneRo.Project.UIScript;
using selneRo.RemoteScript;
using UnityEngine;
using Xunit;

public class Battle4Tests : IDisposable
{
    public Battle4Tests()
    {
        Engine.Reset();
    }

    public void Dispose()
    {
        DynamicCharactorMgr.GetInstance().Dispose();
        TSingleton<LevelInfoManager>.Destory();
        TSingleton<LevelEventManager>.Destory();
        TSingleton<CombatStrategy>.Destory();
        TSingleton<RemoteManager>.Destory();
    }

    static DynamicCharactor Unit(int instanceID, int teamID)
    {
        DynamicCharactor.DynamicCharactorData data = new DynamicCharactor.DynamicCharactorData(101);
        DynamicCharactor unit = new DynamicCharactor(data, new GameObject("unit" + instanceID), instanceID, teamID, 0);
        DynamicCharactorMgr.GetInstance().AddCharactor(unit);
        return unit;
    }

    static void ActorData(int actor, CharactorDataDefine.EACTORDATA key, int value)
    {
        TSingleton<CombatStrategy>.GetInstance().Handle(CombatStrategy.CombatNotify.ActorData,
            JsonMapper.ToObject("{\"actor\":" + actor + ",\"key\":" + (int)key + ",\"value\":" + value + "}"));
    }

    // C8: a tower's minimap marker fills with the tower's life as the combat server reports it.
    [Fact]
    public void MinimapTowerMarkerFollowsTheTowersLife()
    {
        DynamicCharactor tower = Unit(31, 2);
        ActorData(31, CharactorDataDefine.EACTORDATA.HERO_CURR_HP, 500);
        ActorData(31, CharactorDataDefine.EACTORDATA.HERO_CURR_HP_LIMIT, 1000);

        GameObject go = new GameObject("MiniMap_Tower");
        go.SetActive(false);
        XDataMiniMap_Tower data = go.AddComponent<XDataMiniMap_Tower>();
        data.Frame = new GameObject("frame").AddComponent<UISprite>();
        data.Icon = new GameObject("icon").AddComponent<UISprite>();
        MiniMap_Tower marker = go.AddComponent<MiniMap_Tower>();
        go.SetActive(true);

        marker.SetActor(tower);
        marker.AddListener();
        marker.UpdateHp();
        Assert.Equal(0.5f, data.Icon.fillAmount, 3);

        ActorData(31, CharactorDataDefine.EACTORDATA.HERO_CURR_HP, 250);
        Assert.Equal(0.25f, data.Icon.fillAmount, 3);
    }

    // C6/C10: the gold display shows the local player's battle gold from the start of the battle;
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

        GameObject go = new GameObject("BattleGoldDisplay");
        go.SetActive(false);
        BattleGoldDisplay display = go.AddComponent<BattleGoldDisplay>();
        display.lbBattleGold = go.AddComponent<UILabel>();
        go.SetActive(true);
        Engine.Frame();

        TSingleton<CombatStrategy>.GetInstance().Handle(CombatStrategy.CombatNotify.BattleStart, JsonMapper.ToObject("{}"));
        ActorData(7, CharactorDataDefine.EACTORDATA.HERO_CURR_BATTLE_MONEY, 300);
        Assert.Equal(300, BattleGoldDisplay.CurOwnedMoney);

        ActorData(8, CharactorDataDefine.EACTORDATA.HERO_CURR_BATTLE_MONEY, 900);
        Assert.Equal(300, BattleGoldDisplay.CurOwnedMoney);
        Assert.Equal(300, level.GetPlayerStatics(5001).TotalGold.Value);
    }

    // C13: a battle fought offline is kept for the next login, and one the login can't send stays
    // kept; a battle the server saw is not kept.
    [Fact]
    public void OfflineBattleResultIsKeptUntilItGoesOut()
    {
        OfflineBattleResultMgr mgr = TSingleton<OfflineBattleResultMgr>.GetInstance();
        File.Delete(OfflineBattleResultMgr.RecordFile);
        try
        {
            LevelInfoManager level = TSingleton<LevelInfoManager>.GetInstance();
            level.CurrentMapID = 3;
            level.WinTeam.Value = 1;

            mgr.SaveRecordToFile();
            Assert.Empty(mgr.LoadRecords());

            TSingleton<RemoteManager>.GetInstance().OffLine = true;
            mgr.SaveRecordToFile();
            TSingleton<RemoteManager>.GetInstance().OffLine = false;
            mgr.SendRecordToServer();

            Assert.Single(mgr.LoadRecords());
            Assert.Equal(3, mgr.LoadRecords()[0].mapID);
            Assert.Equal(1, mgr.LoadRecords()[0].winTeam);
        }
        finally
        {
            File.Delete(OfflineBattleResultMgr.RecordFile);
        }
    }
}
