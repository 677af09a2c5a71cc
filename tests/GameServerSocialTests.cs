// Hall jobs of the game server's ids 6500-9999 against the servers' stand-in (stubs/GameServer) as the start starts it:
// the client logs in through its own login steps (publish login, server list, the pick, game login, player data),
// then each job goes from its panel or system to the stand-in and back. A corps chat line comes back as the chat
// notice. A GM command's answer is listed and its change shows in the next player data. The suggested names
// leave out a name taken by a created player. A finished recruit task's award is given once. A mail's
// attachment, sent at login, is taken. The league ranking comes ranked by integral. A room made is listed
// with its maker seated until he leaves it. A talent takes its stones, a reset gives back those of the talents
// taken off. A top-up stays unpaid. The hero king list ranks me among the hero's players by fight. A
// room's start leads its players to the combat server; a 1v1 room's match goes through the ban-pick, turn by turn.
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using cybeZo;
using selneRo;
using selneRo.GameLogic.GameHallLogic.Chat;
using selneRo.GameLogic.GameHallLogic.ChatSystem;
using selneRo.GameLogic.GameHallLogic.PreBattle;
using selneRo.GameLogic.GameHallLogic.RoomSystem;
using selneRo.GameLogic.GameHallLogic.SelectHero;
using selneRo.GameLogic.GM;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.Others.LeagueSystem;
using selneRo.GameLogic.Others.Rank;
using selneRo.GameLogic.Others.RecruitTaskSystem;
using selneRo.GameLogic.Others.TalentSystem;
using selneRo.GameLogic.Others.ChargeSystem;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.UILogic.GameHallLogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.RemoteScript;
using selneRo.Project.UIScript;
using selneRo.RemoteScript.DataMgr;
using UnityEngine;
using Xunit;

public class GameServerSocialTests : IDisposable
{
    readonly GameServer.Server m_stand;

    public GameServerSocialTests()
    {
        Engine.Reset();
        TestScene.CodeUpdateManager();
        TestScene.UiRoot();
        // A fresh game connection, which every system's message ids are handed from (HallRequest registers an id on
        // the connection once; another test may have dropped the connection it was registered on).
        TSingleton<RemoteManager>.GetInstance().Dispose();
        TSingleton<RemoteManager>.Destory();
        HallRequest.Sender = null;
        var hidden = BindingFlags.Static | BindingFlags.NonPublic;
        ((System.Collections.Generic.HashSet<int>)typeof(HallRequest).GetField("m_remoteListened", hidden).GetValue(null)).Clear();
        foreach (int id in ((System.Collections.IDictionary)typeof(HallRequest).GetField("m_handlers", hidden).GetValue(null)).Keys.Cast<int>().ToList())
        {
            typeof(HallRequest).GetMethod("_ListenRemote", hidden).Invoke(null, new object[] { id });
            ((System.Collections.Generic.HashSet<int>)typeof(HallRequest).GetField("m_remoteListened", hidden).GetValue(null)).Add(id);
        }
        TSingleton<UserData>.Destory();
        TSingleton<ServerInfoManager>.Destory();
        // From no state (in the hall state a hall-login test left, a room's prepare list would show its panel at once).
        TSingleton<GameStateManager>.Destory();
        // A fresh event hub with the listeners the program's managers put on it.
        Assert.NotNull(PlayerUIManager.UIManager.Instance);
        TSingleton<UILogicManager>.Destory();
        TSingleton<RemoteDataMgr>.Destory();
        typeof(PlayerUIManager.UIManager).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic)
            .SetValue(null, new PlayerUIManager.UIManager());
        new GameObject("ThirdPtfMgr").AddComponent<ThirdPtfMgr>();
        TSingleton<GameManager>.GetInstance().InitGame();
        // The systems that keep what the server sends at login are there before it, as the hall's widgets make them.
        TSingleton<MailSystem>.GetInstance();
        TSingleton<PlayerDepot>.GetInstance();
        // The servers' stand-in as the start starts it (it waits a while for ports another run still holds).
        m_stand = GameServer.Server.Start();

