// Tests of the xgame-core-data classes the third data helper wrote (issue 7), through the code
// that uses them: the battle HUD's blood bar, the hall's daily refresh, the new player's country,
// offline battle results, auto-placed wards and the attribute names of the store screens.
using System;
using System.Collections.Generic;
using System.IO;
using cybeZo;
using cybeZo.Generic.DataComponet;
using evvaRa.Charactor;
using LitJson;
using selneRo.DataManager.Nationality;
using selneRo.GameLogic.GameStrategy;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp.AttributeShow;
using selneRo.Project.Assets.Scripts.RemoteScript;
using selneRo.RemoteScript;
using UnityEngine;
using Xunit;
using MODIFY = galvaTra.DataComponet.AttributeModifierData.MODIFIER_MODIFY_TYPE;

public class Data3Tests : IDisposable
{
    public Data3Tests()
    {
        Engine.Reset();
    }

    public void Dispose()
    {
        DynamicCharactorMgr.GetInstance().Dispose();
        TSingleton<HallClockSystem>.Destory();
        TSingleton<UILogicManager>.Destory();
        TSingleton<CountryKeyMananger>.Destory();
        TSingleton<OfflineBattleResultMgr>.Destory();
        TSingleton<EyeAiInfoManager>.Destory();
        TSingleton<AttributeShowManager>.Destory();
        TSingleton<AttributeModifierDataMgr>.Destory();
        RemoteManager.GetInstance().OffLine = false;
        HallRequest.Sender = null;
        ServerTime.SetServerTime((long)(DateTime.UtcNow - ServerTime.minTime).TotalSeconds, 0);
    }

    // Battle HUD: the blood bar of HeroData shows the hero's current HP over its limit, and follows
    // each change of the hero's HP.
    [Fact]
    public void BloodBarFollowsTheHerosHp()
    {
        DynamicCharactor hero = new DynamicCharactor(new DynamicCharactor.DynamicCharactorData(101), new GameObject("hero"), 5, 1, 5);
        DynamicCharactorMgr.GetInstance().AddCharactor(hero);
        hero.DynamicData.AddData(TableCharactorDynamicDataDefines.STATIC_CHARACTOR_HP_MAX, RangedDecoratedData.AutoCreate(400, 0, int.MaxValue, null));
        hero.DynamicData.AddData(TableCharactorDynamicDataDefines.DYNAMIC_CHARACTOR_HP, RangedDecoratedData.AutoCreate(400, 0, int.MaxValue, null));

        GameObject bar = new GameObject("HeroData");
        XDataHeroData data = bar.AddComponent<XDataHeroData>();
        data.HPSprite = new GameObject("hp").AddComponent<UISprite>();
        HeroData heroData = bar.AddComponent<HeroData>();
        heroData.InitInfo(hero);

        hero.DynamicData.ModifyCurrentValue(TableCharactorDynamicDataDefines.DYNAMIC_CHARACTOR_HP, 100);
        Assert.Equal(0.25f, data.HPSprite.fillAmount, 3);
    }

    // Hall: the daily panels are told once when the server's day turns, not on the first look at
    // the clock nor while the day stays the same.
    [Fact]
    public void ServerDayTurningRefreshesTheHallOnce()
    {
        int told = 0;
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EVENT_HALL_DAYFRESH, p => told++);
        long noon = (long)(new DateTime(2026, 3, 1, 12, 0, 0) - ServerTime.minTime).TotalSeconds;

        ServerTime.SetServerTime(noon, 0);
        HallClockSystem.GetInstance().FixUpdate();
        ServerTime.SetServerTime(noon + 3600, 0);
        HallClockSystem.GetInstance().FixUpdate();
        Assert.Equal(0, told);

