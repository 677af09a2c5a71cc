// Part 004: the scene switch the back buttons ask for, made by the
// LevelLoader that LevelLoaderDelegate ticks each frame; the server-list step of the login, where
// the list the publish server gave is laid out by category.
using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using UnityEngine;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.RemoteScript.DataMgr;
using Xunit;

public class BackHallAndServerListTests : IDisposable
{
    public BackHallAndServerListTests()
    {
        Engine.Reset();
        typeof(SingletonMonoBehavior<CodeUpdateManager>).GetProperty("Instance").SetValue(null, null);
    }

    public void Dispose()
    {
        Engine.Reset();
        TSingleton<RemoteDataMgr>.Destory();
        // The hall the back button left as the view to go to (a later battle's map load would switch to it).
        LoadingLevelConfig.to_view = GameState.invalid;
    }

    [Fact]
    public void BackHallLoadsTheHallSceneOnTheLoadersNextTick()
    {
        TestScene.CodeUpdateManager();
        new GameObject("LevelLoader").AddComponent<LevelLoaderDelegate>();
        GameObject back = TestScene.View("UIPrefab/BackHall");
        Engine.Run(1);

        back.SendMessage("OnClick");
        Engine.Run(2);

        Assert.Equal("GameHallScene", Application.loadedLevelName);
        Assert.NotNull(GameObject.Find("GameHallScene"));
        Assert.Equal(GameState.HALL, LoadingLevelConfig.to_view);
        Assert.Equal(string.Empty, LoadingLevelConfig.loadingLevel);
    }

    // The publish server's list with a recommended and a new server: the two-list layout shows the
    // new servers on top and the recommended ones below, whatever order the list came in, a row each.
    [Fact]
    public void TwoServerCategoriesShowNewOnTopAndRecommendBelow()
    {
        TestScene.CodeUpdateManager();

        TSingleton<RemoteDataMgr>.GetInstance().OnServerList(JsonMapper.ToObject(
            "{\"servers\":[{\"serverID\":1,\"serverName\":\"S1\",\"state\":4,\"icon\":0,\"type\":0,\"ip\":\"127.0.0.1\",\"port\":9101}," +
            "{\"serverID\":2,\"serverName\":\"S2\",\"state\":1,\"icon\":0,\"type\":1,\"ip\":\"127.0.0.1\",\"port\":9102}]}"));

        Transform list = TestScene.View("UIPrefab/TwoServerList").transform;
        Engine.Run(2);

        Assert.Equal(RemoteDataMgr.ServerType.New, list.Find("Top").GetComponent<ServerListDisplay>().type);
        Assert.Equal(RemoteDataMgr.ServerType.Recommend, list.Find("Bottom").GetComponent<ServerListDisplay>().type);
        Assert.Equal("S2", list.Find("Top/ScrollView/Grid").GetChild(0).GetComponent<XDataServerItem>().ServerName.text);
        Assert.Equal("S1", list.Find("Bottom/ScrollView/Grid").GetChild(0).GetComponent<XDataServerItem>().ServerName.text);
    }
}
