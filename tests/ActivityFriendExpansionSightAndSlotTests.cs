// Tests of the data classes, through the code
// that uses them: the hall's activity watch, the friend list's
// expansion rules, the maps' sight rule and the hero-choice slots.
using System;
using System.Collections.Generic;
using cybeZo;
using evvaRa.Charactor;
using LitJson;
using selneRo.GameLogic.GameHallLogic.SelectHero;
using selneRo.GameLogic.GameStrategy;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.Others.PackageSystem;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteController.SightController;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using UnityEngine;
using Xunit;

public class ActivityFriendExpansionSightAndSlotTests : IDisposable
{
    public ActivityFriendExpansionSightAndSlotTests()
    {
        Engine.Reset();
    }

    public void Dispose()
    {
        DynamicCharactorMgr.GetInstance().Dispose();
        TSingleton<LevelInfoManager>.Destory();
        TSingleton<PromoteActivityMgr>.Destory();
        TSingleton<PackageSystem>.Destory();
        TSingleton<CommonLuaManager>.Destory();
        TSingleton<RoleInOneSightMgr>.Destory();
        HallRequest.Sender = null;
        ServerTime.SetServerTime((long)(DateTime.UtcNow - ServerTime.minTime).TotalSeconds, 0);
    }

    // Hall: while the hall runs, an activity page that begins (or ends) by the server clock makes
    // the activity states be asked for again; the list as it first comes and an unchanged clock ask
    // for nothing.
    [Fact]
    public void ActivityPageBeginningAsksForTheStatesAgain()
    {
        int asked = 0;
        HallRequest.Sender = (id, body) => { if (id == PackageSystem.MSG_ACTIVITY_STATE) asked++; };
        DateTime noon = new DateTime(2026, 3, 1, 12, 0, 0);
        OperatorActivityInfo page = new OperatorActivityInfo();
        page.activityPage = 3;
        page.beginTime = noon.AddHours(1);
        TSingleton<PackageSystem>.GetInstance().operatorActivityMgr.activityDic[3] = page;

        ServerTime.SetServerTime((long)(noon - ServerTime.minTime).TotalSeconds, 0);
        PromoteActivityMgr.GetInstance().ScanPromote();
        ServerTime.SetServerTime((long)(noon.AddMinutes(30) - ServerTime.minTime).TotalSeconds, 0);
        PromoteActivityMgr.GetInstance().ScanPromote();
        Assert.Equal(0, asked);

        ServerTime.SetServerTime((long)(noon.AddHours(2) - ServerTime.minTime).TotalSeconds, 0);
        PromoteActivityMgr.GetInstance().ScanPromote();
        Assert.Equal(1, asked);
    }

    // Friend list: each purchased expansion adds places, and the next one costs more in diamonds
    // (cost type 2) than the last, as Common/CommonParam.lua says.
    [Fact]
    public void FriendExpansionRulesComeFromTheCommonScript()
    {
        CommonLuaManager lua = TSingleton<CommonLuaManager>.GetInstance();
        Assert.True(lua.GetMaxFriendNum(1) > lua.GetMaxFriendNum(0));
        Assert.True(lua.GetCostForExpendFriend(1, 2) > lua.GetCostForExpendFriend(0, 2));
        Assert.True(lua.GetCostForExpendFriend(0, 2) > 0);
    }

    // Maps: the player's own units are always in sight; another team's only while nothing hides
    // it; an unknown unit is not.
    [Fact]
    public void OwnUnitsAreAlwaysInSightOthersOnlyWhenNotHidden()
    {
        TSingleton<LevelInfoManager>.GetInstance().PlayerTeamID = 1;
        DynamicCharactor mine = new DynamicCharactor(new DynamicCharactor.DynamicCharactorData(101), new GameObject("mine"), 1, 1, 1);
        DynamicCharactor enemy = new DynamicCharactor(new DynamicCharactor.DynamicCharactorData(102), new GameObject("enemy"), 2, 2, 2);
        DynamicCharactorMgr.GetInstance().AddCharactor(mine);
        DynamicCharactorMgr.GetInstance().AddCharactor(enemy);
        mine.SetActorVisible(4);
        enemy.SetActorVisible(4);

        Assert.True(RoleInOneSightMgr.Instance.IsInSight(1));
        Assert.False(RoleInOneSightMgr.Instance.IsInSight(2));
        enemy.SetActorVisible(0);
        Assert.True(RoleInOneSightMgr.Instance.IsInSight(2));
        Assert.False(RoleInOneSightMgr.Instance.IsInSight(99));
    }

    // Hero choice: a slot's team and seat come from its object's name.
    [Fact]
    public void SlotNameGivesTeamAndSeat()
    {
        Assert.Equal(TeamType.TeamType_Enemiy, SelectHeroHelper.GetUIPlayerItemTeamType("EnemyItem3"));
        Assert.Equal(3, SelectHeroHelper.GetUIPlayerItemPosition("EnemyItem3"));
        Assert.Equal(TeamType.TeamType_Friended, SelectHeroHelper.GetUIPlayerItemTeamType("FriendItem0"));
        Assert.Equal(0, SelectHeroHelper.GetUIPlayerItemPosition("FriendItem"));
    }
}
