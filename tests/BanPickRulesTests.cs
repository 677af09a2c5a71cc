// Tests of the ban-pick's rules: BanSelHeroModel follows the server's ban-pick messages as
// BanSelHeroSystem hands them to it (the prompts on the ban-pick screen: JobsMatchFiveRoomTests).
using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using selneRo.GameLogic.GameHallLogic.SelectHero;
using selneRo.GameLogic.Others;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Char;
using selneRo.Project.UIScript;
using UnityEngine;
using Xunit;

public class BanPickRulesTests : IDisposable
{
    readonly List<KeyValuePair<int, JsonData>> sent = new List<KeyValuePair<int, JsonData>>();

    public BanPickRulesTests()
    {
        Engine.Reset();
        HallRequest.Sender = (id, body) => sent.Add(new KeyValuePair<int, JsonData>(id, body));
        TSingleton<UserData>.GetInstance().charId = 1;
        // Fresh ones, listening on HallRequest now (the game's start makes one, whose handlers another test may have cleared).
        TSingleton<BanSelHeroSystem>.Destory();
        TSingleton<BanSelHeroModel>.Destory();
        TSingleton<BanSelHeroSystem>.GetInstance();
    }

    public void Dispose()
    {
        TSingleton<BanSelHeroSystem>.GetInstance().Dispose();
        TSingleton<BanSelHeroSystem>.Destory();
        TSingleton<BanSelHeroModel>.Destory();
        TSingleton<selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager>.Destory();
        TSingleton<UserData>.Destory();
        HallRequest.Sender = null;
    }

    static void Dispatch(int msg, string json)
    {
        HallRequest.Dispatch(msg, JsonMapper.ToObject(json));
    }

    // A teammate's hero swap is offered only when each of us may play the other's hero (the swap itself by its
    // clicks: JobsMatchTeamSwapTests).
    [Fact]
    public void HeroSwap_NeedsEachToOwnTheOthersHero()
    {
        Dispatch(BanSelHeroSystem.MSG_BANPICK_INFO, "{\"myTeam\":1,\"players\":[" +
            "{\"charID\":1,\"name\":\"A\",\"seat\":0,\"team\":1,\"heroID\":10},{\"charID\":2,\"name\":\"B\",\"seat\":1,\"team\":1,\"heroID\":20,\"ownHeroes\":[10,20]}," +
            "{\"charID\":4,\"name\":\"D\",\"seat\":2,\"team\":1,\"heroID\":30,\"ownHeroes\":[30]}]}");
        CharHeroData own = new CharHeroData();
        own.hero_id = 20;
        TSingleton<UserData>.GetInstance().CanUseHeroList.Add(own);
        BanSelHeroModel.SelectInfo info = TSingleton<BanSelHeroModel>.GetInstance().GetSelectInfo();

        Assert.True(info.HaveSameHero(2, 10, 20));
        Assert.False(info.HaveSameHero(4, 10, 30));
        Assert.False(info.HaveSameHero(9, 10, 20));
    }
}
