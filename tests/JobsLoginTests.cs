// The login job from the program's start: GameHallScene runs LoginProcessController against the servers' stand-in
// (stubs/GameServer) as the start starts it: the account logs in at its publish server, the server list opens
// SelectServerPanel, and a click on it picks the server, logs in at the game server and goes through the login steps
// to the hall with the player's data; the client-update dialog's cancel quits only for a forced update. (The login's hot
// update is JobsDataTests'.)
using System;
using System.Reflection;
using System.Threading;
using cybeZo;
using LitJson;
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

    // The client-update check's dialog, cancelled: an optional update lets the login go on, a forced one quits the game.
    [Fact]
    public void CancellingTheUpdateDialogQuitsOnlyForAForcedUpdate()
    {
        Engine.Reset();
        TestScene.Hall();
        FieldInfo step = typeof(LoginProcessController).GetField("curLoginProcess", BindingFlags.NonPublic | BindingFlags.Static);
        object before = step.GetValue(null);
        try
        {
            foreach (UPDATE_TYPE type in new[] { UPDATE_TYPE.UPDATE_TYPE_HAS, UPDATE_TYPE.UPDATE_TYPE_FORCE })
            {
                // The login resumed after the server's pick, whose answer told an update.
                TSingleton<ServerInfoManager>.GetInstance().UpdateType = type;
                TSingleton<UserData>.GetInstance().UserLoginState = true;
                TSingleton<UserData>.GetInstance().LoginData.GameUpdateRet = LoginProcessResult.LPR_SUCCESS;
                step.SetValue(null, LoginProcess.LP_SERVERSELECT);
                GameObject login = new GameObject("LoginProcessController");
                login.AddComponent<LoginProcessController>();
                MessageCheckPanel dialog = null;
                Assert.True(RunUntil(() => (dialog = PlayerUIManager.UIManager.Instance.GetPanelWithType<MessageCheckPanel>()) != null && dialog.IsActive));

                dialog.GetComponent<XDataMessageCheckPanel>().ButtonCancel.SendMessage("OnClick");
                Assert.Equal(type == UPDATE_TYPE.UPDATE_TYPE_FORCE, Engine.QuitRequested);
                UnityEngine.Object.DestroyImmediate(login);
            }
        }
        finally
        {
            step.SetValue(null, before);
            TSingleton<ServerInfoManager>.Destory();
            TSingleton<UserData>.Destory();
            Engine.Reset();
        }
    }

    [Fact]
    public void APlayerWithNoCharacterYetGoesThroughCreateMasterAndTheCourse()
    {
        TSingleton<UserData>.Destory();
        try
        {
            typeof(GameManager).GetMethod("_OnUserData", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(TSingleton<GameManager>.GetInstance(),
                new object[] { JsonMapper.ToObject("{\"charId\":0,\"charName\":\"\",\"charHead\":0,\"charCountry\":0,\"COUNTRY\":true,\"charHonorValue\":0,\"charCredit\":0,\"charGold\":0,\"charTaskScore\":0,\"charBattleTimes\":0,\"charWinDoubleCardCount\":0}") });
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
}
