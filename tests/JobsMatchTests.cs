// Jobs B20-B25 (issue 26), each from the hall's MenuPanel by clicks on the shipped views, against the servers' stand-in:
// B20/B22/B23 a 1v1 from the play screen's mode button to its battle (the match found, the ban-pick lists the owned
// heroes and takes the one clicked, the ready panel's ready, the battle with that hero, whose end counts in the player's
// battles); B21 a made room's screen and
// its start, a wrong room password; B24 the training against the computer; B20 a team with a friend started by its
// owner, left, and a friend's team joined from the invite messages (issue 33); B14 a corps room's team started.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using cybeZo;
using selneRo.GameLogic.GameHallLogic.SelectHero;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.UIScript;
using UnityEngine;
using Xunit;

/// <summary>The login's last step and its hall, as a job starts from them; what a battle left goes at the end.</summary>
public abstract class JobsMatchBase : IDisposable
{
    protected JobsMatchBase(HallLogin login)
    {
        Assert.NotNull(login.Stand);
        FieldInfo step = typeof(LoginProcessController).GetField("curLoginProcess", BindingFlags.NonPublic | BindingFlags.Static);
        Assert.True(HallLogin.RunUntil(() => (LoginProcess)step.GetValue(null) == LoginProcess.LP_LASTFINISHED
            && TSingleton<GameStateManager>.GetInstance().CurrentState == GameState.hall));
        Engine.Exceptions.Clear();
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        BvEventProcess.Instance.Dispose();
        TestScene.EndBattle();
        TSingleton<BanSelHeroSystem>.Destory();
        TSingleton<BanSelHeroModel>.Destory();
    }
}

public class JobsMatchOneVsOneTests : JobsMatchBase, IClassFixture<HallLogin>
{
    public JobsMatchOneVsOneTests(HallLogin login) : base(login)
    {
    }

    [Fact]
    public void OneVsOneIsFoundPickedReadiedAndFoughtWithThePickedHero()
    {
        UserData user = TSingleton<UserData>.GetInstance();
        int battles = user.charBattleTimes;
        DynamicCharactor hero = TestScene.HallToOnlineOneVsOne(102);

        Assert.Equal(GameState.battle, TSingleton<GameStateManager>.GetInstance().CurrentState);
        Assert.Equal(102, hero.staticData.RoleID);
        // The ban-pick listed the heroes the player owns, a row each.
        List<int> listed = TSingleton<SelectHeroSystem>.GetInstance().HeroListView.SelectHeroList;
        Assert.All(TSingleton<UserData>.GetInstance().heroList, h => Assert.Contains(h.hero_id, listed));
        Transform rows = PlayerUIManager.UIManager.Instance.GetPanelWithType<BanSelHeroPanel>().transform.Find("objHeroListHideNode/ScrollView/heroItemRoot");
        Assert.Equal(listed.Count, rows.GetComponentsInChildren<BanSelHeroItem>(true).Count(r => r.gameObject.activeSelf));

        // The battle given up (the score board's detail panel), its end panel's go-on: one more battle in the player's
        // data, whose count opens the modes.
        GameObject.Find("BattleView").transform.Find("StaticRoot/TeamScore_1/bg").gameObject.SendMessage("OnClick");
        PlayerUIManager.UIManager.Instance.GetPanelWithType<DetailInfoTipPanel>().transform.Find("Button_GiveUp").gameObject.SendMessage("OnClick");
        Assert.True(HallLogin.RunUntil(() => PlayerUIManager.UIManager.Instance.GetPanelWithType<BattleEndPanel>() != null));
        PlayerUIManager.UIManager.Instance.GetPanelWithType<BattleEndPanel>().transform.Find("nextButton").gameObject.SendMessage("OnClick");
        Assert.True(HallLogin.RunUntil(() => user.charBattleTimes == battles + 1), "battles " + battles + " -> " + user.charBattleTimes);
        Assert.Empty(Engine.Exceptions);
    }
}

// B21: a room made by clicks (the play screen's rooms button, the list's create button, a name, a password and 3v3) opens
// the room screen with its maker seated; its start makes the match, whose ready panel's ready leads to the battle.
public class JobsMatchRoomTests : JobsMatchBase, IClassFixture<HallLogin>
{
    public JobsMatchRoomTests(HallLogin login) : base(login)
    {
    }

