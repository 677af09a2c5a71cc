/*
 * Checks the client's login path up to the server list, and then the game-server connection,
 * against loopback TcpListener sockets that answer with hand-built frames. WriteFrame and
 * ReadFrame share one wire layout: an 8-byte header holding the body length and then the message
 * id, followed by a UTF-8 JSON body. ReadAll gathers exact byte counts for ReadFrame. Each test
 * first calls FreshSession so that singletons left by earlier tests are destroyed. It then drives
 * the client with Pump, which runs GameManager.FixedUpdate until a condition holds. The server
 * side runs on its own thread and records what it read into captured locals, which the test
 * asserts only after Join.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using cybeZo;
using LitJson;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.RemoteScript;
using selneRo.RemoteScript.DataMgr;
using Xunit;

/// <summary>
/// The login job up to the server list: the servers here are local sockets on
/// 127.0.0.1 that answer as a server would.
/// </summary>
public class LoginServerListTests
{
    /// <summary>
    /// Header bytes 0–3 hold the body's byte count and bytes 4–7 the message id, each with the most
    /// significant byte first. For example, a 300-byte body gives the length bytes 0, 0, 1, 44. The
    /// length counts UTF-8 bytes rather than characters, so non-ASCII text is still framed right.
    /// </summary>
    static void WriteFrame(NetworkStream s, int msgId, string body)
    {
        byte[] data = Encoding.UTF8.GetBytes(body);
        byte[] head = new byte[8];
        head[0] = (byte)(data.Length >> 24); head[1] = (byte)(data.Length >> 16); head[2] = (byte)(data.Length >> 8); head[3] = (byte)data.Length;
        head[4] = (byte)(msgId >> 24); head[5] = (byte)(msgId >> 16); head[6] = (byte)(msgId >> 8); head[7] = (byte)msgId;
        s.Write(head, 0, 8);
        s.Write(data, 0, data.Length);
    }

    /// <summary>
    /// Reverses WriteFrame's header layout, reads exactly the body length, and parses the body with
    /// LitJson. It returns the id so that callers can loop past frames they don't want.
    /// </summary>
    static int ReadFrame(NetworkStream s, out JsonData body)
    {
        byte[] head = ReadAll(s, 8);
        int length = (head[0] << 24) | (head[1] << 16) | (head[2] << 8) | head[3];
        int msgId = (head[4] << 24) | (head[5] << 16) | (head[6] << 8) | head[7];
        body = JsonMapper.ToObject(Encoding.UTF8.GetString(ReadAll(s, length)));
        return msgId;
    }

    /// <summary>
    /// NetworkStream.Read may return fewer bytes than asked for, so this loops until count bytes
    /// have arrived. A return of 0 means the peer closed, and it becomes an exception instead of an
    /// endless loop.
    /// </summary>
    static byte[] ReadAll(NetworkStream s, int count)
    {
        byte[] buf = new byte[count];
        int read = 0;
        while (read < count)
        {
            int n = s.Read(buf, read, count - read);
            if (n <= 0) throw new InvalidOperationException("closed");
            read += n;
        }
        return buf;
    }

    /// <summary>Runs the per-frame update GameHallScene drives until the condition holds.</summary>
    static bool Pump(Func<bool> done)
    {
        // Runs at most 500 rounds of 10 ms, about five seconds. The final done() call is the
        // result, so a condition met on the last round still counts.
        for (int i = 0; i < 500 && !done(); ++i)
        {
            TSingleton<GameManager>.GetInstance().FixedUpdate();
            Thread.Sleep(10);
        }
        return done();
    }

    static void FreshSession()
    {
        // Dispose drops any sockets from an earlier test. OffLine is cleared so that the connect
        // below really opens a socket.
        TSingleton<RemoteManager>.GetInstance().Dispose();
        TSingleton<RemoteManager>.GetInstance().OffLine = false;
        // UserData and ServerInfoManager are destroyed so that login results and gates added by an
        // earlier test don't carry over.
        TSingleton<UserData>.Destory();
        TSingleton<ServerInfoManager>.Destory();
        // A fresh hub (UIManager, made by another test, would log in on ConnectSuccess itself); RemoteDataMgr, made
        // anew, listens on it.
        TSingleton<UILogicManager>.Destory();
        TSingleton<selneRo.RemoteScript.DataMgr.RemoteDataMgr>.Destory();
        TSingleton<GameManager>.GetInstance().InitGame();
    }

    [Fact]
    public void LoginGetsServerListAndConnectsToChosenServer()
    {
        FreshSession();
        // Port 0 lets the OS pick a free port, which is read back from LocalEndpoint once Start
        // has run.
        TcpListener publish = new TcpListener(IPAddress.Loopback, 0);
        TcpListener game = new TcpListener(IPAddress.Loopback, 0);
        publish.Start();
        game.Start();
        try
        {
            int gamePort = ((IPEndPoint)game.LocalEndpoint).Port;
            // Registers the publish listener's port as the gate that ConnectPublishServer reaches.
            TSingleton<ServerInfoManager>.GetInstance().AddGate("127.0.0.1", ((IPEndPoint)publish.LocalEndpoint).Port);

            // The server thread writes these, and the test reads them only after server.Join,
            // which makes those writes visible to the asserts.
            int loginId = 0, listId = 0;
            string account = null;
            TcpClient publishClient = null;
            Thread server = new Thread(() =>
            {
                try
                {
                    publishClient = publish.AcceptTcpClient();
                    NetworkStream s = publishClient.GetStream();
                    JsonData req;
                    // Other requests (the heartbeat) may come between: the server answers only these two.
                    while ((loginId = ReadFrame(s, out req)) != (int)RemoteManager.MessageId.REQ_LOGIN) { }
                    // Captures the strName that the client sent, so the test can match it against
                    // the "player" given in stLoginParam.
                    account = (string)req["strName"];
                    // Result 0 with accountId 42 is what the later checks on user.accountId and
                    // LPR_SUCCESS expect.
                    WriteFrame(s, (int)RemoteManager.MessageId.RSP_LOGIN, "{\"result\":0,\"accountId\":42,\"sign\":\"abc\"}");
                    while ((listId = ReadFrame(s, out req)) != (int)RemoteManager.MessageId.REQ_SERVER_LIST) { }
                    // Sends two servers on the same game port: id 7 with type 0 and id 9 with type
                    // 1. The asserts expect the type-1 entry under ServerType.New, and the test
                    // later selects id 9.
                    WriteFrame(s, (int)RemoteManager.MessageId.RSP_SERVER_LIST,
                        "{\"servers\":[{\"serverID\":7,\"serverName\":\"S7\",\"state\":2,\"icon\":1,\"type\":0,\"ip\":\"127.0.0.1\",\"port\":" + gamePort + "}," +
                        "{\"serverID\":9,\"serverName\":\"S9\",\"state\":1,\"icon\":1,\"type\":1,\"ip\":\"127.0.0.1\",\"port\":" + gamePort + "}]}");
                }
                catch (Exception)
                {
                    // The asserts below tell what was missed; a server thread's throw must not end the test run.
                }
            });
            server.Start();

            // UIManager logs the account in once the publish server is reached (GameLogin).
            UILogicManager logic = TSingleton<UILogicManager>.GetInstance();
            // FreshSession left no UIManager on the hub, so this listener raises UILogic_Login
            // itself, with the account name the server thread checks.
            Action<object> gameLogin = p =>
            {
                stLoginParam login = new stLoginParam();
                login.strName = "player";
                login.strPsw = "code";
                logic.RaiseUIEvent(UILogicEventDefine.EUILogicEvent.UILogic_Login, login);
            };
            // Subscribed before ConnectPublishServer so that the ConnectSuccess from this connect
            // is not missed.
            logic.AddEventListener(UILogicEventDefine.EUILogicEvent.ConnectSuccess, gameLogin);
            RemoteManager.GetInstance().ConnectPublishServer();
            UserData user = TSingleton<UserData>.GetInstance();
            // ServerListRet leaves LPR_INPROCESS on failure as well as on success, so the wait
            // ends either way and the asserts below tell which.
            Assert.True(Pump(() => user.LoginData.ServerListRet != LoginProcessResult.LPR_INPROCESS));
            logic.RemoveEventListener(UILogicEventDefine.EUILogicEvent.ConnectSuccess, gameLogin);
            server.Join();

            Assert.Equal((int)RemoteManager.MessageId.REQ_LOGIN, loginId);
            Assert.Equal("player", account);
            Assert.Equal((int)RemoteManager.MessageId.REQ_SERVER_LIST, listId);
            Assert.Equal(42, user.accountId);
            Assert.Equal(LoginProcessResult.LPR_SUCCESS, user.LoginData.ServerListRet);
            RemoteDataMgr data = TSingleton<RemoteDataMgr>.GetInstance();
            Assert.Equal(2, data.serverDic.Count);
            Assert.Equal("S9", data.GetServerListByType(RemoteDataMgr.ServerType.New)[0].serverName);
            // An index past the two servers gives -1 rather than throwing.
            Assert.Equal(-1, data.GetServerIDByIndex(5));

            // SelectServerPanel.OnClickSrv: the chosen server ends the select step and is connected.
            bool connected = false;
            Action<object> onConnected = p => connected = true;
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.ConnectGSSuccess, onConnected);
            stSelectServerParam param = new stSelectServerParam();
            param.serverId = 9;
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.Event_InHsu_SelServerOK, param);
            // AcceptTcpClient blocks until the client connects, so it must follow the select
            // event. Pump then runs updates until ConnectGSSuccess arrives.
            TcpClient gameClient = game.AcceptTcpClient();
            Assert.True(Pump(() => connected));
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.ConnectGSSuccess, onConnected);

            Assert.Equal(LoginProcessResult.LPR_SUCCESS, user.LoginData.SelectServerRet);
            Assert.Equal(9, user.serverId);
            Assert.Equal(9, data.GetSelectServerID);
            Assert.True(RemoteManager.GetInstance().gameSocket.Isconnected());

            gameClient.Close();
            publishClient.Close();
        }
        finally
        {
            // Runs even when an assert fails, so the client's sockets close before the listeners
            // stop.
            TSingleton<RemoteManager>.GetInstance().Dispose();
            publish.Stop();
            game.Stop();
        }
    }

    [Fact]
    public void UnreachablePublishGateReportsTimeOutAndFailsServerList()
    {
        FreshSession();
        // Starting and then stopping a listener yields a free port with nothing listening, so the
        // connect gets no answer from a server.
        TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
        closed.Start();
        int port = ((IPEndPoint)closed.LocalEndpoint).Port;
        closed.Stop();
        TSingleton<ServerInfoManager>.GetInstance().AddGate("127.0.0.1", port);

        bool timedOut = false;
        Action<object> onTimeOut = p => timedOut = true;
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EUILogicEvent_LoginServerConnectTimeOut, onTimeOut);
        RemoteManager.GetInstance().ConnectPublishServer();
        // Pump runs updates until the timeout listener fires or five seconds pass.
        Assert.True(Pump(() => timedOut));
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.EUILogicEvent_LoginServerConnectTimeOut, onTimeOut);
        Assert.False(RemoteManager.GetInstance().publishSocket.Isconnected());
        // A failed gate connect also marks the server-list step as failed, not just still in
        // process.
        Assert.Equal(LoginProcessResult.LPR_FAILED, TSingleton<UserData>.GetInstance().LoginData.ServerListRet);
    }

    [Fact]
    public void OffLineSkipsTheServer()
    {
        FreshSession();
        TcpListener publish = new TcpListener(IPAddress.Loopback, 0);
        publish.Start();
        try
        {
            TSingleton<ServerInfoManager>.GetInstance().AddGate("127.0.0.1", ((IPEndPoint)publish.LocalEndpoint).Port);
            // With OffLine set before the connect, no socket is made. The 100 ms sleep gives a
            // connection time to show up in Pending if one were made.
            RemoteManager.GetInstance().OffLine = true;
            RemoteManager.GetInstance().ConnectPublishServer();
            Thread.Sleep(100);
            Assert.False(publish.Pending());
            Assert.Null(RemoteManager.GetInstance().publishSocket);
            // With no publish socket, SendMessage reports false, so the null body is never sent.
            Assert.False(RemoteManager.GetInstance().SendMessage((int)RemoteManager.MessageId.REQ_USER_DATA, null));
        }
        finally
        {
            // Cleared in finally so that later tests connect normally even if an assert here
            // failed.
            RemoteManager.GetInstance().OffLine = false;
            publish.Stop();
        }
    }
}
