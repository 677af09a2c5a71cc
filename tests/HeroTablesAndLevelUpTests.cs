// Tests of the hall classes: the rules the jobs rest on,
// through the tables that ship and the managers the program joins them with.
using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using evvaRa.Charactor;
using selneRo.DataManager.Stroe.HeroLevelAttributeData;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.Store.StoreHeroLevelMgr;
using selneRo.Project.Assets.Scripts.DataManager;
using UnityEngine;
using Xunit;

public class HeroTablesAndLevelUpTests : IDisposable
{
    public HeroTablesAndLevelUpTests()
    {
        Engine.Reset();
    }

    public void Dispose()
    {
        TSingleton<StoreHeroLevelInfoManager>.Destory();
        TSingleton<StoreHeroLevelDataManager>.Destory();
        HallRequest.Sender = null;
    }

    // The level-up screen shows the next level's values from the shipped hero level table;
    // a level the table lacks, or an attribute a level does not set, shows nothing.
    [Fact]
    public void HeroLevelTableGivesEachLevelsAttributes()
    {
        StoreHeroLevelDataManager table = TSingleton<StoreHeroLevelDataManager>.GetInstance();
        StoreHeroLevel level2 = table.GetAttributeListByLevel(101, 2);

        Assert.Equal(650, level2.GetAttributeByType(CharactorDataDefine.EACTORDATA.HERO_CURR_HP_LIMIT).AttributeValue);
        Assert.Equal(60, table.GetAttributeListByLevel(101, 1).GetAttributeByType(CharactorDataDefine.EACTORDATA.HERO_CURR_AD).AttributeValue);
        Assert.Null(level2.GetAttributeByType(CharactorDataDefine.EACTORDATA.HERO_CURR_ARMOR));
        Assert.Null(table.GetAttributeListByLevel(101, 9));
    }

    // The hero screen shows each hero's skills in slot order from the shipped table; a slot
    // past the hero's skills, or a hero the table lacks, shows none.
    [Fact]
    public void HeroShowTableGivesSkillsBySlot()
    {
        HeroShowDataManager show = HeroShowDataManager.Instance;

        Assert.Equal(10100, show.GetHeroPassiveSkillID(101));
        Assert.Equal(0, show.GetHeroPassiveSkillID(999));
        bool called = false;
        show.GetHeroSkillIcon(101, 3, tex => called = true);
        Assert.False(called);
        Assert.Null(show.GetHeroSkillInfo(999, 0));
    }

    // A hero level-up is only asked for; the level, the shown attributes and the hero
    // stones change with the server's answer, and a refused answer changes nothing.
    [Fact]
    public void HeroLevelUpChangesOnlyWithTheServersAnswer()
    {
        var sent = new List<int>();
        HallRequest.Sender = (id, body) => sent.Add(id);
        StoreHeroLevelInfoManager mgr = TSingleton<StoreHeroLevelInfoManager>.GetInstance();
        var levels = new List<int>();
        mgr.AddLevelChangeListener((cur, last) => levels.Add(cur));
        mgr.ChangeSelectHeroID(101);

        Assert.Equal(new List<int> { 0, 1 }, levels);
        Assert.Equal(600, mgr.GetDisplayInfo.GetValue(CharactorDataDefine.EACTORDATA.HERO_CURR_HP_LIMIT));
        Assert.Equal(700, mgr.GetDisplayInfo.GetMaxValue(CharactorDataDefine.EACTORDATA.HERO_CURR_HP_LIMIT));
        Assert.Equal(5, mgr.GetCost(StoreMoneyType.STONE));

        mgr.RequestLevelUp(StoreMoneyType.STONE, 101);
        Assert.Equal(new List<int> { StoreHeroLevelInfoManager.MSG_HERO_LEVEL_UP }, sent);
        Assert.Equal(new List<int> { 0, 1 }, levels);

        HallRequest.Dispatch(StoreHeroLevelInfoManager.MSG_HERO_LEVEL_UP, JsonMapper.ToObject("{\"heroID\":101,\"level\":2,\"heroStone\":7,\"errorCode\":9}"));
        Assert.Equal(0, mgr.GetHeroStoneCount());
        HallRequest.Dispatch(StoreHeroLevelInfoManager.MSG_HERO_LEVEL_UP, JsonMapper.ToObject("{\"heroID\":101,\"level\":2,\"heroStone\":7,\"errorCode\":0}"));
        Assert.Equal(new List<int> { 0, 1, 2 }, levels);
        Assert.Equal(7, mgr.GetHeroStoneCount());
        Assert.Equal(650, mgr.GetDisplayInfo.GetValue(CharactorDataDefine.EACTORDATA.HERO_CURR_HP_LIMIT));
        Assert.Equal(10, mgr.GetCost(StoreMoneyType.STONE));

        HallRequest.Dispatch(StoreHeroLevelInfoManager.MSG_HERO_LEVEL_UP, JsonMapper.ToObject("{\"heroID\":101,\"level\":3,\"errorCode\":0}"));
        mgr.RequestLevelUp(StoreMoneyType.STONE, 101);
        Assert.Single(sent);
        Assert.Equal(0, mgr.GetCost(StoreMoneyType.STONE));
    }
}
