// Tests of the rule the store's ownership marks rest on (time-limited items).
using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using selneRo.GameLogic.GameStrategy;
using selneRo.GameLogic.Store;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.RemoteScript;
using UnityEngine;
using Xunit;

public class TimeLimitedItemTests : IDisposable
{
    public TimeLimitedItemTests()
    {
        Engine.Reset();
        Dispose(); // a panel opened by an earlier test may have made these
    }

    public void Dispose()
    {
        TSingleton<TimeLimitItemMgr>.Destory();
        TSingleton<UserItemOwnStateMgr>.Destory();
        TSingleton<RemoteManager>.Destory();
    }

    static void RemoteAnswer(RemoteManager.MessageId id, string json)
    {
        var field = typeof(RemoteManager).GetField("m_handlers", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        var handlers = (Dictionary<int, Action<JsonData>>)field.GetValue(TSingleton<RemoteManager>.GetInstance());
        handlers[(int)id](JsonMapper.ToObject(json));
    }

    // A hero on trial (with an expire time) shows its countdown and is not owned for good; a
    // bought hero is permanent; each gained item is told to onAcquired.
    [Fact]
    public void TrialItemIsTimeLimitedAndNotPermanentWhileBoughtItemIsPermanent()
    {
        TSingleton<UserItemOwnStateMgr>.GetInstance();
        TimeLimitItemMgr mgr = TSingleton<TimeLimitItemMgr>.GetInstance();
        var acquired = new List<int>();
        mgr.onAcquired += acquired.Add;
        long expire = (long)(ServerTime.CurServerTime.AddHours(2) - ServerTime.GetServerTimeFromSeconds(0)).TotalSeconds;

        RemoteAnswer(RemoteManager.MessageId.RSP_ADD_ITEM, "{\"type\":1,\"id\":101,\"expire\":" + expire + "}");
        RemoteAnswer(RemoteManager.MessageId.RSP_ADD_ITEM, "{\"type\":1,\"id\":102}");

        Assert.True(mgr.IsItemTimeLimit(StoreItem.BelongingType.Hero, 101));
        Assert.False(mgr.IsPermanentItem(StoreItem.BelongingType.Hero, 101));
        Assert.NotEqual(string.Empty, mgr.GetRemainTimeString(StoreItem.BelongingType.Hero, 101));
        Assert.True(mgr.IsPermanentItem(StoreItem.BelongingType.Hero, 102));
        Assert.False(mgr.IsItemTimeLimit(StoreItem.BelongingType.Hero, 102));
        Assert.False(mgr.IsPermanentItem(StoreItem.BelongingType.Hero, 103));
        Assert.Equal(new[] { 101, 102 }, acquired);
    }
}