        ServerTime.SetServerTime(noon + 86400, 0);
        HallClockSystem.GetInstance().FixUpdate();
        HallClockSystem.GetInstance().FixUpdate();
        Assert.Equal(1, told);
    }

    // Creating a player: the device's country key picks the country of configs/CountryKeyData
    // (any case); a key the table lacks gets country 1, as a device without a key does.
    [Fact]
    public void DeviceCountryKeyPicksTheCountry()
    {
        CountryKeyMananger keys = TSingleton<CountryKeyMananger>.GetInstance();
        Assert.Equal(2, keys.GetDataByCountryKey("fr"));
        Assert.Equal(3, keys.GetDataByCountryKey("KR"));
        Assert.Equal(1, keys.GetDataByCountryKey("ZZ"));
    }

    // Offline play: a battle ended offline is kept on the device, nothing goes out while offline,
    // and back online the kept results are sent once, in one message.
    [Fact]
    public void OfflineBattleResultsAreSentOnceBackOnline()
    {
        File.Delete(Application.persistentDataPath + "/OfflineBattleResult.txt");
        List<JsonData> sent = new List<JsonData>();
        HallRequest.Sender = (id, body) => { if (id == OfflineBattleResultMgr.MSG_OFFLINE_BATTLE_RESULT) sent.Add(body); };
        OfflineBattleResultMgr results = TSingleton<OfflineBattleResultMgr>.GetInstance();

        RemoteManager.GetInstance().OffLine = false;
        results.SaveRecordToFile();
        RemoteManager.GetInstance().OffLine = true;
        results.SaveRecordToFile();
        results.SaveRecordToFile();
        results.SendRecordToServer();
        Assert.Empty(sent);

        RemoteManager.GetInstance().OffLine = false;
        results.SendRecordToServer();
        results.SendRecordToServer();
        Assert.Single(sent);
        Assert.Equal(2, sent[0]["records"].Count);
    }

    // Ward placement: an aim inside an auto-ward area snaps to the area's nearest spot within
    // reach; out of reach or outside every area the aim point itself is used.
    [Fact]
    public void WardSnapsToTheNearestSpotInReach()
    {
        EyeAIArea area = new EyeAIArea();
        area.min = new Vector2(0, 0);
        area.max = new Vector2(20, 20);
        area.posList.Add(new Vector2(5, 5));
        area.posList.Add(new Vector2(9, 9));
        EyeAiInfoManager eyes = TSingleton<EyeAiInfoManager>.GetInstance();
        eyes.AddEyeAIArea(area);

        Assert.Equal(new Vector2(9, 9), eyes.GetAutoEyePos(new Vector2(10, 10), 8));
        Assert.Equal(new Vector2(18, 18), eyes.GetAutoEyePos(new Vector2(18, 18), 8));
        Assert.Equal(new Vector2(30, 30), eyes.GetAutoEyePos(new Vector2(30, 30), 8));
    }

    // Store screens: an item's modifier (configs/AttributeModifierData) names its attribute, and
    // the attribute's name and icon are found under every spelling the screens use for "added
    // value"; a percent-of-base row is a row of its own.
    [Fact]
    public void ItemModifierAttributeIsNamedUnderEverySpelling()
    {
        galvaTra.DataComponet.AttributeModifierData modifier = TSingleton<AttributeModifierDataMgr>.GetInstance().GetData(10001);
        Assert.Equal(2401, modifier.ModifyTypeValue);

        AttributeShowManager show = TSingleton<AttributeShowManager>.GetInstance();
        AttributeShowData added = show.GetData(modifier.ModifyTypeValue, modifier.ModifyType);
        Assert.Equal("Physical attack", added.ChineseName);
        Assert.Same(added, show.GetData(2401, MODIFY.ADDITIONAL));
        Assert.Same(added, show.GetData(2401, MODIFY.BASEVALUE));
        Assert.True(show.GetData(2401, MODIFY.MMT_PRECENT_BASE).IsPrecent);
        Assert.Null(show.GetData(2401, MODIFY.CUR_VALUE_RAT));
        Assert.Null(TSingleton<AttributeModifierDataMgr>.GetInstance().GetData(99));
    }
}
