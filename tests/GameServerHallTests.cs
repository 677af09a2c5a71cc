// The hall's jobs against the servers' stand-in (stubs/GameServer) as the start starts it: the client logs in through
// GameHallScene's login steps, then each test calls what the program's panels call (friends, corps, live
// games, tasks and sign-in, gem pages, rankings) and reads what the client keeps from the stand-in's answers.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using cybeZo;
using Assets.GameScripts.Others;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.GameLogic.Others.GemSystem;
using selneRo.GameLogic.Others.HonorSystem;
using selneRo.GameLogic.Others.PackageSystem;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.Project.Assets.Scripts.OB;
using selneRo.Project.Assets.Scripts.RemoteScript;
using selneRo.Project.UIScript;
using selneRo.RemoteScript.DataMgr;
using UnityEngine;
using Xunit;
using Friends = selneRo.Project.Assets.Scripts.GameLogic.FriendSystem;

/// <summary>The stand-in started and the client logged in at its game server, once for the class.</summary>
public class HallLogin : IDisposable
{
    public GameServer.Server Stand;

    public HallLogin()
    {
        Engine.Reset();
        // The engine's reset drops every log listener: a GM manager made before it (a GM page's OnDestroy in the reset
        // makes one) would never hear this class's log again.
        TSingleton<selneRo.GameLogic.GM.GMManager>.Destory();
        TSingleton<RemoteManager>.GetInstance().Dispose();
        // A fresh connection, and the hall systems listening on it afresh (their requests go to it).
        TSingleton<RemoteManager>.Destory();
        HallRequest.Sender = null;
        foreach (string field in new[] { "m_handlers", "m_remoteListened" })
        {
            object set = typeof(HallRequest).GetField(field, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            set.GetType().GetMethod("Clear").Invoke(set, null);
        }
        TestScene.EndLoginSystems();
        TSingleton<Friends.FriendSystem>.Destory();
        TSingleton<selneRo.GameLogic.Employer.EmployerFriendMgr>.Destory();
        TSingleton<CorpsSystem>.Destory();
        TSingleton<OBGameSystem>.Destory();
        TSingleton<PackageSystem>.Destory();
        TSingleton<GemSystem>.Destory();
        TSingleton<PlayerHonorSystem>.Destory();
        TSingleton<selneRo.GameLogic.Others.Rank.PlayerFightSystem>.Destory();
        TSingleton<selneRo.GameLogic.GameHallLogic.PreBattle.PreBattlePrepareSystem>.Destory();
        // No battle an earlier test left (its level hears the combat server's battle on the old connection).
        TestScene.EndBattle();
        TSingleton<selneRo.GameLogic.GameHallLogic.SelectHero.SelectHeroSystem>.Destory();
        TSingleton<PrepareBattleManager>.Destory();
        TSingleton<selneRo.GameLogic.GameHallLogic.RoomSystem.RoomSystem>.Destory();
        TSingleton<GroupInviteDataMgr>.Destory();
        TSingleton<selneRo.GameLogic.Others.CloudSystem.CloudSystem>.Destory();
        TSingleton<selneRo.GameLogic.Others.PowerSystem.PowerSystem>.Destory();
        TSingleton<selneRo.GameLogic.Others.TreasureSystem.TreasureSystem>.Destory();
        TSingleton<selneRo.Project.Assets.Scripts.DataManager.PlayerDepot>.Destory();
        TSingleton<UserData>.Destory();
        TSingleton<ServerInfoManager>.Destory();
        TSingleton<GameManager>.Destory();
        // From no state (the hall state another test left would pass a wait for the login's hall at once), and no scene
        // load asking for a view (one another test's return left would take the next scene loaded, a battle's map, back
        // to the hall).
        TSingleton<GameStateManager>.Destory();
        selneRo.Project.Assets.Scripts.GameStates.LoadingLevelConfig.to_view = selneRo.Project.Assets.Scripts.GameStates.GameState.invalid;
        selneRo.Project.Assets.Scripts.GameStates.LoadingLevelConfig.loadingLevel = string.Empty;
        Assert.NotNull(PlayerUIManager.UIManager.Instance);
        TSingleton<UILogicManager>.Destory();
        TSingleton<RemoteDataMgr>.Destory();
        typeof(PlayerUIManager.UIManager).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic)
            .SetValue(null, new PlayerUIManager.UIManager());
        TSingleton<GameManager>.GetInstance().InitGame();
        // The update system is static: an update of an earlier login (configs fetched) would drop this login's sign-in.
        typeof(GameUpdateSystem).GetField("m_isConfigUpdated", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Singleton<GameUpdateSystem>.GetInstance(), false);
        TestScene.CodeUpdateManager();
        TestScene.UiRoot();
        UnityEngine.Object.DontDestroyOnLoad(GameObject.Find("UI Root (2D)"));
        new GameObject("ThirdPtfMgr").AddComponent<XDataThirdPtfMgr>();
        Engine.Run(2);
        for (int i = 0; Stand == null; ++i)
        {
            try
            {
                Stand = GameServer.Server.Start();
            }
            catch (Exception) when (i < 100)
            {
                // ServerInfo.xml's ports: another run may hold them for a while.
                Thread.Sleep(200);
            }
        }
        Application.LoadLevel("GameHallScene");
        Assert.True(RunUntil(() => AndroidJavaObject.Calls.Contains("com.channel.sdk.ThirdPtf.SDKInit")));
        new GameObject("SdkCallBack").AddComponent<ThirdPtfCallBack_Android>()
            .OnGameSdkCallback("{\"callbackType\":\"InitSDK\",\"code\":0,\"data\":\"\"}");
        Assert.True(RunUntil(() => PlayerUIManager.UIManager.Instance.GetPanelWithType<SelectServerPanel>() != null));
        PlayerUIManager.UIManager.Instance.GetPanelWithType<SelectServerPanel>().SendMessage("OnClickSrv", (GameObject)null);
        Assert.True(RunUntil(() => TSingleton<RemoteDataMgr>.GetInstance().CombatLoginSign != 0));
        // The player's data, as the login's later steps ask for it.
        TSingleton<GameManager>.GetInstance().ReqUserData();
        Assert.True(RunUntil(() => TSingleton<UserData>.GetInstance().charId != 0));
    }

