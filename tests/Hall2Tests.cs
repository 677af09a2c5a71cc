// Tests of the hall classes written bottom-up for group xgame-hall: the rules the jobs rest on,
// through the tables that ship and the managers the program joins them with.
using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using evvaRa.Charactor;
using selneRo.DataManager.Stroe.HeroLevelAttributeData;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.Store.StoreHeroLevelMgr;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag.ConcreateBag;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using UnityEngine;
using Xunit;

public class Hall2Tests : IDisposable
{
    public Hall2Tests()
    {
        Engine.Reset();
    }

    public void Dispose()
    {
        TSingleton<StoreHeroLevelDataManager>.Destory();
        TSingleton<BattlePlayerBagManager>.Destory();
        TSingleton<StoreHeroLevelInfoManager>.Destory();
        HallRequest.Sender = null;
    }

    // B9: the level-up screen shows the next level's values from the shipped hero level table;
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

    // C (battle shop and bag): the server's slot change fills or empties a bag slot; count
    // listeners hear (slot, count, last), slot listeners hear the slot.
    [Fact]
    public void BagSlotChangesReachTheSlotAndItsListeners()
    {
        BattlePlayerBagManager bags = TSingleton<BattlePlayerBagManager>.GetInstance();
        PlayerBag bag = bags.GetPlayerBag(5, BattleBagType.HeroBattleBag);
        Assert.Equal(6, bag.MaxCount);
        Assert.Null(bag.getSlot(6));

        PlayerBagSlot slot = bag.getSlot(2);
        var counts = new List<string>();
        var slots = new List<int>();
        slot.AddItemCountChangeListener((index, cur, last) => counts.Add(index + ":" + cur + "/" + last));
        slot.AddSlotChangeListener(index => slots.Add(index));

        BattleProp prop = new BattleProp();
        slot.SetItem(prop, 3);
        slot.SetItem(prop, 3);
        Assert.Same(prop, slot.PropItem);

        bags.OnBagSlotChanged(5, BattleBagType.HeroBattleBag, 2, 0, 0);
        Assert.Null(slot.PropItem);
        Assert.Equal(0, slot.ItemCount);
        Assert.Equal(new List<string> { "2:3/0", "2:0/3" }, counts);
        Assert.Equal(new List<int> { 2, 2 }, slots);

        Assert.False(bag.FindSlotByFun(s => s.PropItem != null).MoveNext());
    }

    // B5/B9: a hero level-up is only asked for; the level, the shown attributes and the hero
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
