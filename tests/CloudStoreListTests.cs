// The store's scrolling lists fill their rows from the server's answers. After the game
// start, the cloud store lists the period's items the game server sends, each row showing its shares sold. (The chip
// exchange list: JobsLoginDataTests, from the hall by clicks.)
using System;
using System.Collections.Generic;
using System.Reflection;
using cybeZo;
using LitJson;
using PlayerUIManager;
using selneRo.GameLogic.GameHallLogic;
using selneRo.GameLogic.GameHallLogic.Chip;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.Others.CloudSystem;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.UIScript;
using UnityEngine;
using Xunit;

public class CloudStoreListTests : IDisposable
{
    readonly List<int> sent = new List<int>();

    // The systems the game start and the panels make go with the test.
    readonly HashSet<Type> m_Singletons;

    public CloudStoreListTests()
    {
        // The stores' keepers start afresh, listening for the answers.
        TSingleton<CloudSystem>.Destory();
        TSingleton<ChipSystem>.Destory();
        m_Singletons = TestScene.Singletons();
        Engine.Reset();
        TestScene.Hall();
        HallRequest.Sender = (id, body) => sent.Add(id);
    }

    public void Dispose()
    {
        TSingleton<UserData>.Destory();
        TSingleton<UILogicManager>.Destory();
        TestScene.EndSingletonsSince(m_Singletons);
        HallRequest.Sender = null;
        Engine.Reset();
    }

    /// <summary>The rows a DynamicScrollView made under the list's item root that carry the row script T.</summary>
    static List<T> Rows<T>(Transform list) where T : Component
    {
        return new List<T>(list.GetChild(0).GetComponentsInChildren<T>(true));
    }

    [Fact]
    public void CloudStoreListsTheServersItemsWithTheirSharesSold()
    {
        TSingleton<GameManager>.GetInstance().InitGame();
        StoreCloudPanel cloud = UIManager.Instance.GetPanel<StoreCloudPanel>(UIPrefabManager.UIDefine["StoreCloudPanel"], true);
        cloud.Show();
        Assert.Contains(CloudSystem.MSG_CLOUD_STORE_INFO, sent);

        HallRequest.Dispatch(CloudSystem.MSG_CLOUD_STORE_INFO, JsonMapper.ToObject("{\"beginTime\":0,\"endTime\":86400,\"list\":["
            + "{\"keyId\":1,\"itemId\":60102,\"costType\":1,\"costUnit\":1,\"maxBuyTimes\":20,\"maxTimesPerOne\":10,\"hasBuyTimes\":12,\"winnerId\":0},"
            + "{\"keyId\":2,\"itemId\":60202,\"costType\":2,\"costUnit\":100,\"maxBuyTimes\":50,\"maxTimesPerOne\":20,\"hasBuyTimes\":0,\"winnerId\":0}]}"));
        Engine.Run(5);

        List<StoreCloudItem> rows = Rows<StoreCloudItem>(cloud.transform.Find("Center/CloudItemList"));
        Assert.Equal(2, rows.Count);
        Assert.Equal("12 / 20", rows[0].GetComponent<XDataStoreCloudItem>().ProgressLbl.text);
    }
}