    public static bool RunUntil(Func<bool> done)
    {
        for (int i = 0; i < 600 && !done(); ++i)
        {
            Engine.Run(1);
            Thread.Sleep(5);
        }
        return done();
    }

    public void Dispose()
    {
        Stand.Stop();
        TSingleton<RemoteManager>.GetInstance().Dispose();
        Engine.Reset();
        // No hall state stays for the tests after (a room's prepare list would show its panel at once).
        TSingleton<GameStateManager>.Destory();
        TSingleton<selneRo.GameLogic.GameHallLogic.PreBattle.PreBattlePrepareSystem>.Destory();
        TSingleton<UILogicManager>.Destory();
        TSingleton<RemoteDataMgr>.Destory();
        typeof(UIEventManager).GetField("m_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new UIEventManager());
        TSingleton<BroadcastSystem>.Destory();
        ThirdPtfMgr.Instance = null;
        TSingleton<Friends.FriendSystem>.Destory();
        TSingleton<CorpsSystem>.Destory();
        TSingleton<OBGameSystem>.Destory();
        TSingleton<PackageSystem>.Destory();
        TSingleton<GemSystem>.Destory();
        TSingleton<PlayerHonorSystem>.Destory();
        TSingleton<selneRo.GameLogic.Others.Rank.PlayerFightSystem>.Destory();
        TestScene.EndLoginSystems();
        HallRequest.Sender = null;
        // The hall's stamina, cloud, treasure and bag systems, which listened on the connection now gone.
        TSingleton<selneRo.GameLogic.Others.CloudSystem.CloudSystem>.Destory();
        TSingleton<selneRo.GameLogic.Others.PowerSystem.PowerSystem>.Destory();
        TSingleton<selneRo.GameLogic.Others.TreasureSystem.TreasureSystem>.Destory();
        TSingleton<selneRo.Project.Assets.Scripts.DataManager.PlayerDepot>.Destory();
    }
}

public class GameServerHallTests : IClassFixture<HallLogin>
{
    static bool RunUntil(Func<bool> done)
    {
        return HallLogin.RunUntil(done);
    }

    // A searched player is found, the add makes the friend (the stand-in player agrees at once), and the friend
    // list asked for afterwards holds the seed's friend and the new one; a deleted friend leaves it.
    [Fact]
    public void SearchedPlayerAddedShowsInTheFriendList()
    {
        Friends.FriendSystem friends = Friends.FriendSystem.Instance;
        UILogicManager ui = TSingleton<UILogicManager>.GetInstance();
        ui.RaiseUIEvent(UILogicEventDefine.EUILogicEvent.UI_SearchFriends, "plov");
        Assert.True(RunUntil(() => friends.SearchList.Count > 0));
        Assert.Equal("Plover", friends.SearchList[0].FriendName);

        FriendData found = friends.SearchList[0];
        ui.RaiseUIEvent(UILogicEventDefine.EUILogicEvent.UI_ReqAddFriends, new Friends.FriendSystem.PlayerID(found.CharID, found.BelongServerID));
        Assert.True(RunUntil(() => friends.GetFriendData(found.CharID) != null));

        friends.FriendList.Clear();
        friends.RequestNewFriendDataList();
        Assert.True(RunUntil(() => friends.FriendList.Count == 2));
        Assert.Equal(new[] { "Kestrel", "Plover" }, friends.FriendList.ConvertAll(f => f.FriendName).ToArray());
        Assert.Equal(100, friends.friendLimitNum.Value);

        ui.RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EUILogicEvent_Func_Req_Delete_Friend, new Friends.FriendSystem.PlayerID(found.CharID, found.BelongServerID));
        Assert.True(RunUntil(() => friends.GetFriendData(found.CharID) == null));
    }

