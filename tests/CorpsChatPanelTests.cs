// Tests of the hall's panels: the corps chat panel sends what is typed through ChatSystem.
using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using selneRo.GameLogic.GameHallLogic.Chat;
using selneRo.GameLogic.GameHallLogic.ChatSystem;
using selneRo.GameLogic.Others;
using selneRo.Project.UIScript;
using UnityEngine;
using Xunit;

public class CorpsChatPanelTests : IDisposable
{
    readonly List<KeyValuePair<int, JsonData>> sent = new List<KeyValuePair<int, JsonData>>();

    public CorpsChatPanelTests()
    {
        Engine.Reset();
        HallRequest.Sender = (id, body) => sent.Add(new KeyValuePair<int, JsonData>(id, body));
    }

    public void Dispose()
    {
        TSingleton<ChatSystem>.Destory();
        HallRequest.Sender = null;
    }

    // The send button sends the typed line to the corps channel and clears the input; an
    // empty input sends nothing.
    [Fact]
    public void CorpsChat_SendsTheTypedLineToTheCorps()
    {
        TestScene.CodeUpdateManager();
        XDataCorpsChatPanel data = TestScene.View("UIPrefab/CorpsChatPanel").GetComponent<XDataCorpsChatPanel>();

        UIEventListener.Get(data.objSendBtn).onClick(data.objSendBtn);
        Assert.Empty(sent);

        data.msgInput.value = "gather at mid";
        UIEventListener.Get(data.objSendBtn).onClick(data.objSendBtn);
        Assert.Single(sent);
        Assert.Equal(ChatSystem.MSG_CHAT, sent[0].Key);
        Assert.Equal((int)ChatChannel.CorpsChar, (int)sent[0].Value["channel"]);
        Assert.Equal("gather at mid", (string)sent[0].Value["content"]);
        Assert.Equal(string.Empty, data.msgInput.value);
    }
}