    [Fact]
    public void MadeRoomSeatsItsMakerAndItsStartLeadsToTheBattle()
    {
        var ui = PlayerUIManager.UIManager.Instance;
        TestScene.HallPlay().Find("objModeCenter/Mode_Room").gameObject.SendMessage("OnClick");
        Assert.True(HallLogin.RunUntil(() => ui.GetPanelWithType<RoomListPanel>() != null));
        ui.GetPanelWithType<RoomListPanel>().transform.Find("Animation/Button/CreateWarButton").gameObject.SendMessage("OnClick");
        Assert.True(HallLogin.RunUntil(() => ui.GetPanelWithType<CreateRoomPanel>() != null));
        Transform create = ui.GetPanelWithType<CreateRoomPanel>().transform;
        create.Find("nameInput").GetComponent<UIInput>().value = "Blue";
        create.Find("passwordInput").GetComponent<UIInput>().value = "pw1";
        create.Find("Animation/Center/Button_3V3").gameObject.SendMessage("OnClick");
        create.Find("Animation/Center/CreatButton").gameObject.SendMessage("OnClick");

        Assert.True(HallLogin.RunUntil(() => TSingleton<GameStateManager>.GetInstance().CurrentState == GameState.customRoom));
        Transform room = ui.GetPanelWithType<CustomRoomPanel>().transform;
        Assert.True(room.gameObject.activeInHierarchy);
        Assert.Equal(TSingleton<selneRo.GameLogic.GameHallLogic.RoomSystem.RoomSystem>.GetInstance().CurrentRoom.RoomInfo.RoomID.ToString(),
            room.Find("lbRoomID").GetComponent<UILabel>().text);
        Assert.True(room.Find("Animation/Seats/0_0/HasPlayer").gameObject.activeSelf);
        Assert.EndsWith(TSingleton<UserData>.GetInstance().charName, room.Find("Animation/Seats/0_0/HasPlayer/Name").GetComponent<UILabel>().text);

        room.Find("objStartGameBtn").gameObject.SendMessage("OnClick");
        TestScene.ReadyToBattle();
        Assert.Equal(GameState.battle, TSingleton<GameStateManager>.GetInstance().CurrentState);
        Assert.Empty(Engine.Exceptions);
    }
}

// B21: a locked room of the list (the stand-in's seeded one) joined with a wrong password shows the refusal's message.
public class JobsMatchRoomPasswordTests : JobsMatchBase, IClassFixture<HallLogin>
{
    public JobsMatchRoomPasswordTests(HallLogin login) : base(login)
    {
    }

    [Fact]
    public void WrongRoomPasswordShowsItsMessage()
    {
        var ui = PlayerUIManager.UIManager.Instance;
        TestScene.HallPlay().Find("objModeCenter/Mode_Room").gameObject.SendMessage("OnClick");
        Transform rows = null;
        Assert.True(HallLogin.RunUntil(() => ui.GetPanelWithType<RoomListPanel>() != null
            && (rows = ui.GetPanelWithType<RoomListPanel>().transform.Find("Animation/ScrollView/ScrollView/Grid")).GetComponentsInChildren<RoomItem>().Length > 0));
        RoomItem locked = rows.GetComponentsInChildren<RoomItem>().Single(r => r.transform.Find("objLockIcon").gameObject.activeSelf);
        locked.gameObject.SendMessage("OnClick");
        Engine.Run(2);
        UIInput password = ui.GetPanelWithType<InputPanel>().GetComponentInChildren<UIInput>();
        password.value = "wrong";
        password.Submit();

        // (A message box shown before, as the first play screen's mode announcement, may still be up: the refusal's text.)
        Assert.True(HallLogin.RunUntil(() => ui.GetPanelWithType<MessageOKPanel>() != null && ui.GetPanelWithType<MessageOKPanel>().IsShow
            && ui.GetPanelWithType<MessageOKPanel>().GetComponentsInChildren<UILabel>().Any(l => l.text == "The room's password is wrong.")));
        Assert.Equal(GameState.roomList, TSingleton<GameStateManager>.GetInstance().CurrentState);
    }
}

// B24: the play screen's PVE button opens the PVE menu, whose training against the computer asks the game server for a
// match of the training map (not the tutorial's, map mode 0) and leads to its battle.
public class JobsMatchAiTests : JobsMatchBase, IClassFixture<HallLogin>
{
    readonly HallLogin m_login;

    public JobsMatchAiTests(HallLogin login) : base(login)
    {
        m_login = login;
    }

