// Tests of the hall store, gem and mail panels that came into the build with the UIManager
// closure (branch closC): driven through the first commit's panels the way the game drives them.
using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using selneRo.GameLogic.Store;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.RemoteScript;
using UnityEngine;
using Xunit;

public class closCTests : IDisposable
{
    public closCTests()
    {
        Engine.Reset();
    }

    public void Dispose()
    {
        TSingleton<UserItemOwnStateMgr>.Destory();
        TSingleton<TimeLimitItemMgr>.Destory();
        TSingleton<GameStoreDataManager>.Destory();
        TSingleton<RemoteManager>.Destory();
    }

    static void RemoteAnswer(RemoteManager.MessageId id, string json)
    {
        var field = typeof(RemoteManager).GetField("m_handlers", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        var handlers = (Dictionary<int, Action<JsonData>>)field.GetValue(TSingleton<RemoteManager>.GetInstance());
        handlers[(int)id](JsonMapper.ToObject(json));
    }

    // B5: a package's row shows what its item costs in the store times the count; once the item
    // is owned for good, the row shows the refund times the count instead, always in gold.
    [Fact]
    public void PackageRowShowsThePriceTimesCountAndAnOwnedItemsRefundInGold()
    {
        GameObject row = new GameObject("StorePackageMsgItem");
        row.SetActive(false);
        XDataStorePackageMsgItem data = row.AddComponent<XDataStorePackageMsgItem>();
        data.price = new GameObject("Price");
        data.priceNum = new GameObject("Num").AddComponent<UILabel>();
        data.own = new GameObject("Own");
        UILabel refund = new GameObject("Num_2").AddComponent<UILabel>();
        refund.transform.parent = data.own.transform;
        data.moneyIcon = new GameObject("Icon").AddComponent<UISprite>();
        StorePackageMsgItem item = row.AddComponent<StorePackageMsgItem>();
        row.SetActive(true);

        TSingleton<UserItemOwnStateMgr>.GetInstance();
        ItemSuitParam hero = new ItemSuitParam { itemID = 101, itemCount = 3, returnPrice = 40 };
        item.ShowItemInfo(hero);
        Assert.Equal("3000", data.priceNum.text);
        Assert.False(data.own.activeSelf);

        RemoteAnswer(RemoteManager.MessageId.RSP_ADD_ITEM, "{\"type\":1,\"id\":101}");
        item.ShowItemInfo(hero);
        Assert.True(data.own.activeSelf);
        Assert.Equal("120", refund.text);
        Assert.Equal("Icon_coin", data.moneyIcon.spriteName);
    }
}