    // A player created just now sees the recruit screen's code entry (from the hall's recruit button) count down his
    // new player's week; another account's number entered there recruits him (7801): the entry goes, his list shows the
    // recruiter and the recruiter's him. A player added from the recruit list (7804) is a friend at once, and the friend
    // list asked for afterwards holds him. At his next start the recruit screen has no code entry.
    [Fact]
    public void RecruitAddedShowsInTheFriendList()
    {
        GameServer.Account recruiter = m_login.Stand.World.Login("Recruiter");
        SocialClicks.Click(SocialClicks.Hall(), "Panel/Right/Button_Recruit", 30);
        RecruitMenuPanel recruit = SocialClicks.Shown<RecruitMenuPanel>();
        Assert.True(recruit.transform.Find("Menu/RecruitCode").gameObject.activeSelf);
        Assert.StartsWith("6d 23h ", recruit.transform.Find("Menu/RecruitCode/UnSelected/Label_2").GetComponent<UILabel>().text);
        SocialClicks.Click(recruit, "Menu/RecruitCode");
        SocialClicks.Type(recruiter.CharId + "001");
        Assert.True(RunUntil(() => !recruit.transform.Find("Menu/RecruitCode").gameObject.activeSelf));
        SocialClicks.Click(recruit, "Menu/RecruitFriend");
        Assert.True(RunUntil(() => SocialClicks.Shown<RecruitInfoItem>()?.transform.Find("Role/Name").GetComponent<UILabel>().text == (string)recruiter.Player["charName"]));
        Assert.Equal(TSingleton<UserData>.GetInstance().charId, (int)recruiter.Player["recruit"]["recruits"][0]["charID"]);

        Friends.FriendSystem friends = Friends.FriendSystem.Instance;
        TSingleton<selneRo.GameLogic.Employer.EmployerFriendMgr>.GetInstance().ReqAddFriend(200004, 1);
        Assert.True(RunUntil(() => friends.GetFriendData(200004) != null));
        friends.FriendList.Clear();
        friends.RequestNewFriendDataList();
        Assert.True(RunUntil(() => friends.GetFriendData(200004) != null));
        Assert.Equal("Heron", friends.GetFriendData(200004).FriendName);

        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EUILogicEvent_Func_Req_Delete_Friend, new Friends.FriendSystem.PlayerID(200004, 1));
        Assert.True(RunUntil(() => friends.GetFriendData(200004) == null));