    [Fact]
    public void TrainingAgainstTheComputerSendsItsMapAndLeadsToTheBattle()
    {
        var ui = PlayerUIManager.UIManager.Instance;
        TestScene.HallPlay().Find("objModeCenter/Mode_PVE").gameObject.SendMessage("OnClick");
        Assert.True(HallLogin.RunUntil(() => ui.GetPanelWithType<PVEPanel>() != null && ui.GetPanelWithType<PVEPanel>().IsShow));
        ui.GetPanelWithType<PVEPanel>().transform.Find("Mode_Training").gameObject.SendMessage("OnClick");

        string modes = null;
        Assert.True(HallLogin.RunUntil(() =>
        {
            lock (m_login.Stand.Sync)
            {
                GameServer.Session game = m_login.Stand.Sessions(GameServer.ServerKind.Game).Find(s => s.Values.ContainsKey("matchModes"));
                modes = game == null ? null : (string)game.Values["matchModes"];
            }
            return modes != null;
        }));
        Assert.Equal((int)selneRo.Project.Assets.Scripts.DataManager.Combat.CombatMapMode.COMBAT_MAP_ONLINE_TRAINING_1V1,
            (int)LitJson.JsonMapper.ToObject(modes)["mapMode"]);
        TestScene.ReadyToBattle();
        Assert.Equal(GameState.battle, TSingleton<GameStateManager>.GetInstance().CurrentState);
        Assert.Empty(Engine.Exceptions);
    }
}

// B25: the play screen's LAN button opens the LAN rooms, whose create page (a name typed, 3v3) hosts the room on the
// device's Wi-Fi link: the bridge is told the room's name, its size and to create it.
public class JobsMatchLanTests : JobsMatchBase, IClassFixture<HallLogin>
{
    public JobsMatchLanTests(HallLogin login) : base(login)
    {
    }

    [Fact]
    public void LanRoomCreateReachesTheWifiLinkWithItsName()
    {
        var ui = PlayerUIManager.UIManager.Instance;
        var calls = new List<string>();
        Action<string, string, object[]> record = (klass, method, args) => { lock (calls) calls.Add(klass + "." + method + "(" + string.Join(",", args) + ")"); };
        AndroidJavaObject.Called += record;
        // Scene 0's LAN receiver, as the start makes it, installs the Android Wi-Fi link.
        new GameObject("XDataNearDataRev").AddComponent<XDataNearDataRev>();
        try
        {
            TestScene.HallPlay().Find("objModeCenter/Mode_Lan").gameObject.SendMessage("OnClick");
            Assert.True(HallLogin.RunUntil(() => ui.GetPanelWithType<LanMainPanel>() != null && ui.GetPanelWithType<LanMainPanel>().IsShow));
            Transform lan = ui.GetPanelWithType<LanMainPanel>().transform;
            lan.GetComponentInChildren<LanRoomPanel>().transform.Find("Button/CreateWarButton").gameObject.SendMessage("OnClick");
            Transform create = lan.GetComponentInChildren<LanCreateRoomPanel>().transform;
            create.Find("roomNameInput").GetComponent<UIInput>().value = "Blue";
            create.Find("passwordInput").GetComponent<UIInput>().value = "1234";
            create.Find("Animation/Center/Button_3V3").gameObject.SendMessage("OnClick");
            create.Find("Animation/Center/CreatButton").gameObject.SendMessage("OnClick");

            Assert.True(HallLogin.RunUntil(() => { lock (calls) return calls.Contains("com.dw.WLanLink.WLanProxy.createRoom(False)"); }));
            lock (calls)
            {
                int made = calls.IndexOf("com.dw.WLanLink.WLanProxy.createRoom(False)");
                Assert.Equal(made - 2, calls.IndexOf("com.dw.WLanLink.WLanProxy.setRoomName(Blue)"));
                Assert.Equal(made - 1, calls.IndexOf("com.dw.WLanLink.WLanProxy.setMaxLinkNum(6)"));
            }
        }
        finally
        {
            AndroidJavaObject.Called -= record;
            selneRo.Others.ZapyaAndroid.Instance.m_LanImp = null;
            NearDataRev.Instance = null;
        }
    }
}

// G11 (B20, issues 24 and 33): a friend invited to my team from the profile's friend list (his row's invite, the group
// mode's 2v2) reaches the stand-in, and his answer shows him in the team-up screen's second place; his ready is told to
// me, and my start asks for the team's match, which is found. Leaving the team by its return's confirm goes back to the
// hall; the friend then invites me to his team, and his invite agreed from the hall's invite messages puts me in it.
public class JobsMatchTeamTests : JobsMatchBase, IClassFixture<HallLogin>
{
    public JobsMatchTeamTests(HallLogin login) : base(login)
    {
    }