        // The login steps: the publish login (on its connect) and the server list, the pick of server 1 (as
        // SelectServerPanel raises it), the game login (on its connect) and the player's data.
        TSingleton<RemoteManager>.GetInstance().ConnectPublishServer();
        Assert.True(Pump(() => TSingleton<UserData>.GetInstance().LoginData.ServerListRet == LoginProcessResult.LPR_SUCCESS));
        stSelectServerParam pick = new stSelectServerParam();
        pick.serverId = 1;
        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.Event_InHsu_SelServerOK, pick);
        Assert.True(Pump(() => TSingleton<RemoteDataMgr>.GetInstance().CombatLoginSign != 0));
        TSingleton<GameManager>.GetInstance().ReqUserData();
        Assert.True(Pump(() => TSingleton<GameManager>.GetInstance().Logined));
    }

    public void Dispose()
    {
        TSingleton<RemoteManager>.GetInstance().Dispose();
        m_stand.Stop();
        TSingleton<ChatSystem>.Destory();
        TSingleton<GMManager>.Destory();
        TSingleton<NewComerSystem>.Destory();
        TSingleton<RecruitTaskSystem>.Destory();
        TSingleton<MailSystem>.Destory();
        TSingleton<LeagueSystem>.Destory();
        TSingleton<RoomSystem>.Destory();
        TSingleton<PreBattlePrepareSystem>.Destory();
        TSingleton<BanSelHeroSystem>.Destory();
        TSingleton<BanSelHeroModel>.Destory();
        TSingleton<TalentSystem>.Destory();
        TSingleton<ChargeSystem>.Destory();
        TSingleton<HeroFightSystem>.Destory();
        TSingleton<PlayerDepot>.Destory();
        TSingleton<UILogicManager>.Destory();
        TSingleton<RemoteDataMgr>.Destory();
        TSingleton<UserData>.Destory();
        ThirdPtfMgr.Instance = null;
        Engine.Reset();
    }

    /// <summary>Frames of the hall (the game manager drives the connections) until done.</summary>
    static bool Pump(Func<bool> done)
    {
        for (int i = 0; i < 600 && !done(); ++i)
        {
            Engine.Run(1);
            TSingleton<GameManager>.GetInstance().FixedUpdate();
            Thread.Sleep(5);
        }
        return done();
    }

    /// <summary>Asks the player's data again and waits for it.</summary>
    static UserData ReloadUserData()
    {
        UserData user = TSingleton<UserData>.GetInstance();
        user.charGold = -1;
        TSingleton<GameManager>.GetInstance().ReqUserData();
        Assert.True(Pump(() => user.charGold >= 0));
        return user;
    }

    [Fact]
    public void CorpsChatLineComesBackAsTheChatNotice()
    {
        XDataCorpsChatPanel data = TestScene.View("UIPrefab/CorpsChatPanel").GetComponent<XDataCorpsChatPanel>();

        data.msgInput.value = "gather at mid";
        UIEventListener.Get(data.objSendBtn).onClick(data.objSendBtn);
        ChatSystem chat = TSingleton<ChatSystem>.GetInstance();
        Assert.True(Pump(() => chat.GetChatRoom(ChatChannel.CorpsChar, 0) != null));
        ChatMessage line = Assert.Single(chat.GetChatRoom(ChatChannel.CorpsChar, 0).messageList);
        Assert.Equal("gather at mid", line.content);
        Assert.Equal(TSingleton<UserData>.GetInstance().charId, line.sourcePlayerId);
        Assert.Equal(TSingleton<UserData>.GetInstance().charName, line.sourceName);
    }

    [Fact]
    public void GmCommandIsAnsweredAndItsGoldShowsInThePlayerData()
    {
        int gold = TSingleton<UserData>.GetInstance().charGold;
        XDataGM_CMDPanel xData = TestScene.View("UIPrefab/GM/GMMainPanel").transform.Find("cmdPanel").GetComponent<XDataGM_CMDPanel>();

        xData.input.value = "$addgold 250";
        xData.sendBtn.SendMessage("OnClick");
        GMDefine.CommandParam row = TSingleton<GMManager>.GetInstance().CMDMgr.cmdList[0];
        Assert.True(Pump(() => row.result != string.Empty));
        Assert.Equal("charGold " + (gold + 250), row.result);
        Assert.Equal(gold + 250, ReloadUserData().charGold);

        xData.input.value = "$fly";
        xData.sendBtn.SendMessage("OnClick");
        row = TSingleton<GMManager>.GetInstance().CMDMgr.cmdList[1];
        Assert.True(Pump(() => row.result != string.Empty));
        Assert.StartsWith("(1)", row.result);
    }

    [Fact]
    public void SuggestedNamesLeaveOutTheNameACreatedPlayerTook()
    {
        NewComerSystem newComer = NewComerSystem.GetInstance();
        bool created = false;
        newComer.AddEventListener(NewComerSystem.NewComerTeachEventType.eCreateSuccess, p => created = true);
        newComer.ReqNewComerNameList();
        Assert.True(Pump(() => newComer.NameList.Count > 0));
        string name = newComer.NameList[0];

        stCreatePlayerParam param = new stCreatePlayerParam();
        param.name = name;
        param.countryID = 3;
        newComer.ReqCreateNewComer(param);
        Assert.True(Pump(() => created));
        Assert.Equal(name, TSingleton<UserData>.GetInstance().charName);
        Assert.Equal(name, ReloadUserData().charName);

        int count = newComer.NameList.Count;
        newComer.NameList.Clear();
        newComer.ReqNewComerNameList();
        Assert.True(Pump(() => newComer.NameList.Count > 0));
        Assert.Equal(count - 1, newComer.NameList.Count);
        Assert.DoesNotContain(name, newComer.NameList);
    }

    [Fact]
    public void FinishedRecruitTaskGivesItsAwardOnce()
    {
        RecruitTaskSystem.RecruitTaskMgr tasks = TSingleton<RecruitTaskSystem>.GetInstance().recruitTaskMgr;
        PlayerDepot depot = TSingleton<PlayerDepot>.GetInstance();
        int gold = TSingleton<UserData>.GetInstance().charGold;
        Assert.True(Pump(() => depot.GetPropList(p => true).Count > 0));
        tasks.RequestUpdateTaskState();
        Assert.True(Pump(() => tasks.dayTaskInfo.TaskItemList.Count > 0));
        RecruitTaskItemInfo done = tasks.dayTaskInfo.TaskItemList.Find(t => t.isCanGet);
        RecruitTaskItemInfo open = tasks.dayTaskInfo.TaskItemList.Find(t => !t.isCanGet);
        Assert.True(tasks.CanGetAwardTask.Value);
        int cards = depot.GetPropList(p => p.ID == 30001).ConvertAll(p => p.Count).Sum();

        tasks.RequestGetAward(done.ID);
        Assert.True(Pump(() => done.isGotAward));
        Assert.False(tasks.CanGetAwardTask.Value);
        Assert.True(Pump(() => depot.GetPropList(p => p.ID == 30001).ConvertAll(p => p.Count).Sum() == cards + 1));
        Assert.Equal(gold + 500, ReloadUserData().charGold);

        // Neither a claimed task nor an unfinished one gives anything.
        tasks.RequestGetAward(done.ID);
        tasks.RequestGetAward(open.ID);
        tasks.RequestUpdateTaskState();
        Assert.True(Pump(() => tasks.dayTaskInfo.TaskItemList.Count > 0 && tasks.dayTaskInfo.TaskItemList[0] != done));
        Assert.Equal(gold + 500, ReloadUserData().charGold);
        Assert.False(tasks.dayTaskInfo.TaskItemList.Find(t => t.ID == open.ID).isGotAward);
    }

    [Fact]
    public void MailOfTheLoginGivesItsAttachmentOnce()
    {
        MailSystem mail = TSingleton<MailSystem>.GetInstance();
        Assert.True(Pump(() => mail.MailList.Count > 0));
        MailInfo gift = mail.MailList.Find(m => m.Accessories.Count > 0);
        int gold = TSingleton<UserData>.GetInstance().charGold;
        int given = gift.Accessories.Find(a => (int)a.type == 24).count;

        mail.RequestGetMailAccessories(gift.InstanceID);
        Assert.True(Pump(() => gift.Accessories.Count == 0));
        Assert.Equal(gold + given, ReloadUserData().charGold);

        mail.RequestDeletMail(gift.InstanceID);
        Assert.True(Pump(() => !mail.MailList.Contains(gift)));
    }

    [Fact]
    public void LeagueRankingComesRankedByIntegral()
    {
        LeagueRankManager ranks = TSingleton<LeagueSystem>.GetInstance().leagueRankMgr;
        ranks.RequestLeagueRankList(1, true);
        Assert.True(Pump(() => ranks.GetMatchRankList(1).Count > 0));
        Assert.Equal(new[] { "Highland", "Tidewater" }, ranks.GetMatchRankList(1).ConvertAll(r => r.corpsName).ToArray());
        Assert.Equal(new[] { 1, 2 }, ranks.GetMatchRankList(1).ConvertAll(r => r.rank).ToArray());
    }

    [Fact]
    public void RoomMadeIsListedWithItsMakerSeatedUntilHeLeaves()
    {
        RoomSystem rooms = TSingleton<RoomSystem>.GetInstance();
        rooms.RoomCreator.SetRoomName("evening");
        rooms.RoomCreator.SetPassword("7");
        rooms.RoomCreator.SetRoomMode(CombatPlayerNumberMode.THREE_VS_THREE);
        rooms.RoomCreator.RequestCreateRoom();
        Assert.True(Pump(() => rooms.CurrentRoom.RoomInfo != null));
        Assert.Equal(TSingleton<UserData>.GetInstance().charId, rooms.CurrentRoom.RoomInfo.HostID);
        Assert.Equal(TSingleton<UserData>.GetInstance().charId, rooms.CurrentRoom.GetMyRoomPlayer().CharID);
        Assert.Same(rooms.CurrentRoom.GetMyRoomPlayer(), rooms.CurrentRoom.GetSeat(0, 0).RoomPlayer);

        rooms.RequestRefreshRoomList();
        int made = rooms.CurrentRoom.RoomInfo.RoomID;
        Assert.True(Pump(() => rooms.NormalRoomList.RoomList.Exists(r => r.RoomID == made)));
        RoomInfo listed = rooms.NormalRoomList.RoomList.Find(r => r.RoomID == made);
        Assert.Equal("evening", listed.RoomName);
        Assert.True(listed.NeedPassword);
        Assert.Equal(1, listed.CurrentPlayerNum);

        rooms.CurrentRoom.RequestQuitRoom();
        Assert.True(Pump(() => rooms.CurrentRoom.RoomInfo == null));
        rooms.RequestRefreshRoomList();
        Assert.True(Pump(() => !rooms.NormalRoomList.RoomList.Exists(r => r.RoomID == made)));
    }

    /// <summary>A room of that mode made with me in it, started by me.</summary>
    static void StartRoom(CombatPlayerNumberMode mode)
    {
        RoomSystem rooms = TSingleton<RoomSystem>.GetInstance();
        rooms.RoomCreator.SetRoomMode(mode);
        rooms.RoomCreator.RequestCreateRoom();
        Assert.True(Pump(() => rooms.CurrentRoom.RoomInfo != null));
        rooms.CurrentRoom.RequestStartGame();
    }

    [Fact]
    public void RoomStartLeadsItsPlayersToTheCombatServer()
    {
        // Made anew, it listens on this test's connection.
        TSingleton<PreBattlePrepareSystem>.Destory();
        PreBattlePrepareSystem prepare = TSingleton<PreBattlePrepareSystem>.GetInstance();
        StartRoom(CombatPlayerNumberMode.THREE_VS_THREE);
        // The match's combat address, the combat login with its sign, and the prepare list of the room's players.
        Assert.True(Pump(() => prepare.CharacterInfoList.Count > 0));
        Assert.Equal(TSingleton<UserData>.GetInstance().charId, Assert.Single(prepare.CharacterInfoList).CharacterID);
    }

    [Fact]
    public void OneVsOneRoomBansThenPicksTurnByTurn()
    {
        TSingleton<BanSelHeroModel>.Destory();
        TSingleton<BanSelHeroSystem>.Destory();
        BanSelHeroSystem banPick = TSingleton<BanSelHeroSystem>.GetInstance();
        BanSelHeroModel model = TSingleton<BanSelHeroModel>.GetInstance();
        StartRoom(CombatPlayerNumberMode.ONE_VS_ONE);
        // My seat, and my team's ban first: a pick is not taken while the bans go on.
        Assert.True(Pump(() => model.GetStateMgr().CurrentGlobalState == BanGlobalState.InBan));
        Assert.Equal(BanSelfState.OP, model.GetStateMgr().CurrentSelfState);
        banPick.HeroSelection.SelectHero(101);
        banPick.HeroSelection.RequestConfirmSelection();
        banPick.BanSelection.SelectHero(102);
        banPick.BanSelection.RequestConfirmSelection();
        Assert.True(Pump(() => model.GetStateMgr().CurrentGlobalState == BanGlobalState.InSelect));
        Assert.Equal(new[] { 102 }, model.AllBanList.Value.ToArray());
        Assert.True(model.GetBanOpMgr().GetBannedInfo().IsBannedHero(102));
        Assert.False(model.GetSelectInfo().GetSelfInfo().IsConfirmed);

        // A client that lost the state (as after a reconnect) gets it all again on its refresh.
        TSingleton<BanSelHeroModel>.Destory();
        model = TSingleton<BanSelHeroModel>.GetInstance();
        banPick.RequestRefresh();
        Assert.True(Pump(() => model.GetStateMgr().CurrentGlobalState == BanGlobalState.InSelect));
        Assert.Equal(new[] { 102 }, model.AllBanList.Value.ToArray());
        Assert.Equal(BanSelfState.OP, model.GetStateMgr().CurrentSelfState);

        // The picks: mine locked ends the ban-pick.
        banPick.HeroSelection.SelectHero(101);
        banPick.HeroSelection.RequestConfirmSelection();
        Assert.True(Pump(() => model.GetStateMgr().CurrentGlobalState == BanGlobalState.Finish));
        Assert.True(model.GetSelectInfo().GetSelfInfo().IsConfirmed);
        Assert.Equal(101, model.GetSelectInfo().GetSelfInfo().SelectHeroID);
    }

    [Fact]
    public void TalentsTakeTheirStonesAndAResetGivesThemBack()
    {
        // Made anew, it listens on HallRequest now (another test may have cleared its handler table).
        TSingleton<TalentSystem>.Destory();
        TalentSystem talents = TSingleton<TalentSystem>.GetInstance();
        talents.RequestPlayerTalentInfo();
        Assert.True(Pump(() => talents.GetTalentInfoByHeroID(101) != null));
        HeroTalentInfo hero = talents.GetTalentInfoByHeroID(101);
        int stones = hero.TalentStoneTotalCount;

        talents.RequestActiveTalent(101, 10101, (byte)TalentSystem.ActiveTalentCostType.TalentStone);
        Assert.True(Pump(() => talents.CheckIsActived(101, 10101)));
        Assert.Equal(stones - 1, hero.TalentStoneTotalCount);
        talents.RequestActiveTalent(101, 10201, (byte)TalentSystem.ActiveTalentCostType.TalentStone);
        Assert.True(Pump(() => talents.CheckIsActived(101, 10201)));
        // Too dear now: nothing turns on.
        talents.RequestActiveTalent(101, 10202, (byte)TalentSystem.ActiveTalentCostType.TalentStone);
        talents.RequestPlayerTalentInfo();
        Assert.True(Pump(() => hero.ActivedTalentList.Count == 2 && hero.TalentStoneTotalCount == stones - 3));
        Assert.False(talents.CheckIsActived(101, 10202));

        talents.PreResetHeroTalent(101);
        talents.RequestResetHeroTalent(ResetTalentCostType.ResetTalentCostChip, 101, new System.Collections.Generic.List<int> { 10101 });
        // The reset's start turned them all off; the answer keeps the one listed.
        Assert.True(Pump(() => talents.CheckIsActived(101, 10101) && !talents.CheckIsActived(101, 10201)));
        Assert.Equal(stones - 1, hero.TalentStoneTotalCount);
    }

    [Fact]
    public void TopUpStaysUnpaid()
    {
        ChargeSystem charge = TSingleton<ChargeSystem>.GetInstance();
        int result = -1;
        charge.OnNotifyChargeResult += r => result = r;
        UserData user = TSingleton<UserData>.GetInstance();
        int credit = user.charCredit;
        charge.RequestCharge(1);
        Assert.True(Pump(() => result >= 0));
        Assert.NotEqual(0, result);
        Assert.Equal(credit, ReloadUserData().charCredit);
    }

    [Fact]
    public void HeroKingListRanksMeAmongTheHerosPlayersByFight()
    {
        HeroFightSystem kings = TSingleton<HeroFightSystem>.GetInstance();
        kings.RequestHeroKingList(101, true);
        Assert.True(Pump(() => kings.GetMyHeroInfo(101) != null));
        Assert.Equal(new[] { "Ace", TSingleton<UserData>.GetInstance().charName, "Blade" }, kings.GetHeroKingList(101).ConvertAll(k => k.charName).ToArray());
        Assert.Equal(2, kings.GetMyHeroInfo(101).rank);
        Assert.Equal(3.5f, kings.GetMyHeroInfo(101).KDA);
    }
}
