// Tests of the new player's panel, driven through its own panel the way the login drives it.
using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.UILogic.GameHallLogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.UIScript;
using UnityEngine;
using Xunit;

public class CreateNewComerAndBroadcastPanelTests : IDisposable
{
    readonly List<KeyValuePair<int, JsonData>> sent = new List<KeyValuePair<int, JsonData>>();

    public CreateNewComerAndBroadcastPanelTests()
    {
        Engine.Reset();
        HallRequest.Sender = (id, body) => sent.Add(new KeyValuePair<int, JsonData>(id, body));
    }

    public void Dispose()
    {
        ThirdPtfMgr.Instance = null;
        TSingleton<BroadcastSystem>.Destory();
        TSingleton<selneRo.Project.Assets.Scripts.RemoteScript.RemoteManager>.Destory();
        TSingleton<NewComerSystem>.Destory();
        TSingleton<UserData>.Destory();
        HallRequest.Sender = null;
    }

    // The panel asks for names and shows the first that comes; the create button sends the
    // name typed; a refusal shows the error and puts the name back; the server's yes names the
    // player and closes the panel, which lets the login go on.
    [Fact]
    public void CreateNewComer_SendsTheNameAndClosesOnlyOnTheServersYes()
    {
        new GameObject("ThirdPtfMgr").AddComponent<ThirdPtfMgr>();
        TestScene.CodeUpdateManager();
        TestScene.UiRoot();
        CreateNewComerPanel panel = PlayerUIManager.UIManager.Instance.GetPanel<CreateNewComerPanel>(UIPrefabManager.UIDefine["CreateNewComerPanel"]);
        XDataCreateNewComerPanel data = panel.GetComponent<XDataCreateNewComerPanel>();

        panel.Show();
        Assert.Equal(NewComerSystem.MSG_NEWCOMER_NAME_LIST, sent[0].Key);
        HallRequest.Dispatch(NewComerSystem.MSG_NEWCOMER_NAME_LIST, JsonMapper.ToObject("{\"names\":[\"Ann\",\"Bob\"]}"));
        Assert.Equal("Ann", data.nameInput.value);

        UIEventListener.Get(data.ensureButton).onClick(data.ensureButton);
        Assert.Equal(NewComerSystem.MSG_CREATE_NEWCOMER, sent[sent.Count - 1].Key);
        Assert.Equal("Ann", (string)sent[sent.Count - 1].Value["name"]);

        data.nameInput.value = "changed";
        HallRequest.Dispatch(NewComerSystem.MSG_CREATE_NEWCOMER, JsonMapper.ToObject("{\"result\":2}"));
        Assert.Equal("Ann", data.nameInput.value);
        Assert.NotEqual(string.Empty, data.tip.text);
        Assert.True(panel.IsShow);

        HallRequest.Dispatch(NewComerSystem.MSG_CREATE_NEWCOMER, JsonMapper.ToObject("{\"result\":0}"));
        Assert.False(panel.IsShow);
        Assert.Equal("Ann", TSingleton<UserData>.GetInstance().charName);
    }

    // A hall broadcast of three lines shows each line five seconds, scrolling the label up
    // one line height (over half a second) between them: twice, then it stays.
    [Fact]
    public void Broadcast_ScrollsAThreeLineMessageUpOneLineEveryFiveSeconds()
    {
        TestScene.CodeUpdateManager();
        TestScene.UiRoot();
        BroadcastPanel panel = PlayerUIManager.UIManager.Instance.GetPanel<BroadcastPanel>(UIPrefabManager.UIDefine["BroadcastPrefab"]);
        XDataBroadcastPanel data = panel.GetComponent<XDataBroadcastPanel>();
        data.lbMsg.fontSize = 20;
        panel.Show();

        TSingleton<BroadcastSystem>.Destory();
        TSingleton<BroadcastSystem>.GetInstance();
        var field = typeof(selneRo.Project.Assets.Scripts.RemoteScript.RemoteManager).GetField("m_handlers", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        var handlers = (Dictionary<int, Action<JsonData>>)field.GetValue(TSingleton<selneRo.Project.Assets.Scripts.RemoteScript.RemoteManager>.GetInstance());
        handlers[BroadcastSystem.MSG_BROADCAST_NOTIFY](JsonMapper.ToObject("{\"msg\":\"one\\ntwo\\nthree\"}"));

        Assert.True(Engine.RunUntil(() => data.lbMsg.text == "one\ntwo\nthree", 10));
        Engine.RunUntil(() => Time.time > 4.8f, 1000);
        Assert.Equal(0f, data.lbMsg.transform.localPosition.y, 3);
        Engine.RunUntil(() => Time.time > 6f, 1000);
        Assert.Equal(20f, data.lbMsg.transform.localPosition.y, 3);
        Engine.RunUntil(() => Time.time > 12f, 1000);
        Assert.Equal(40f, data.lbMsg.transform.localPosition.y, 3);
        Engine.RunUntil(() => Time.time > 18f, 1000);
        Assert.Equal(40f, data.lbMsg.transform.localPosition.y, 3);
    }
}