    /// <summary>Hall > profile > friends > the friend's invite > the group mode's 2v2: the team-up screen with the friend in
    /// its second place.</summary>
    internal static GroupInvitePanel TeamWithFriend()
    {
        var ui = PlayerUIManager.UIManager.Instance;
        GameObject userInfo = ui.GetPanelWithType<MenuPanel>().transform.Find("Panel/Left/Button_UserInfo").gameObject;
        Assert.True(HallLogin.RunUntil(() =>
        {
            if (ui.GetPanelWithType<CharInfoMainPanel>() != null) return true;
            userInfo.SendMessage("OnClick");
            return false;
        }));
        ui.GetPanelWithType<CharInfoMainPanel>().transform.Find("Left/Button_Friend").gameObject.SendMessage("OnClick");
        MyFriendItem row = null;
        Assert.True(HallLogin.RunUntil(() => (row = UnityEngine.Object.FindObjectsOfType<MyFriendItem>().FirstOrDefault(r => r.gameObject.activeInHierarchy)) != null));
        row.transform.Find("UIWidget/InviteButton").gameObject.SendMessage("OnClick");
        // The group mode page is the friends screen's own part.
        GroupModePanel modes = null;
        Assert.True(HallLogin.RunUntil(() => (modes = UnityEngine.Object.FindObjectsOfType<GroupModePanel>().FirstOrDefault(p => p.gameObject.activeInHierarchy)) != null));
        modes.transform.Find("Button_2V2").gameObject.SendMessage("OnClick");

        Assert.True(HallLogin.RunUntil(() => TSingleton<GameStateManager>.GetInstance().CurrentState == GameState.groupInvite));
        string friend = Friend();
        GroupInvitePanel team = ui.GetPanelWithType<GroupInvitePanel>();
        Assert.True(HallLogin.RunUntil(() => team.transform.Find("Player/2v2/1/Name").GetComponent<UILabel>().text == friend));
        return team;
    }

    /// <summary>The name of the friend the profile's list shows first.</summary>
    internal static string Friend()
    {
        return TSingleton<selneRo.Project.Assets.Scripts.GameLogic.FriendSystem.FriendSystem>.GetInstance().FriendList[0].FriendName;
    }

    [Fact]
    public void InvitedFriendsReadyLetsTheOwnersStartFindTheTeamsMatch()
    {
        GroupInvitePanel team = TeamWithFriend();
        Assert.True(HallLogin.RunUntil(() => team.transform.Find("Player/2v2/1/State/objReady").gameObject.activeSelf));

        team.transform.Find("ReadyButton").gameObject.SendMessage("OnClick");
        Assert.True(HallLogin.RunUntil(() => !team.gameObject.activeSelf));
        GameObject wait = PlayerUIManager.UIManager.Instance.GetPanelWithType<MenuPanel>().transform.Find("Panel/Left/Button_Wait").gameObject;
        Assert.True(HallLogin.RunUntil(() => wait.activeSelf));
        Assert.True(HallLogin.RunUntil(() => TSingleton<selneRo.RemoteScript.DataMgr.RemoteDataMgr>.GetInstance().CombatTcp.Length > 0));
        Assert.Equal(CombatPlayerNumberMode.TWO_VS_TWO, TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode);
        Assert.Equal(CombatMapMode.ComBat2V2Map3, TSingleton<CombatDataRemoteManager>.GetInstance().MapMode);
        Assert.Empty(Engine.Exceptions);
    }
}

public class JobsMatchTeamLeaveTests : JobsMatchBase, IClassFixture<HallLogin>
{
    public JobsMatchTeamLeaveTests(HallLogin login) : base(login)
    {
    }

