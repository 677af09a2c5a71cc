// Tests of the ban-pick prompts (group outRoom): BanTipsDisplay and its states follow the
// server's ban-pick messages as BanSelHeroSystem hands them to BanSelHeroModel.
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

public class OutRoomTests : IDisposable
{
    readonly List<KeyValuePair<int, JsonData>> sent = new List<KeyValuePair<int, JsonData>>();

    public OutRoomTests()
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

    // B22: the ban prompt shows on the banning side only, with the confirm button on my turn; in the
    // pick phase the confirm button shows while I may pick, sends my pick, and goes once it is locked.
    [Fact]
    public void BanTips_FollowTheBanPickPhases()
    {
        Dispatch(BanSelHeroSystem.MSG_BANPICK_INFO, "{\"myTeam\":1,\"players\":[" +
            "{\"charID\":1,\"name\":\"A\",\"seat\":0,\"team\":1,\"ownHeroes\":[10,20]},{\"charID\":2,\"name\":\"B\",\"seat\":1,\"team\":1,\"ownHeroes\":[10,20]}," +
            "{\"charID\":3,\"name\":\"C\",\"seat\":0,\"team\":2}]}");
        TestScene.CodeUpdateManager();
        BanTipsDisplay tips = TestScene.View("UIPrefab/BanTipsDisplay").GetComponent<BanTipsDisplay>();

        Dispatch(BanSelHeroSystem.MSG_BAN_OPERATOR, "{\"charID\":1,\"limit\":15}");
        Assert.True(tips.objTopTime.activeSelf);
        Assert.True(tips.objFriendBanTips.activeSelf);
        Assert.True(tips.objConfirmBtn.activeSelf);
        TSingleton<BanSelHeroSystem>.GetInstance().BanSelection.SelectHero(30);
        UIEventListener.Get(tips.objConfirmBtn).onClick(tips.objConfirmBtn);
        Assert.True((bool)sent[sent.Count - 1].Value["ban"]);
        Assert.Equal(30, (int)sent[sent.Count - 1].Value["heroID"]);

        Dispatch(BanSelHeroSystem.MSG_BAN_OPERATOR, "{\"charID\":3,\"limit\":15}");
        Assert.True(tips.objEnemyBanTips.activeSelf);
        Assert.False(tips.objFriendBanTips.activeSelf);
        Assert.False(tips.objConfirmBtn.activeSelf);

        Dispatch(BanSelHeroSystem.MSG_SEL_OPERATORS, "{\"players\":[1,2],\"limit\":20}");
        Assert.False(tips.objEnemyBanTips.activeSelf);
        Assert.True(tips.objSelectTips.activeSelf);
        Assert.True(tips.objConfirmBtn.activeSelf);
        TSingleton<BanSelHeroSystem>.GetInstance().HeroSelection.SelectHero(10);
        UIEventListener.Get(tips.objConfirmBtn).onClick(tips.objConfirmBtn);
        Assert.Equal(BanSelHeroSystem.MSG_CONFIRM, sent[sent.Count - 1].Key);
        Assert.False((bool)sent[sent.Count - 1].Value["ban"]);
        Assert.Equal(10, (int)sent[sent.Count - 1].Value["heroID"]);

        Dispatch(BanSelHeroSystem.MSG_SEAT_STATE, "{\"charID\":1,\"heroID\":10,\"confirm\":true}");
        Assert.False(tips.objConfirmBtn.activeSelf);

        Dispatch(BanSelHeroSystem.MSG_SEL_OPERATORS, "{\"players\":[]}");
        Assert.True(tips.objSelectTips.activeSelf);
        Assert.True(tips.objTopTime.activeSelf);
    }

    // B22 (G16): a teammate's hero swap is offered only when each of us may play the other's hero (the swap itself by its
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
