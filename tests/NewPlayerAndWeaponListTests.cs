// Tests of the new player's creation and the player's weapons: requests go
// out through HallRequest, and only the server's answers change what the panels show.
using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using selneRo;
using selneRo.DataManager.WeaponData;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.Store;
using selneRo.GameLogic.UILogic.GameHallLogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.RemoteScript;
using UnityEngine;
using Xunit;

public class NewPlayerAndWeaponListTests : IDisposable
{
    readonly List<KeyValuePair<int, JsonData>> sent = new List<KeyValuePair<int, JsonData>>();

    public NewPlayerAndWeaponListTests()
    {
        Engine.Reset();
        // Fresh systems listening on HallRequest now (another test may have cleared its handler table under them).
        Dispose();
        HallRequest.Sender = (id, body) => sent.Add(new KeyValuePair<int, JsonData>(id, body));
    }

    public void Dispose()
    {
        TSingleton<NewComerSystem>.Destory();
        TSingleton<UserData>.Destory();
        TSingleton<WeaponeDataManager>.Destory();
        TSingleton<UserItemOwnStateMgr>.Destory();
        TSingleton<RemoteManager>.Destory();
        HallRequest.Sender = null;
    }

    // The create request carries the name and country; a refusal gives the name back to the
    // panel and changes nothing; only the server's yes names the player.
    [Fact]
    public void NewPlayerIsNamedOnlyWhenTheServerAccepts()
    {
        NewComerSystem sys = TSingleton<NewComerSystem>.GetInstance();
        var events = new List<KeyValuePair<string, object>>();
        sys.AddEventListener(NewComerSystem.NewComerTeachEventType.eCreateFail, p => events.Add(new KeyValuePair<string, object>("fail", p)));
        sys.AddEventListener(NewComerSystem.NewComerTeachEventType.eCreateSuccess, p => events.Add(new KeyValuePair<string, object>("ok", p)));
        stCreatePlayerParam param = default(stCreatePlayerParam);
        param.name = "Ann";
        param.countryID = 7;

        sys.ReqCreateNewComer(param);
        Assert.Equal(NewComerSystem.MSG_CREATE_NEWCOMER, sent[0].Key);
        Assert.Equal("Ann", (string)sent[0].Value["name"]);
        Assert.Equal(7, (int)sent[0].Value["countryID"]);
        Assert.Empty(events);

        HallRequest.Dispatch(NewComerSystem.MSG_CREATE_NEWCOMER, JsonMapper.ToObject("{\"result\":3}"));
        Assert.Equal(new KeyValuePair<string, object>("fail", "Ann"), events[0]);
        Assert.Equal(string.Empty, TSingleton<UserData>.GetInstance().charName);

        HallRequest.Dispatch(NewComerSystem.MSG_CREATE_NEWCOMER, JsonMapper.ToObject("{\"result\":0,\"name\":\"Ann\"}"));
        Assert.Equal(new KeyValuePair<string, object>("ok", null), events[1]);
        Assert.Equal("Ann", TSingleton<UserData>.GetInstance().charName);
        Assert.Equal(7, TSingleton<UserData>.GetInstance().charCountry);
    }

    // The first list of suggested names is told to the panel (it shows the first name); a
    // refill replaces the list without changing the name shown.
    [Fact]
    public void SuggestedNamesFirstListIsToldRefillsAreNot()
    {
        NewComerSystem sys = TSingleton<NewComerSystem>.GetInstance();
        int told = 0;
        sys.AddEventListener(NewComerSystem.NewComerTeachEventType.eRandomName, p => told++);

        sys.ReqNewComerNameList();
        Assert.Equal(NewComerSystem.MSG_NEWCOMER_NAME_LIST, sent[0].Key);
        Assert.Empty(sys.NameList);

        HallRequest.Dispatch(NewComerSystem.MSG_NEWCOMER_NAME_LIST, JsonMapper.ToObject("{\"names\":[\"A\",\"B\"]}"));
        Assert.Equal(new List<string> { "A", "B" }, sys.NameList);
        Assert.Equal(1, told);

        HallRequest.Dispatch(NewComerSystem.MSG_NEWCOMER_NAME_LIST, JsonMapper.ToObject("{\"names\":[\"C\"]}"));
        Assert.Equal(new List<string> { "C" }, sys.NameList);
        Assert.Equal(1, told);
    }

    // The profile's weapon count lists only the weapons the server says the player owns.
    [Fact]
    public void WeaponListHoldsOnlyOwnedWeapons()
    {
        TSingleton<UserItemOwnStateMgr>.GetInstance();
        var field = typeof(RemoteManager).GetField("m_handlers", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        var handlers = (Dictionary<int, Action<JsonData>>)field.GetValue(TSingleton<RemoteManager>.GetInstance());
        Assert.Empty(TSingleton<UserData>.GetInstance().WeaponData.GetAllWeaponList());

        handlers[(int)RemoteManager.MessageId.RSP_ITEM_OWN_LIST](JsonMapper.ToObject("{\"items\":[{\"type\":2,\"id\":50101},{\"type\":1,\"id\":50200}]}"));
        Assert.Equal(new List<int> { 50101 }, TSingleton<UserData>.GetInstance().WeaponData.GetAllWeaponList());
    }
}
