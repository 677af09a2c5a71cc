// A mode chosen on the mode page (ModePanel1) raises REQUEST_PVP_MODE; RemoteDataMgr sends the match request
// with the modes CombatDataRemoteManager holds to the game server and the client waits in the match-wait state.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using LitJson;
using cybeZo;
using selneRo.GameLogic.Others;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.RemoteScript;
using selneRo.Project.UIScript;
using UnityEngine;
using Xunit;

public class MatchReqTests : IDisposable
{
    public MatchReqTests()
    {
        Engine.Reset();
        // From no state, as the program starts (a state another test left, the hall, sends its own request on leaving).
        TSingleton<GameStateManager>.Destory();
        TestScene.Hall();
    }

    public void Dispose()
    {
        TSingleton<RemoteManager>.GetInstance().DisposeCombatServer();
        TSingleton<GameStateManager>.Destory();
        TSingleton<CombatDataRemoteManager>.Destory();
        HallRequest.Sender = null;
        TSingleton<UserData>.Destory();
        TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.Destory();
        TSingleton<selneRo.RemoteScript.DataMgr.RemoteDataMgr>.Destory();
        Engine.Reset();
    }

    static void RemoteAnswer(RemoteManager.MessageId id, string json)
    {
        var handlers = (Dictionary<int, Action<JsonData>>)typeof(RemoteManager).GetField("m_handlers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(TSingleton<RemoteManager>.GetInstance());
        handlers[(int)id](JsonMapper.ToObject(json));
    }


    [Fact]
    public void OneVsOneClickSendsMatchRequestWithChosenModes()
    {
        List<string> sent = new List<string>();
        HallRequest.Sender = (id, body) => sent.Add(id + ":" + body.ToJson());
        // Made anew, it listens on the event hub of now.
        TSingleton<selneRo.RemoteScript.DataMgr.RemoteDataMgr>.Destory();
        TSingleton<selneRo.RemoteScript.DataMgr.RemoteDataMgr>.GetInstance();
        // The mode page as the scene holds it.
        GameObject page = TestScene.View("UIPrefab/ModePanel1");

        page.GetComponent<ModePanel1>().Show();
        Engine.Run(12);
        page.transform.Find("Center/Button_1v1").gameObject.SendMessage("OnClick");

        CombatDataRemoteManager combat = TSingleton<CombatDataRemoteManager>.GetInstance();
        Assert.Equal(CombatMapMode.MAP_MODE_1V1, combat.MapMode);
        Assert.Equal((int)RemoteManager.MessageId.REQ_COMBAT_MATCH + ":{\"mapMode\":" + (int)combat.MapMode + ",\"teamMode\":" + (int)combat.TeamMode
            + ",\"playerMode\":" + (int)combat.PlayerNumberMode + "}", sent[sent.Count - 1]);
        Assert.Equal(GameState.matchWait, TSingleton<GameStateManager>.GetInstance().CurrentState);
    }

    // The game server's match-found answer names the combat server; the client connects
    // to it (ConnectCombatServer raised) and keeps the sign for the combat login.
    [Fact]
    public void MatchFoundAnswerConnectsToTheNamedCombatServer()
    {
        HallRequest.Sender = (id, body) => { };
        // Online (an offline test before may have left it off).
        TSingleton<RemoteManager>.GetInstance().OffLine = false;
        TSingleton<selneRo.RemoteScript.DataMgr.RemoteDataMgr>.Destory();
        var data = TSingleton<selneRo.RemoteScript.DataMgr.RemoteDataMgr>.GetInstance();
        var logic = TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance();
        bool connecting = false;
        logic.AddEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.ConnectCombatServer, p => connecting = true);
        logic.RaiseUIEvent(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.REQUEST_PVP_MODE, null);
        TcpListener combat = new TcpListener(IPAddress.Loopback, 0);
        combat.Start();
        try
        {
            int port = ((IPEndPoint)combat.LocalEndpoint).Port;
            RemoteAnswer(RemoteManager.MessageId.RSP_COMBAT_MATCH, "{\"ip\":\"127.0.0.1\",\"port\":" + port + ",\"sign\":77}");

            Assert.True(combat.Server.Poll(5000000, SelectMode.SelectRead));
            Assert.True(connecting);
            Assert.Equal(77, data.CombatLoginSign);
        }
        finally
        {
            combat.Stop();
        }
    }

    // The game server's answer to the match request shows the hall's match-wait button with
    // the wait it estimates.
    [Fact]
    public void QueueAnswerShowsTheMatchWaitButtonWithTheEstimate()
    {
        TSingleton<selneRo.RemoteScript.DataMgr.RemoteDataMgr>.Destory();
        TSingleton<selneRo.RemoteScript.DataMgr.RemoteDataMgr>.GetInstance();
        // The hall menu holds the button.
        GameObject button = TestScene.View(UIPrefabManager.UIDefine["MenuPrefab"]).transform.Find("Panel/Left/Button_Wait").gameObject;
        UILabel estimate = button.transform.Find("Bg/Label2").GetComponent<UILabel>();
        Assert.False(button.activeSelf);

        RemoteAnswer(RemoteManager.MessageId.RSP_MATCH_WAIT, "{\"result\":0,\"waitTime\":30}");
        Assert.True(button.activeSelf);
        Assert.Contains("30", estimate.text);
    }

    // The match-wait cancel goes to the game server; its answer ends the wait on both match panels.
    [Fact]
    public void CancelAnswerEndsTheWaitOnTheMatchPanels()
    {
        List<int> sent = new List<int>();
        HallRequest.Sender = (id, body) => sent.Add(id);
        TSingleton<selneRo.RemoteScript.DataMgr.RemoteDataMgr>.Destory();
        TSingleton<selneRo.RemoteScript.DataMgr.RemoteDataMgr>.GetInstance();
        var logic = TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance();
        List<string> raised = new List<string>();
        logic.AddEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.EUI_ExitCombatMatch, p => raised.Add("panel"));
        logic.AddEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.eNotifyCancelMatch, p => raised.Add("button"));

        logic.RaiseUIEvent(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.EUI_CancelCombatMatch, null);
        Assert.Equal(new[] { (int)RemoteManager.MessageId.REQ_CANCEL_MATCH }, sent);
        RemoteAnswer(RemoteManager.MessageId.RSP_CANCEL_MATCH, "{\"result\":0}");
        Assert.Equal(new[] { "panel", "button" }, raised);
    }
}