    [Fact]
    public void LeftTeamsFriendInvitesMeAndHisInviteAgreedPutsMeInHisTeam()
    {
        var ui = PlayerUIManager.UIManager.Instance;
        GroupInvitePanel team = JobsMatchTeamTests.TeamWithFriend();
        string friend = JobsMatchTeamTests.Friend();
        team.transform.Find("TopRight/Button_Return").gameObject.SendMessage("OnClick");
        ui.GetPanelWithType<MessageCheckPanel>().transform.Find("OkButton").gameObject.SendMessage("OnClick");
        Assert.True(HallLogin.RunUntil(() => TSingleton<GameStateManager>.GetInstance().CurrentState == GameState.hall && !team.gameObject.activeSelf));

        Assert.True(HallLogin.RunUntil(() => TSingleton<MsgInviteDataMgr>.GetInstance().m_listMsgInvite.Count == 1));
        TestScene.ClearMenuClick();
        ui.GetPanelWithType<MenuPanel>().transform.Find("Panel/Right/Button_MsgInvite").gameObject.SendMessage("OnClick");
        Transform invite = null;
        Assert.True(HallLogin.RunUntil(() => ui.GetPanelWithType<MsgInvitePanel>() != null
            && (invite = ui.GetPanelWithType<MsgInvitePanel>().transform.Find("ComPanel/MsgList/Grid")).childCount == 1));
        invite = invite.GetChild(0);
        Assert.Equal(friend, invite.Find("Node/Label_Name").GetComponent<UILabel>().text);
        invite.Find("Node/Btn_Agree").gameObject.SendMessage("OnClick");

        // His team's screen, he its owner in the first place, I in the second with the ready button.
        Assert.True(HallLogin.RunUntil(() => TSingleton<GameStateManager>.GetInstance().CurrentState == GameState.groupInvite && team.gameObject.activeSelf));
        Assert.True(HallLogin.RunUntil(() => team.transform.Find("Player/2v2/0/Name").GetComponent<UILabel>().text == friend));
        Assert.Equal(TSingleton<UserData>.GetInstance().charName, team.transform.Find("Player/2v2/1/Name").GetComponent<UILabel>().text);
        Assert.False(TSingleton<GroupInviteDataMgr>.GetInstance().isOwner);
        Assert.Equal(UIHelper.getString(145), team.transform.Find("ReadyButton/Label").GetComponent<UILabel>().text);
        Assert.Empty(Engine.Exceptions);
    }
}

// G12 (B14, issue 33): my corps' team room from my corps page (Tidewater joined from the corps ranking): its 3v3, its on-line
// members invited from its member list join and are ready, and the owner's start finds the team's match as the hall's does.
public class JobsMatchCorpsRoomTests : JobsMatchBase, IClassFixture<HallLogin>
{
    public JobsMatchCorpsRoomTests(HallLogin login) : base(login)
    {
    }

    public override void Dispose()
    {
        base.Dispose();
        TSingleton<UIJumpStateManager>.Destory();
        TSingleton<GameStateManager>.Destory();
    }

    [Fact]
    public void CorpsRoomsMembersInvitedAndReadyLetTheOwnersStartFindTheTeamsMatch()
    {
        SocialClicks.JoinTidewater(SocialClicks.Hall());
        SocialClicks.Click(SocialClicks.Shown<MyCorpsInfoPanel>(), "Left/Button_TianTi", 20);
        CorpsRoomPanel room = SocialClicks.Shown<CorpsRoomPanel>();
        SocialClicks.Click(room, "Left/Button_3v3", 20);
        Transform members = room.transform.Find("Left/StaffList/StaffRoot");
        Assert.True(HallLogin.RunUntil(() => members.childCount == 2));
        foreach (Transform member in members.Cast<Transform>().ToList()) member.gameObject.SendMessage("OnClick");

        Transform places = room.transform.Find("objMatch3v3Mode");
        string[] Place(int i) => new[] { places.GetChild(i).Find("Have/Name").GetComponent<UILabel>().text, places.GetChild(i).Find("Have/State/Label").GetComponent<UILabel>().text };
        Assert.True(HallLogin.RunUntil(() => Place(1)[1] == UIHelper.getString(143) && Place(2)[1] == UIHelper.getString(143)));
        Assert.Equal(TSingleton<UserData>.GetInstance().charName, Place(0)[0]);
        Assert.Equal(new[] { "Gannet", "Tern" }, new[] { Place(1)[0], Place(2)[0] }.OrderBy(n => n));

        SocialClicks.Click(room, "Bottom/Button");
        Assert.True(HallLogin.RunUntil(() => !room.gameObject.activeSelf && TSingleton<selneRo.RemoteScript.DataMgr.RemoteDataMgr>.GetInstance().CombatTcp.Length > 0));
        Assert.Equal(CombatTeamMode.CORPS_TEAM, TSingleton<CombatDataRemoteManager>.GetInstance().TeamMode);
        Assert.Equal(CombatPlayerNumberMode.THREE_VS_THREE, TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode);
        Assert.Empty(Engine.Exceptions);
    }
}