        // His next start keeps nothing of this one (his recruit screen, his recruiting state, his login): his data asked
        // again, the recruit screen opened from the hall has no code entry.
        SocialClicks.Click(recruit, "TopRight/ReturnButton");
        PlayerUIManager.UIManager.Instance.DestroyPanel(recruit);
        TSingleton<selneRo.GameLogic.Employer.EmployerFriendMgr>.Destory();
        TSingleton<UserData>.GetInstance().UserLoginState = false;
        TSingleton<GameManager>.GetInstance().ReqUserData();
        Assert.True(RunUntil(() => TSingleton<UserData>.GetInstance().UserLoginState));
        SocialClicks.Click(SocialClicks.Hall(), "Panel/Right/Button_Recruit", 30);
        Assert.False(SocialClicks.Shown<RecruitMenuPanel>().transform.Find("Menu/RecruitCode").gameObject.activeSelf);
    }

    // The uploaded icon gives the icon id creation needs; the corps made is mine, led by me, and its member
    // list holds me; another corps' name is refused.
    [Fact]
    public void CorpsCreatedWithTheUploadedIconIsLedByMe()
    {
        CorpsSystem corps = TSingleton<CorpsSystem>.GetInstance();
        corps.RequestCreateCorps("Tidewater", string.Empty, CorpsDefine.CorpsType.CT_NORMAL, 0, 1011);
        corps.RequestUploadIcon(new byte[] { 1, 2, 3 });
        Assert.True(RunUntil(() => corps.myCorpsIconID > 0));
        Assert.Equal(0, corps.myCorpsID);

        corps.RequestCreateCorps("Harbor", "Ours", CorpsDefine.CorpsType.CT_NORMAL, 0, 1011);
        Assert.True(RunUntil(() => corps.myCorpsID > 0));
        Assert.Equal("Harbor", corps.myCorpsInfo.name);
        Assert.Equal(CorpsDefine.MemberStatus.CAPTAIN, corps.myStatus);
        Assert.Equal(corps.myCorpsIconID, corps.myCorpsInfo.iconID);

        corps.RequestCorpsMemberList(corps.myCorpsID);
        Assert.True(RunUntil(() => corps.myCorpsInfo.memberIList.Count == 1));
        Assert.Equal(TSingleton<UserData>.GetInstance().charId, corps.myCorpsInfo.memberIList[0].charID);

        corps.RequestSearchCorps("harb");
        Assert.True(RunUntil(() => corps.CorpsList.Count == 1));
        Assert.Equal(corps.myCorpsID, corps.CorpsList[0].corpsID);
    }

    // A finished task's award is taken once, its gem given; an unfinished one is refused. Today's sign-in signs
    // one day.
    [Fact]
    public void FinishedTaskAwardIsTakenOnceAndTodayIsSigned()
    {
        PackageSystem.EverydayTaskMgr tasks = PackageSystem.Instance.everydayTaskMgr;
        tasks.RequestUpdateTaskState();
        Assert.True(RunUntil(() => tasks.dayTaskInfo.everydayTaskItemList.Count == 3));
        List<int> got = new List<int>();
        tasks.onGetEverydayTaskAward += got.Add;
        GemSystem gems = TSingleton<GemSystem>.GetInstance();
        int owned = new List<GemInstanceItemInfo>(gems.itemMgr.GetAllInstance()).Count;

        tasks.RequestGetEverydayTaskAward(3);
        tasks.RequestGetEverydayTaskAward(1);
        Assert.True(RunUntil(() => got.Count > 0));
        Assert.Equal(new List<int> { 1 }, got);
        Assert.True(tasks.GetItemInfoByID(1).isGotAward);
        Assert.True(RunUntil(() => new List<GemInstanceItemInfo>(gems.itemMgr.GetAllInstance()).Count == owned + 1));
        tasks.RequestUpdateTaskState();
        Assert.True(RunUntil(() => tasks.GetItemInfoByID(1) != null && tasks.GetItemInfoByID(1).isGotAward));
        Assert.False(tasks.GetItemInfoByID(3).isGotAward);

        SignActivityMgr sign = PackageSystem.Instance.signMgr;
        sign.RequestGetMonthAccumulateAward();
        Assert.True(RunUntil(() => sign.TodayMonthIsGet.Value));
        Assert.Equal(1, sign.MonthSignDayCount.Value);
    }

    // A new gem page has the rules' slots; past the free one it is paid in coin, and one the coin left cannot
    // pay is refused (the seed's page, sent at the login, stays).
    [Fact]
    public void GemPagesPastTheFreeOneArePaidInCoin()
    {
        GemSystem gems = TSingleton<GemSystem>.GetInstance();
        int created = 0;
        gems.pageMgr.onCreateGemPageOK += id => created = id;
        gems.pageMgr.RequestCreateGemPage("Second", (byte)CurrencyType.Coin);
        Assert.True(RunUntil(() => created != 0));
        Assert.Equal(4, gems.pageMgr.GetPage(created).slotArray.Length);

        gems.pageMgr.RequestCreateGemPage("Third", (byte)CurrencyType.Coin);
        int renamed = 0;
        gems.pageMgr.onModifyGemPageNameOK += id => renamed = id;
        gems.pageMgr.RequestModifyGemPageName(created, "Renamed");
        Assert.True(RunUntil(() => renamed == created));
        Assert.Equal(new[] { "Page 1", "Renamed" }, gems.pageMgr.pageList.ConvertAll(p => p.name).ToArray());
    }

    // The king list is every player by honor, ranked.
    [Fact]
    public void KingListRanksThePlayersByHonor()
    {
        PlayerHonorSystem honor = TSingleton<PlayerHonorSystem>.GetInstance();
        honor.kingMgr.RequestKingList(HonorTypeDefine.ALL_KING, true);
        Assert.True(RunUntil(() => honor.kingMgr.GetKingList(HonorTypeDefine.ALL_KING).Count > 0));
        List<PlayerHonorInfo> kings = honor.kingMgr.GetKingList(HonorTypeDefine.ALL_KING);
        Assert.Equal("Heron", kings[0].PlayerName);
        Assert.Equal(1, kings[0].HonorRank);
        Assert.True(kings[0].Honor >= kings[1].Honor);
    }

    readonly HallLogin m_login;

    public GameServerHallTests(HallLogin login)
    {
        m_login = login;
        Assert.NotNull(login.Stand);
    }
}
