// Job B1 from the program's start: GameHallScene runs LoginProcessController against the servers' stand-in
// (stubs/GameServer) as the start starts it: the account logs in at its publish server, the server list opens
// SelectServerPanel, and a click on it picks the server, logs in at the game server and goes through the login steps
// to the hall with the player's data. Job B2: GameUpdateSystem fetches the update lists from the
// settings' "Update" address (a local HttpListener here), downloads a zipped config, unzips it and checks its CRC.
using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using cybeZo;
using LitJson;
using Assets.GameScripts.Others;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.RemoteScript.DataMgr;
using selneRo.Project.Assets.Scripts.RemoteScript;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.GameStates;
using UnityEngine;
using Xunit;

public class JobsLoginTests
{
    /// <summary>Points the settings entry at a free port of this machine (the shipped port may be taken) and gives
    /// the listener prefix for it.</summary>
    static string ServeEntry(string entry)
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        ServerInfo info;
        Assert.True(TSingleton<ServerInfoManager>.GetInstance().GetServerInfo(entry, out info));
        info.Ip = new UriBuilder(info.Ip) { Port = port }.Uri.ToString().TrimEnd('/');
        info.Port = port;
        return info.Ip + "/";
    }

    static bool RunUntil(Func<bool> done)
    {
        for (int i = 0; i < 600 && !done(); ++i)
        {
            Engine.Run(1);
            Thread.Sleep(5);
        }
        return done();
    }

    [Fact]
    public void StartLogsInShowsTheServerListAndPicksAServer()
    {
        Engine.Reset();
        typeof(SingletonMonoBehavior<CodeUpdateManager>).GetProperty("Instance").SetValue(null, null);
        TSingleton<RemoteManager>.GetInstance().Dispose();
        TSingleton<UserData>.Destory();
        TSingleton<ServerInfoManager>.Destory();
        // From no state (the hall state another test left would pass the wait for the hall at once).
        TSingleton<GameStateManager>.Destory();
        // No state asked of the hall's scene (a back button another test pressed leaves the hall in to_view).
        LoadingLevelConfig.to_view = GameState.invalid;
        // A fresh event hub with the listeners the program's managers put on it.
        Assert.NotNull(PlayerUIManager.UIManager.Instance);
        TSingleton<UILogicManager>.Destory();
        TSingleton<RemoteDataMgr>.Destory();
        typeof(PlayerUIManager.UIManager).GetField("_instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)
            .SetValue(null, new PlayerUIManager.UIManager());
        TSingleton<GameManager>.GetInstance().InitGame();
        GameObject code = new GameObject("CodeUpdateManager");
        code.SetActive(false);
        code.AddComponent<CodeUpdateManager>().LocalCodeForDebug = true;
        code.SetActive(true);
        UnityEngine.Object.DontDestroyOnLoad(Program.UiRoot());
        var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
        Assert.True(Engine.RunUntil(() => (bool)typeof(CodeUpdateManager).GetField("completed", flags).GetValue(code.GetComponent<CodeUpdateManager>()), 120));
        // Twins of the logic assembly this test sees (another test may have loaded a copy from bytes).
        var types = (System.Collections.Generic.Dictionary<string, Type>)typeof(CodeUpdateManager).GetField("typeList", flags).GetValue(code.GetComponent<CodeUpdateManager>());
        foreach (Type t in typeof(GameHallScene).Assembly.GetExportedTypes())
        {
            types[t.Name] = t;
        }
        new GameObject("ThirdPtfMgr").AddComponent<XDataThirdPtfMgr>();
        Engine.Run(2);

        GameServer.Server stand = GameServer.Server.Start();
        try
        {
            // Scene 0's object that the channel SDK answers (the stand-in's ChannelSdk answers its init).
            UnityEngine.Object.DontDestroyOnLoad(new GameObject(GameServer.ChannelSdk.CallbackObject).AddComponent<ThirdPtfCallBack_Android>().gameObject);
            Application.LoadLevel("GameHallScene");
            Assert.True(RunUntil(() => AndroidJavaObject.Calls.Contains("com.channel.sdk.ThirdPtf.SDKInit")));
            // The stand-in's gate names its publish server, where the account logs in and gets the server list.
            Assert.True(RunUntil(() => PlayerUIManager.UIManager.Instance.GetPanelWithType<SelectServerPanel>() != null));
            Assert.Equal(LoginProcessResult.LPR_INPROCESS, TSingleton<UserData>.GetInstance().LoginData.SelectServerRet);
            RemoteDataMgr.ServerListInfo listed = TSingleton<RemoteDataMgr>.GetInstance().GetServerInfoByID(1);
            Assert.Equal(stand.GamePort, listed.port);
            Assert.Equal(stand.World.Accounts[0].Id, TSingleton<UserData>.GetInstance().accountId);

            // The pick logs in at the game server with the publish login's sign; the login steps then go on to the
            // hall with the player's data from the stand-in.
            PlayerUIManager.UIManager.Instance.GetPanelWithType<SelectServerPanel>().SendMessage("OnClickSrv", (GameObject)null);
            Assert.True(RunUntil(() => TSingleton<GameStateManager>.GetInstance().CurrentState == GameState.hall));
            Assert.NotNull(PlayerUIManager.UIManager.Instance.GetPanelWithType<MenuPanel>());
            Assert.Equal(1, TSingleton<UserData>.GetInstance().serverId);
            GameServer.Session game = stand.Sessions(GameServer.ServerKind.Game)[0];
            Assert.Same(stand.World.Accounts[0], game.Account);
            Assert.Equal(game.Values["combatLoginSign"], TSingleton<RemoteDataMgr>.GetInstance().CombatLoginSign);
            JsonData player = stand.World.Accounts[0].Player;
            Assert.Equal((string)player["charName"], TSingleton<UserData>.GetInstance().charName);
            Assert.Equal((int)player["charGold"], TSingleton<UserData>.GetInstance().charGold);
            Assert.Equal((int)player["charCredit"], TSingleton<UserData>.GetInstance().charCredit);
        }
        finally
        {
            stand.Stop();
            TSingleton<RemoteManager>.GetInstance().Dispose();
            Engine.Reset();
            TSingleton<selneRo.GameLogic.GameHallLogic.PreBattle.PreBattlePrepareSystem>.Destory();
            // The hall's panels (the menu…) go with the panel cache; its listeners with the hub.
            typeof(PlayerUIManager.UIManager).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, new PlayerUIManager.UIManager());
            TSingleton<UILogicManager>.Destory();
            TSingleton<RemoteDataMgr>.Destory();
            // The hall scene's listeners on the UI event hub (made once, static) go with it.
            typeof(UIEventManager).GetField("m_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new UIEventManager());
            TSingleton<selneRo.GameLogic.Others.BroadcastSystem>.Destory();
            TSingleton<GameStateManager>.Destory();
            TSingleton<UserData>.Destory();
            ThirdPtfMgr.Instance = null;
        }
    }

    [Fact]
    public void APlayerWithNoCharacterYetGoesThroughCreateMasterAndTheCourse()
    {
        TSingleton<UserData>.Destory();
        try
        {
            typeof(GameManager).GetMethod("_OnUserData", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(TSingleton<GameManager>.GetInstance(),
                new object[] { JsonMapper.ToObject("{\"charId\":0,\"charName\":\"\",\"charHead\":0,\"charCountry\":0,\"charHonorValue\":0,\"charCredit\":0,\"charGold\":0,\"charTaskScore\":0,\"charBattleTimes\":0,\"charWinDoubleCardCount\":0}") });
            UserData.LoginStepData steps = TSingleton<UserData>.GetInstance().LoginData;
            Assert.Equal(LoginProcessResult.LPR_SUCCESS, steps.CreateMasterRet);
            Assert.Equal(LoginProcessResult.LPR_SUCCESS, steps.NewPlayerCourseRet);
            Assert.Equal(LoginProcessResult.LPR_FAILED, steps.LoginNoticeRet);
        }
        finally
        {
            TSingleton<UserData>.Destory();
        }
    }

    public class Host : MonoBehaviour
    {
    }

    [Fact]
    public void HotUpdateFetchesTheListsDownloadsUnzipsAndChecksTheCrc()
    {
        string persistent = Path.Combine(Path.GetTempPath(), "update-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_PATH", persistent);
        Engine.Reset();
        byte[] config = Encoding.UTF8.GetBytes("<RECORDS><RECORD Id=\"1\"/></RECORDS>");
        MemoryStream zip = new MemoryStream();
        using (ZipArchive archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
        using (Stream entry = archive.CreateEntry("Extra.xml").Open())
        {
            entry.Write(config, 0, config.Length);
        }
        string crc = SevenZip.CRC.CalculateDigest(config, 0, (uint)config.Length).ToString("X");
        var files = new System.Collections.Generic.Dictionary<string, byte[]>
        {
            { "/update/updatefest.txt", Encoding.UTF8.GetBytes("Update_9.9.9.9\n") },
            { "/update/Update_9.9.9.9", Encoding.UTF8.GetBytes("configs/Extra.xml.zip," + crc + ",0," + zip.Length + "\n") },
            { "/update/configs/Extra.xml.zip", zip.ToArray() },
        };
        HttpListener http = new HttpListener();
        http.Prefixes.Add(ServeEntry("Update"));
        http.Start();
        Thread server = new Thread(() =>
        {
            try
            {
                while (true)
                {
                    HttpListenerContext ctx = http.GetContext();
                    byte[] body;
                    ctx.Response.StatusCode = files.TryGetValue(ctx.Request.Url.AbsolutePath, out body) ? 200 : 404;
                    if (body != null) ctx.Response.OutputStream.Write(body, 0, body.Length);
                    ctx.Response.Close();
                }
            }
            catch (Exception)
            {
                // Closed at the test's end.
            }
        });
        server.IsBackground = true;
        server.Start();
        try
        {
            PlayerPrefs.SetInt(GlobalDefine.GAME_UPDATELIST_VER, 3);
            GameUpdateSystem update = Singleton<GameUpdateSystem>.GetInstance();
            update.m_state = 0;
            new GameObject("Update").AddComponent<Host>().StartCoroutine(update.doUpdate(null));
            Assert.True(RunUntil(() => update.m_state == 1));

            Assert.Equal(config, File.ReadAllBytes(Path.Combine(persistent, "Res/configs/Extra.xml")));
            Assert.False(File.Exists(Path.Combine(persistent, "Res/configs/Extra.xml.zip")));
            Assert.True(update.isConfigUpdated());
            Assert.Equal(3, PlayerPrefs.GetInt(GameUpdateSystem.GAME_UPDATELIST_VER_OLD));
        }
        finally
        {
            http.Close();
            // The update system is static: a later login's update would find the configs updated and reload the tables.
            typeof(GameUpdateSystem).GetField("m_isConfigUpdated", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Singleton<GameUpdateSystem>.GetInstance(), false);
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_PATH", null);
            Engine.Reset();
        }
    }
}
