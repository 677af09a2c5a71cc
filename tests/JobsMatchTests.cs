// Match jobs, each from the hall's MenuPanel by clicks on the shipped views, against the servers' stand-in:
// a 1v1 from the play screen's mode button to its battle (the match found, the ban-pick lists the owned
// heroes and takes the one clicked, the ready panel's ready, the battle with that hero, whose end counts in the player's
// battles); a made 3v3 room's screen and its start through the plain hero select, a 5v5 room's ban-pick, a wrong
// room password; the training against the computer through the plain hero select; a team with a friend
// started by its owner through its hero select to its battle, left, and a friend's team joined from the invite messages,
// a 5v5 team's hero swap in its ban-pick; a corps room's team started.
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
        TSingleton<PrepareBattleManager>.Destory();
    }

    /// <summary>The play screen's rooms button, the list's create button, a name, a password and the size button: the
    /// room screen, once shown.</summary>
    protected static Transform MakeRoom(string size, string name, string password)
    {
        var ui = PlayerUIManager.UIManager.Instance;
        TestScene.HallPlay().Find("objModeCenter/Mode_Room").gameObject.SendMessage("OnClick");
        Assert.True(HallLogin.RunUntil(() => ui.GetPanelWithType<RoomListPanel>() != null));
        ui.GetPanelWithType<RoomListPanel>().transform.Find("Animation/Button/CreateWarButton").gameObject.SendMessage("OnClick");
        Assert.True(HallLogin.RunUntil(() => ui.GetPanelWithType<CreateRoomPanel>() != null));
        Transform create = ui.GetPanelWithType<CreateRoomPanel>().transform;
        create.Find("nameInput").GetComponent<UIInput>().value = name;
        create.Find("passwordInput").GetComponent<UIInput>().value = password;
        create.Find("Animation/Center/" + size).gameObject.SendMessage("OnClick");
        create.Find("Animation/Center/CreatButton").gameObject.SendMessage("OnClick");
        Assert.True(HallLogin.RunUntil(() => TSingleton<GameStateManager>.GetInstance().CurrentState == GameState.customRoom));
        return ui.GetPanelWithType<CustomRoomPanel>().transform;
    }

    /// <summary>The names of the battle loading's shown slots on one side (Player: mine, Enemy: the other team's).</summary>
    protected static string[] LoadingNames(Transform loading, string side)
    {
        return loading.Find("Animation/" + side).Cast<Transform>().Where(slot => slot.gameObject.activeSelf)
            .Select(slot => slot.Find("CharName").GetComponent<UILabel>().text).ToArray();
    }

    /// <summary>The plain hero select, once it lists the heroes: the row of that hero, then (ready) its ready button.</summary>
    protected static void PickInHeroSelect(int hero, bool ready = true)
    {
        var ui = PlayerUIManager.UIManager.Instance;
        Transform row = null;
        Assert.True(HallLogin.RunUntil(() =>
        {
            SelectHeroPanel shown = ui.GetPanelWithType<SelectHeroPanel>();
            int index = TSingleton<SelectHeroSystem>.GetInstance().HeroListView.SelectHeroList.IndexOf(hero);
            row = shown == null || index < 0 ? null : shown.transform.Find("objHideRoot/HeroList/ScrollView/heroItemRoot/" + index.ToString("D6"));
            return row != null && row.gameObject.activeInHierarchy;
        }), "no row of " + hero + " in the hero select; state " + TSingleton<GameStateManager>.GetInstance().CurrentState);
        row.gameObject.SendMessage("OnClick");
        if (ready) ui.GetPanelWithType<SelectHeroPanel>().transform.Find("objHideRoot/Ready/ReadyButton").gameObject.SendMessage("OnClick");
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
        // Each unit holds one HP bar (a hero of a model already in the battle, which the cache pool copies, had two).
        List<DynamicCharactor> units = new List<DynamicCharactor>();
        DynamicCharactorMgr.GetInstance().GetAllCharactors(units);
        Assert.All(units, u => Assert.Single(u.gameObject.GetComponentsInChildren<HPPanel>(true)));
        // The ban-pick listed the heroes the player owns, a row each.
        List<int> listed = TSingleton<SelectHeroSystem>.GetInstance().HeroListView.SelectHeroList;
        Assert.All(TSingleton<UserData>.GetInstance().heroList, h => Assert.Contains(h.hero_id, listed));
        Transform rows = PlayerUIManager.UIManager.Instance.GetPanelWithType<BanSelHeroPanel>().transform.Find("objHeroListHideNode/ScrollView/heroItemRoot");
        Assert.Equal(listed.Count, rows.GetComponentsInChildren<BanSelHeroItem>(true).Count(r => r.gameObject.activeSelf));
        // Its seats: mine with my name, the other's by its seat number.
        Transform pick = PlayerUIManager.UIManager.Instance.GetPanelWithType<BanSelHeroPanel>().transform;
        Assert.Equal(new[] { user.charName, selneRo.GameLogic.UILogic.UIStringHelper.GetUIStringInfo(846) + 1 },
            new[] { pick.Find("Friend0/Item/Name").GetComponent<UILabel>().text, pick.Find("Enemy0/Item/Name").GetComponent<UILabel>().text });

        // The battle given up (the score board's detail panel), its end panel's go-on: one more battle in the player's
        // data, whose count opens the modes.
        JobsHudGiveUpTests.GiveUp(hero).Find("nextButton").gameObject.SendMessage("OnClick");
        Assert.True(HallLogin.RunUntil(() => user.charBattleTimes == battles + 1), "battles " + battles + " -> " + user.charBattleTimes);
        Assert.Empty(Engine.Exceptions);
    }
}

// A hero clicked on the 1v1's ban-pick but not locked when the picks' time runs out (made 2 s) is the
// player's hero in the battle.
public class JobsMatchPickTimeoutTests : JobsMatchBase, IClassFixture<HallLogin>
{
    public JobsMatchPickTimeoutTests(HallLogin login) : base(login)
    {
        lock (login.Stand.Sync) login.Stand.World.Section("banPick")["selectSeconds"] = 2;
    }

    [Fact]
    public void PickClickedButNotLockedWhenItsTimeRunsOutIsTheBattlesHero()
    {
        TestScene.HallPlay().Find("objModeCenter/Mode_1v1").gameObject.SendMessage("OnClick");
        TestScene.ClickBanPick(BanGlobalState.InBan, heroes => 101);
        TestScene.ClickBanPick(BanGlobalState.InSelect, heroes => 102, false);
        Assert.Equal(102, TestScene.ReadyToBattle().staticData.RoleID);
        Assert.Empty(Engine.Exceptions);
    }
}

// Skin 10101, bought on the hero page (its skin page), then picked on the 1v1's ban-pick skin list (its click
// centres it, and the list's largest item is the pick, told to the game server), is kept for the player's seat; the hero's
// own skin 10100 clicked after it is picked back and is his hero's skin in the battle, as the combat server's
// start tells his seat. Weapon 50101, bought on its weapon page and clicked in the ban-pick's weapon list, is his seat's
// weapon in the battle; clicked for hero 102, who shares it, in the plain hero select's (training against the computer),
// the game server keeps it for 102, and it is 102's seat's weapon there.
public class JobsMatchSkinTests : JobsMatchBase, IClassFixture<HallLogin>
{
    readonly GameObject m_keeper = TestScene.LevelLoaderKeeper();
    readonly GameServer.Server m_stand;

    public JobsMatchSkinTests(HallLogin login) : base(login)
    {
        m_stand = login.Stand;
    }

    public override void Dispose()
    {
        UnityEngine.Object.DestroyImmediate(m_keeper);
        base.Dispose();
    }

    [Fact]
    public void ASkinBoughtAndPickedBeforeTheBattleIsTheHerosSkinInIt()
    {
        var ui = PlayerUIManager.UIManager.Instance;
        TestScene.ClearMenuClick();
        ui.GetPanelWithType<HeroStarPanel>().GetComponentInChildren<HeroStarItem>().gameObject.SendMessage("OnClick");
        Assert.True(HallLogin.RunUntil(() => ui.GetPanelWithType<HeroManagePanel>() != null && ui.GetPanelWithType<HeroManagePanel>().IsShow));
        Engine.Run(2);
        Transform page = ui.GetPanelWithType<HeroManagePanel>().transform;
        page.Find("Left/4").gameObject.SendMessage("OnClick");
        HeroSkinManageItem row = null;
        Assert.True(HallLogin.RunUntil(() => (row = ui.GetPanelWithType<HeroSkinManagePanel>()?.GetComponentsInChildren<HeroSkinManageItem>().FirstOrDefault(r => r.CurHeroSkinId == 10101)) != null));
        row.transform.Find("PriceInfo/CanBuyRoot/Bg").gameObject.SendMessage("OnClick");
        Assert.True(HallLogin.RunUntil(() => ui.GetPanelWithType<StoreBuyConfirmPanel>() != null && ui.GetPanelWithType<StoreBuyConfirmPanel>().IsShow));
        Engine.Run(2);
        ui.GetPanelWithType<StoreBuyConfirmPanel>().objBuyButton_2.SendMessage("OnClick");
        Assert.True(HallLogin.RunUntil(() => selneRo.GameLogic.Store.UserItemOwnStateMgr.GetInstance().GetItemOwnState(selneRo.Project.Assets.Scripts.DataManager.Stroe.StoreItem.BelongingType.HeroSkin, 10101)));
        page.Find("Left/2").gameObject.SendMessage("OnClick");
        HeroWeaponManageItem weaponRow = null;
        Assert.True(HallLogin.RunUntil(() => (weaponRow = ui.GetPanelWithType<HeroWeaponManagePanel>()?.GetComponentsInChildren<HeroWeaponManageItem>().FirstOrDefault(r => r.CurHeroWeaponId == 50101)) != null));
        weaponRow.transform.Find("ScaleRoot/PriceInfo/CanBuyRoot/BuyButton").gameObject.SendMessage("OnClick");
        Engine.Run(2);
        ui.GetPanelWithType<StoreBuyConfirmPanel>().objBuyButton_1.SendMessage("OnClick");
        Assert.True(HallLogin.RunUntil(() => selneRo.GameLogic.Store.UserItemOwnStateMgr.GetInstance().GetItemOwnState(selneRo.Project.Assets.Scripts.DataManager.Stroe.StoreItem.BelongingType.WEAPON, 50101)));
        page.Find("Anchor_TopRight/Button_Return").gameObject.SendMessage("OnClick");

        TestScene.HallPlay().Find("objModeCenter/Mode_1v1").gameObject.SendMessage("OnClick");
        TestScene.ClickBanPick(BanGlobalState.InBan, heroes => heroes.Find(h => h != 101));
        TestScene.ClickBanPick(BanGlobalState.InSelect, heroes => 101);
        BanSkinItem skin = null;
        Assert.True(HallLogin.RunUntil(() => (skin = ui.GetPanelWithType<BanHeroAvatarPanel>()?.GetComponentsInChildren<BanSkinItem>().FirstOrDefault(i => i.CurHeroSkinId == 10101)) != null));
        skin.gameObject.SendMessage("OnClick");
        // The game server keeps the pick for the seat (before the ready, as a user's pause between the clicks gives it).
        Func<int, bool> worn = k => { lock (m_stand.Sync) return m_stand.Sessions(GameServer.ServerKind.Game).Exists(s => s.Values.TryGetValue("heroSkin", out object held) && (int)held == k); };
        Assert.True(HallLogin.RunUntil(() => worn(10101)));
        ui.GetPanelWithType<BanHeroAvatarPanel>().GetComponentsInChildren<BanSkinItem>().First(i => i.CurHeroSkinId == 10100).gameObject.SendMessage("OnClick");
        Assert.True(HallLogin.RunUntil(() => worn(10100)));
        // Each of 101's rows, his own (10100, 50100) or bought (10101, 50101), shows no Buy and no price.
        Transform avatars = ui.GetPanelWithType<BanHeroAvatarPanel>().transform;
        var rows = avatars.GetComponentsInChildren<BanSkinItem>().Select(i => i.priceDisplay).Concat(avatars.GetComponentsInChildren<BanWeaponItem>().Select(i => i.priceDisplay)).ToList();
        Assert.Equal(4, rows.Count);
        Assert.All(rows, r => Assert.Equal("", JobsStoreTests.Shown(r)));
        // The weapon bought, clicked in the ban-pick's weapon list: the game server keeps it for the hero.
        Func<int, int, bool> kept = (h, w) => { lock (m_stand.Sync) return m_stand.Sessions(GameServer.ServerKind.Game).Exists(s => s.Account != null && GameServer.OwnState.Int(GameServer.OwnState.Own(s, "weapons")["heroWeapons"], h.ToString()) == w); };
        ui.GetPanelWithType<BanHeroAvatarPanel>().GetComponentsInChildren<BanWeaponItem>().First(i => i.CurHeroWeaponId == 50101).gameObject.SendMessage("OnClick");
        Assert.True(HallLogin.RunUntil(() => kept(101, 50101)));
        DynamicCharactor hero = TestScene.ReadyToBattle();
        Assert.Equal(101, hero.staticData.RoleID);
        var seat = TSingleton<CombatDataRemoteManager>.GetInstance().GetCombatChar(TSingleton<UserData>.GetInstance().charId).combatHero;
        Assert.Equal(10100, seat.heroSkin_id);
        Assert.Equal(50101, seat.useWeaponID);

        JobsHudGiveUpTests.GiveUp(hero).Find("backButton").gameObject.SendMessage("OnClick");
        Assert.True(TestScene.BackInHall());
        TestScene.HallPlay().Find("objModeCenter/Mode_PVE").gameObject.SendMessage("OnClick");
        Assert.True(HallLogin.RunUntil(() => ui.GetPanelWithType<PVEPanel>() != null && ui.GetPanelWithType<PVEPanel>().IsShow));
        ui.GetPanelWithType<PVEPanel>().transform.Find("Mode_Training").gameObject.SendMessage("OnClick");
        PickInHeroSelect(102);
        // Its avatar screen keeps the hero's own weapon till the bought one is clicked.
        HeroWeaponItem weapon = null;
        Assert.True(HallLogin.RunUntil(() => (weapon = ui.GetPanelWithType<SelectHeroAvatarPanel>()?.GetComponentsInChildren<HeroWeaponItem>().FirstOrDefault(i => i.CurHeroWeaponId == 50101)) != null && kept(102, 50200)));
        weapon.gameObject.SendMessage("OnClick");
        Assert.True(HallLogin.RunUntil(() => kept(102, 50101)), "50101 not kept for 102");
        TestScene.ReadyToBattle();
        Assert.Equal(50101, TSingleton<CombatDataRemoteManager>.GetInstance().GetCombatChar(TSingleton<UserData>.GetInstance().charId).combatHero.useWeaponID);
        Assert.Empty(Engine.Exceptions);
    }
}

// A room made by clicks (the play screen's rooms button, the list's create button, a name, a password and 3v3) opens
// the room screen with its maker seated; he moves to the other team's seat; its start makes the match, whose plain hero
// select and ready panel's ready lead to the battle with the hero picked, on the team he chose.
public class JobsMatchRoomTests : JobsMatchBase, IClassFixture<HallLogin>
{
    public JobsMatchRoomTests(HallLogin login) : base(login)
    {
    }

    [Fact]
    public void MadeRoomSeatsItsMakerAndItsStartLeadsToTheBattle()
    {
        Transform room = MakeRoom("Button_3V3", "Blue", "pw1");
        Assert.True(room.gameObject.activeInHierarchy);
        Assert.Equal(TSingleton<selneRo.GameLogic.GameHallLogic.RoomSystem.RoomSystem>.GetInstance().CurrentRoom.RoomInfo.RoomID.ToString(),
            room.Find("lbRoomID").GetComponent<UILabel>().text);
        Assert.True(room.Find("Animation/Seats/0_0/HasPlayer").gameObject.activeSelf);
        Assert.EndsWith(TSingleton<UserData>.GetInstance().charName, room.Find("Animation/Seats/0_0/HasPlayer/Name").GetComponent<UILabel>().text);

        // The other team's empty seat clicked: I move there, and the match seats me on that side (the battle's team 2).
        room.Find("Animation/Seats/1_1").gameObject.SendMessage("OnClick");
        Assert.True(HallLogin.RunUntil(() => room.Find("Animation/Seats/1_1/HasPlayer").gameObject.activeSelf));

        // The 3v3's plain hero select; the hero picked there is the player's in the battle.
        room.Find("objStartGameBtn").gameObject.SendMessage("OnClick");
        PickInHeroSelect(102);
        // The loading shows the battle's teams, mine on the left: my name and flag, the robots by name.
        DynamicCharactor hero = TestScene.ReadyToBattle(loading =>
        {
            Assert.Equal(new[] { TSingleton<UserData>.GetInstance().charName, "Robot", "Robot" }, LoadingNames(loading, "Player"));
            Assert.Equal(new[] { "Robot", "Robot", "Robot" }, LoadingNames(loading, "Enemy"));
            Assert.True(loading.Find("Animation/Player/Slot0/Country").gameObject.activeSelf);
        });
        Assert.Equal(102, hero.staticData.RoleID);
        Assert.Equal(2, hero.TeamID);
        // The ready panel's ready marked the player in the combat server's prepare list.
        Assert.True(TSingleton<selneRo.GameLogic.GameHallLogic.PreBattle.PreBattlePrepareSystem>.GetInstance().GetCharInfo(TSingleton<UserData>.GetInstance().charId).IsPrepared);
        Assert.Equal(GameState.battle, TSingleton<GameStateManager>.GetInstance().CurrentState);
        Assert.Empty(Engine.Exceptions);
    }
}

// A 3v3 room's maker on the other team's seat (the battle's team 2), its hero select and its battle given up: the
// end panel's left rows are his side's (he first, then his teammates), the right ones the other team's, each with its
// player's name and hero.
public class JobsMatchRoomEndTests : JobsMatchBase, IClassFixture<HallLogin>
{
    public JobsMatchRoomEndTests(HallLogin login) : base(login)
    {
    }

    [Fact]
    public void EndPanelsRowsStandOnTheirTeamsSides()
    {
        Transform room = MakeRoom("Button_3V3", "Red", string.Empty);
        room.Find("Animation/Seats/1_0").gameObject.SendMessage("OnClick");
        Assert.True(HallLogin.RunUntil(() => room.Find("Animation/Seats/1_0/HasPlayer").gameObject.activeSelf));
        room.Find("objStartGameBtn").gameObject.SendMessage("OnClick");
        PickInHeroSelect(102);
        DynamicCharactor hero = TestScene.ReadyToBattle();
        Assert.Equal(2, hero.TeamID);

        var ui = PlayerUIManager.UIManager.Instance;
        GameObject.Find("BattleView").transform.Find("StaticRoot/TeamScore_1/bg").gameObject.SendMessage("OnClick");
        ui.GetPanelWithType<DetailInfoTipPanel>().transform.Find("Button_GiveUp").gameObject.SendMessage("OnClick");
        Transform end = null;
        Assert.True(HallLogin.RunUntil(() => (end = ui.GetPanelWithType<BattleEndPanel>()?.transform) != null
            && end.Find("playerItems7").GetComponent<BattleEndItem_UI>().CurrentCharactor != null));
        Transform[] left = { end.Find("playerItems"), end.Find("playerItems1"), end.Find("playerItems2") };
        Transform[] right = { end.Find("playerItems5"), end.Find("playerItems6"), end.Find("playerItems7") };
        Func<Transform, DynamicCharactor> unit = row => row.GetComponent<BattleEndItem_UI>().CurrentCharactor;
        Func<Transform, string> label = row => row.GetComponent<UILabel>().text;
        Assert.Same(hero, unit(left[0]));
        Assert.Equal(new[] { 2, 2, 2, 1, 1, 1 }, left.Concat(right).Select(row => unit(row).TeamID));
        Assert.Equal(6, left.Concat(right).Select(unit).Distinct().Count());
        Assert.Equal(new[] { TSingleton<UserData>.GetInstance().charName, "Robot", "Robot", "Robot", "Robot", "Robot" },
            left.Concat(right).Select(row => label(row.Find("CharName"))));
        Assert.Equal(left.Concat(right).Select(row => unit(row).staticData.Name), left.Concat(right).Select(row => label(row.Find("HeroName"))));
        Assert.Empty(Engine.Exceptions);
    }
}

// A 5v5 room's ban-pick: the player's ban (its prompt and confirm on his turn), a pick of the banned hero refused,
// another hero's pick locked (the pick's prompt and confirm while he may pick; the confirm gone once locked), then the
// ready panel and the battle with that hero.
public class JobsMatchFiveRoomTests : JobsMatchBase, IClassFixture<HallLogin>
{
    public JobsMatchFiveRoomTests(HallLogin login) : base(login)
    {
    }

    [Fact]
    public void FiveRoomsBanPickRefusesTheBannedHeroAndLeadsToTheBattle()
    {
        var ui = PlayerUIManager.UIManager.Instance;
        var states = TSingleton<BanSelHeroModel>.GetInstance().GetStateMgr();
        BanTipsDisplay tips = null;
        bool MyTurn(BanGlobalState phase) => HallLogin.RunUntil(() => states.CurrentGlobalState == phase && states.CurrentSelfState == BanSelfState.OP
            && (tips = ui.GetPanelWithType<BanSelHeroPanel>()?.GetComponentInChildren<BanTipsDisplay>()) != null);
        MakeRoom("Button_5V5", "Five", string.Empty).Find("objStartGameBtn").gameObject.SendMessage("OnClick");
        // My ban turn: the ban's time, my side's ban prompt and the confirm button.
        Assert.True(MyTurn(BanGlobalState.InBan));
        Assert.True(HallLogin.RunUntil(() => tips.objTopTime.activeSelf && tips.objFriendBanTips.activeSelf && tips.objConfirmBtn.activeSelf));
        Assert.False(tips.objEnemyBanTips.activeSelf);
        TestScene.ClickBanPick(BanGlobalState.InBan, heroes => 102);
        // The picks: the pick prompt and the confirm button while I may pick.
        Assert.True(MyTurn(BanGlobalState.InSelect));
        Assert.True(HallLogin.RunUntil(() => tips.objSelectTips.activeSelf && tips.objConfirmBtn.activeSelf && !tips.objFriendBanTips.activeSelf));
        TestScene.ClickBanPick(BanGlobalState.InSelect, heroes => 102);
        // Refused, the pick is still open: the next one is taken, and locked, the confirm button goes.
        TestScene.ClickBanPick(BanGlobalState.InSelect, heroes => 101);
        Assert.True(HallLogin.RunUntil(() => !tips.objConfirmBtn.activeSelf));
        Assert.Equal(101, TestScene.ReadyToBattle().staticData.RoleID);
        Assert.Equal(new[] { 102 }, TSingleton<BanSelHeroModel>.GetInstance().AllBanList.Value.ToArray());
        // The robots take heroes no one holds, none banned; the ten seats outnumber the heroes, so at last those their
        // team doesn't.
        foreach (int team in new[] { 1, 2 })
        {
            Assert.True(TSingleton<CombatDataRemoteManager>.GetInstance().GetTeamInfo(team, out CombatTeamInfo info));
            Assert.Equal(5, info.teamCharList.Select(c => (int)c.combatHero.hero_id).Distinct().Count());
            Assert.DoesNotContain(102, info.teamCharList.Select(c => (int)c.combatHero.hero_id));
        }
        Assert.Empty(Engine.Exceptions);
    }
}

// A locked room of the list (the stand-in's seeded one) joined with a wrong password shows the refusal's message;
// joined with the right one, its host is named on his seat, a joiner's ready shows on his seat, and his leave goes back to
// the room list.
public class JobsMatchRoomPasswordTests : JobsMatchBase, IClassFixture<HallLogin>
{
    public JobsMatchRoomPasswordTests(HallLogin login) : base(login)
    {
    }

    [Fact]
    public void LockedRoomRefusesAWrongPasswordAndShowsAJoinersReadyUntilHeLeaves()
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

        // The right one seats me, a joiner, in its other team; my ready is shown on my seat, and the leave's confirm goes
        // back to the room list.
        locked.gameObject.SendMessage("OnClick");
        Engine.Run(2);
        password = ui.GetPanelWithType<InputPanel>().GetComponentInChildren<UIInput>();
        password.value = "secret";
        password.Submit();
        Assert.True(HallLogin.RunUntil(() => TSingleton<GameStateManager>.GetInstance().CurrentState == GameState.customRoom));
        Transform room = ui.GetPanelWithType<CustomRoomPanel>().transform;
        // Its host, the seeded player (no account), is named on his seat.
        Assert.EndsWith("Kestrel", room.Find("Animation/Seats/0_0/HasPlayer/Name").GetComponent<UILabel>().text);
        GameObject ready = room.Find("Animation/Seats/1_0/HasPlayer/Ready").gameObject;
        Assert.False(ready.activeSelf);
        room.Find("objReadyBtn/ReadyButton").gameObject.SendMessage("OnClick");
        Assert.True(HallLogin.RunUntil(() => ready.activeSelf));
        room.Find("objCloseBtn").gameObject.SendMessage("OnClick");
        ui.GetPanelWithType<MessageCheckPanel>().transform.Find("OkButton").gameObject.SendMessage("OnClick");
        Assert.True(HallLogin.RunUntil(() => TSingleton<GameStateManager>.GetInstance().CurrentState == GameState.roomList));
        Assert.True(ui.GetPanelWithType<RoomListPanel>().IsShow);
        Assert.False(room.gameObject.activeInHierarchy);
    }
}

// The hall's inscription button, its prepare page: the shop's first tab lists the items of the build kind's shop;
// the build's edit, two items clicked, its ok set the build of the hero shown on both sides (the client's and the game
// server's); the kind menu's row of a kind with no label of its own chooses that kind.
public class JobsMatchPresetTests : JobsMatchBase, IClassFixture<HallLogin>
{
    readonly HallLogin m_login;

    public JobsMatchPresetTests(HallLogin login) : base(login)
    {
        m_login = login;
    }

    [Fact]
    public void PrepareShopTabListsItemsAndAnEditedBuildIsSetOnBothSides()
    {
        var ui = PlayerUIManager.UIManager.Instance;
        TestScene.HallOpen<GemMainPanel>("Panel/Left/Button_Hero").transform.Find("Anchor_Left/Menu/Button_Prepare").gameObject.SendMessage("OnClick");
        PrepareBattleManager builds = TSingleton<PrepareBattleManager>.GetInstance();
        Transform page = null;
        Assert.True(HallLogin.RunUntil(() => ui.GetPanelWithType<PrepareBattlePanel>() != null && builds.GetKeyList().Count > 0
            && (page = ui.GetPanelWithType<PrepareBattlePanel>().transform).Find("Bag/HeroList/root").childCount > 0));
        page.Find("Left/Menu/0").gameObject.SendMessage("OnClick");
        Assert.Equal(new[] { 1001, 1030, -1, 1002, 1003, -1 }, page.Find("scrollView").GetComponentsInChildren<PrepareBattleShopSlotDisplay>(true).Select(s => s.ItemID));
        Assert.True(page.Find("scrollView/0/1/Item").gameObject.activeSelf);

        // The build of the hero shown (the seeded default: 1001, 1002), edited: the clicked items fill its free slots.
        page.Find("Bag/Edit").gameObject.SendMessage("OnClick");
        page.Find("scrollView/0/1/Item").gameObject.SendMessage("OnClick");
        page.Find("scrollView/1/1/Item").gameObject.SendMessage("OnClick");
        page.Find("Bag/Ok").gameObject.SendMessage("OnClick");
        int[] expected = { 1001, 1002, 1030, 1003, 0, 0 };
        Assert.True(HallLogin.RunUntil(() => builds.GetBattleRecommendEquipmentByTypeAndHeroId(builds.PrepareBattleRecomendType, 101).BagItems.SequenceEqual(expected)));
        lock (m_login.Stand.Sync)
        {
            LitJson.JsonData kept = m_login.Stand.Sessions(GameServer.ServerKind.Game).Find(s => s.Account != null).Account.Player["prepareEquip"][0]["builds"][0];
            Assert.Equal(101, (int)kept["heroId"]);
            Assert.Equal(expected, Enumerable.Range(0, kept["items"].Count).Select(i => (int)kept["items"][i]));
        }

        // Kinds listed again as the level kind and a hero battle kind on map 2, which has no label of its own and is
        // shown under the popular kind's: its row chooses the hero battle kind and its map.
        lock (m_login.Stand.Sync)
        {
            LitJson.JsonData kinds = m_login.Stand.Sessions(GameServer.ServerKind.Game).Find(s => s.Account != null).Account.Player["prepareEquip"];
            kinds[0]["type"] = (int)PrepareBattleRecomendType.Level;
            kinds.Add(LitJson.JsonMapper.ToObject("{\"type\":" + (int)PrepareBattleRecomendType.HeroBattle + ",\"mapId\":2,\"builds\":[],\"defaults\":[]}"));
        }
        builds.ReqPrepareBattleEquitmentList();
        Transform rows = page.Find("PopupList/PopupMenuPanel/Root");
        Assert.True(HallLogin.RunUntil(() => builds.GetKeyList().Count == 2 && rows.childCount == 2));
        rows.GetChild(1).gameObject.SendMessage("OnClick");
        Assert.Equal(PrepareBattleRecomendType.HeroBattle, builds.PrepareBattleRecomendType);
        Assert.Equal(2, builds.GetSerMapIdByMapType(builds.PrepareBattleRecomendType));
        Assert.Empty(Engine.Exceptions);
    }
}

// The play screen's PVE button opens the PVE menu, whose training against the computer asks the game server for a
// match of the training map (not the tutorial's, map mode 0) and, through its plain hero select, leads to its battle
// with the hero picked.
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
        // Its plain hero select; the hero picked there is the player's in the battle.
        PickInHeroSelect(102);
        // Its avatar screen: the unowned weapon's row shows its Buy and prices, the owned skin's and weapon's none.
        HeroWeaponItem[] weapons = null;
        Assert.True(HallLogin.RunUntil(() => (weapons = ui.GetPanelWithType<SelectHeroAvatarPanel>()?.GetComponentsInChildren<HeroWeaponItem>())?.Length > 1));
        Assert.Equal("Buy 100 2000", JobsStoreTests.Shown(weapons.First(i => i.CurHeroWeaponId == 50101).priceDisplay));
        Assert.Equal("", JobsStoreTests.Shown(weapons.First(i => i.CurHeroWeaponId == 50200).priceDisplay));
        Assert.Equal("", JobsStoreTests.Shown(ui.GetPanelWithType<SelectHeroAvatarPanel>().GetComponentsInChildren<HeroSkinItem>().First(i => i.CurHeroSkinId == 10200).priceDisplay));
        // Its loading shows me (name, flag, my hero's name and picture) and the computer's robot.
        Assert.Equal(102, TestScene.ReadyToBattle(loading =>
        {
            Assert.Equal(new[] { TSingleton<UserData>.GetInstance().charName }, LoadingNames(loading, "Player"));
            Assert.Equal(selneRo.Project.Assets.Scripts.DataManager.CharactorData.DynamicCharactorDataMgr.Instance.GetData(102).Name,
                loading.Find("Animation/Player/Slot0/HeroName").GetComponent<UILabel>().text);
            Assert.NotNull(loading.Find("Animation/Player/Slot0/HeroPic").GetComponent<UITexture>().mainTexture);
            Assert.Equal(new[] { "Robot" }, LoadingNames(loading, "Enemy"));
            Assert.True(loading.Find("Animation/Player/Slot0/Country").gameObject.activeSelf);
        }).staticData.RoleID);
        Assert.Equal(GameState.battle, TSingleton<GameStateManager>.GetInstance().CurrentState);
        Assert.Empty(Engine.Exceptions);
    }
}

// The play screen's LAN button opens the LAN rooms, whose create page (a name typed, 3v3) hosts the room on the
// device's Wi-Fi link: the bridge is told the room's name, its size and to create it; the room's page seats both
// teams, and its return goes back to the room list.
public class JobsMatchLanTests : JobsMatchBase, IClassFixture<HallLogin>
{
    public JobsMatchLanTests(HallLogin login) : base(login)
    {
    }

    [Fact]
    public void LanRoomMadeOnTheWifiLinkSeatsBothTeamsAndItsReturnGoesBackToTheList()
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

            // The room's page: a seat a player of both teams, mine taken; its return goes back to the room list.
            LanCustomRoomPanel room = null;
            Assert.True(HallLogin.RunUntil(() => (room = lan.GetComponentInChildren<LanCustomRoomPanel>()) != null && room.PlayItems.Length == 6 && room.PlayItems[0] != null));
            Assert.All(room.PlayItems, seat => Assert.NotNull(seat));
            Assert.True(room.PlayItems[0].gameObject.activeSelf);
            // A second player joins on seat 2: a first click on his seat only picks him (no move is sent, nothing throws).
            NearDataRev.Instance.SendMessage("ReceiveGroupMessage", "{\"op\":\"join\",\"mac\":\"02:00:00:00:00:02\",\"id\":900002,\"name\":\"Heron\",\"head\":1,\"pos\":2,\"ready\":false}");
            Assert.True(room.PlayItems[1].gameObject.activeSelf);
            room.PlayItems[1].transform.parent.gameObject.SendMessage("OnClick");
            lock (calls) Assert.DoesNotContain(calls, c => c.Contains("\"move\""));
            Assert.Empty(Engine.Exceptions);
            room.transform.Find("objCloseBtn").gameObject.SendMessage("OnClick");
            Assert.True(HallLogin.RunUntil(() => lan.GetComponentInChildren<LanRoomPanel>() != null));
            Assert.Null(lan.GetComponentInChildren<LanCustomRoomPanel>());
            Assert.Empty(Engine.Exceptions);
        }
        finally
        {
            AndroidJavaObject.Called -= record;
            selneRo.Others.ZapyaAndroid.Instance.m_LanImp = null;
            NearDataRev.Instance = null;
        }
    }
}

// A friend invited to my team from the profile's friend list (his row's invite, the group
// mode's 2v2) reaches the stand-in, and his answer shows him in the team-up screen's second place; his ready is told to
// me, and my start asks for the team's match, which is found and goes through its hero select to the battle, the friend
// on my side. Leaving the team by its return's confirm goes back to the
// hall; the friend then invites me to his team, and his invite agreed from the hall's invite messages puts me in it; my
// ready there leads through his start to the battle, he on my side; his team of the 3v3 plays a 3v3.
// After the team's battle, given up and left for the hall, a 2v2 team with another friend opens its screen as the first
// did and plays him.
public class JobsMatchTeamTests : JobsMatchBase, IClassFixture<HallLogin>
{
    readonly GameObject m_keeper = TestScene.LevelLoaderKeeper();
    readonly HallLogin m_login;

    public JobsMatchTeamTests(HallLogin login) : base(login)
    {
        m_login = login;
    }

    public override void Dispose()
    {
        UnityEngine.Object.DestroyImmediate(m_keeper);
        base.Dispose();
    }

    /// <summary>Hall > profile > friends > the friend's invite (that one's, else the first's) > the group mode's size (2V2, 5V5):
    /// the team-up screen with the friend in its second place.</summary>
    internal static GroupInvitePanel TeamWithFriend(string size = "2V2", string friend = null)
    {
        var ui = PlayerUIManager.UIManager.Instance;
        GameObject userInfo = ui.GetPanelWithType<MenuPanel>().transform.Find("Panel/Left/Button_UserInfo").gameObject;
        TestScene.ClearMenuClick();
        Assert.True(HallLogin.RunUntil(() =>
        {
            if (ui.GetPanelWithType<CharInfoMainPanel>() != null) return true;
            userInfo.SendMessage("OnClick");
            return false;
        }));
        ui.GetPanelWithType<CharInfoMainPanel>().transform.Find("Left/Button_Friend").gameObject.SendMessage("OnClick");
        MyFriendItem row = null;
        Assert.True(HallLogin.RunUntil(() => (row = UnityEngine.Object.FindObjectsOfType<MyFriendItem>().FirstOrDefault(r => r.gameObject.activeInHierarchy
            && (friend == null || r.transform.Find("Label_Name").GetComponent<UILabel>().text == friend))) != null));
        // The group mode page shows only for a friend's invite. A row is clicked a frame after it shows, as a user can: a
        // row finds its list in its Start, and till then its invite does nothing (the friends the client already holds,
        // as after a battle, show their rows in the frame the screen opens).
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<GroupModePanel>().Where(p => p.gameObject.activeInHierarchy));
        Engine.Run(1);
        row.transform.Find("UIWidget/InviteButton").gameObject.SendMessage("OnClick");
        // The group mode page is the friends screen's own part.
        GroupModePanel modes = null;
        Assert.True(HallLogin.RunUntil(() => (modes = UnityEngine.Object.FindObjectsOfType<GroupModePanel>().FirstOrDefault(p => p.gameObject.activeInHierarchy)) != null));
        modes.transform.Find("Button_" + size).gameObject.SendMessage("OnClick");

        Assert.True(HallLogin.RunUntil(() => TSingleton<GameStateManager>.GetInstance().CurrentState == GameState.groupInvite));
        friend ??= Friend();
        GroupInvitePanel team = ui.GetPanelWithType<GroupInvitePanel>();
        Assert.True(HallLogin.RunUntil(() => team.transform.Find("Player/" + size.ToLower() + "/1/Name").GetComponent<UILabel>().text == friend));
        return team;
    }

    /// <summary>The team-up screen with the friend (TeamWithFriend), once he is ready, and my ready clicked.</summary>
    internal static GroupInvitePanel ReadyInTeamWithFriend(string size = "2V2", string friend = null)
    {
        GroupInvitePanel team = TeamWithFriend(size, friend);
        Assert.True(HallLogin.RunUntil(() => team.transform.Find("Player/" + size.ToLower() + "/1/State/objReady").gameObject.activeSelf));
        team.transform.Find("ReadyButton").gameObject.SendMessage("OnClick");
        return team;
    }

    /// <summary>The name of the friend the profile's list shows first.</summary>
    internal static string Friend()
    {
        return TSingleton<selneRo.Project.Assets.Scripts.GameLogic.FriendSystem.FriendSystem>.GetInstance().FriendList[0].FriendName;
    }

    [Fact]
    public void InvitedFriendsReadyLetsTheOwnersStartFindTheTeamsMatchAndItsBattle()
    {
        GroupInvitePanel team = ReadyInTeamWithFriend();
        Assert.True(HallLogin.RunUntil(() => !team.gameObject.activeSelf));
        GameObject wait = PlayerUIManager.UIManager.Instance.GetPanelWithType<MenuPanel>().transform.Find("Panel/Left/Button_Wait").gameObject;
        Assert.True(HallLogin.RunUntil(() => wait.activeSelf));
        Assert.True(HallLogin.RunUntil(() => TSingleton<selneRo.RemoteScript.DataMgr.RemoteDataMgr>.GetInstance().CombatTcp.Length > 0));
        Assert.Equal(CombatPlayerNumberMode.TWO_VS_TWO, TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode);
        Assert.Equal(CombatMapMode.ComBat2V2Map3, TSingleton<CombatDataRemoteManager>.GetInstance().MapMode);
        // The match's plain hero select; the hero picked there is mine in the battle, and the friend (a stand-in)
        // is on my side with his pick, the first of the team members' heroes.
        PickInHeroSelect(102);
        // The loading shows the friend beside me, with his flag.
        DynamicCharactor hero = TestScene.ReadyToBattle(loading =>
        {
            Assert.Equal(new[] { TSingleton<UserData>.GetInstance().charName, Friend() }, LoadingNames(loading, "Player"));
            Assert.True(loading.Find("Animation/Player/Slot1/Country").gameObject.activeSelf);
        });
        Assert.Equal(102, hero.staticData.RoleID);
        CombatDataRemoteManager combat = TSingleton<CombatDataRemoteManager>.GetInstance();
        Assert.Equal(TSingleton<selneRo.Project.Assets.Scripts.GameLogic.FriendSystem.FriendSystem>.GetInstance().FriendList[0].CharID,
            combat.GetComBatCharByHero(hero.TeamID, 101)?.charId);

        // The battle given up and left for the hall: a 2v2 team with Heron, made a friend (as the friends page's add does),
        // opens its team screen, and its battle has him beside me.
        JobsHudGiveUpTests.GiveUp(hero).Find("backButton").gameObject.SendMessage("OnClick");
        Assert.True(TestScene.BackInHall());
        lock (m_login.Stand.Sync) SocialClicks.Player(m_login)["friends"]["list"].Add(200004);
        ReadyInTeamWithFriend("2V2", "Heron");
        PickInHeroSelect(102);
        TestScene.ReadyToBattle(loading => Assert.Equal(new[] { TSingleton<UserData>.GetInstance().charName, "Heron" }, LoadingNames(loading, "Player")));
        Assert.Empty(Engine.Exceptions);
    }
}

// A 5v5 team with the friend; its ban-pick's seats (his with his name and flag, the other team's by
// number): once the picks are done his seat's swap button asks him to swap heroes, he agrees, and each has the other's
// hero, on the ban-pick screen and in the battle.
public class JobsMatchTeamSwapTests : JobsMatchBase, IClassFixture<HallLogin>
{
    public JobsMatchTeamSwapTests(HallLogin login) : base(login)
    {
    }

    [Fact]
    public void TeammatesSwapButtonAgreedSwapsOurHeroesForTheBattle()
    {
        JobsMatchTeamTests.ReadyInTeamWithFriend("5V5");

        // Two heroes exist: the friend's pick is one, mine the other, so my ban is none (its confirm, no hero chosen).
        var ui = PlayerUIManager.UIManager.Instance;
        BanSelHeroModel model = TSingleton<BanSelHeroModel>.GetInstance();
        Assert.True(HallLogin.RunUntil(() => ui.GetPanelWithType<BanSelHeroPanel>() != null && model.GetStateMgr().CurrentGlobalState == BanGlobalState.InBan
            && model.GetStateMgr().CurrentSelfState == BanSelfState.OP));
        Transform panel = ui.GetPanelWithType<BanSelHeroPanel>().transform;
        panel.Find("BanTips/ConfirmBtn").gameObject.SendMessage("OnClick");
        TestScene.ClickBanPick(BanGlobalState.InSelect, heroes => 102);
        Assert.True(HallLogin.RunUntil(() => model.GetStateMgr().CurrentGlobalState == BanGlobalState.Finish));

        BanPlayerInfo me = model.GetSelectInfo().GetSelfInfo();
        BanPlayerInfo mate = model.GetSelectInfo().GetPlayerInfo(TSingleton<selneRo.Project.Assets.Scripts.GameLogic.FriendSystem.FriendSystem>.GetInstance().FriendList[0].CharID);
        Assert.Equal(new[] { 102, 101 }, new[] { me.SelectHeroID, mate.SelectHeroID });
        // The pick list, shown anew for the pick phase, greys the hero the friend holds and not mine.
        Color Tint(int id) => panel.Find("objHeroListHideNode/ScrollView/heroItemRoot/" + TSingleton<SelectHeroSystem>.GetInstance()
            .HeroListView.SelectHeroList.IndexOf(id).ToString("D6")).GetComponent<BanSelHeroItem>().texHeroIcon.color;
        Assert.NotEqual(Color.white, Tint(101));
        Assert.Equal(Color.white, Tint(102));
        // The seats tell the match's players: the friend's name and flag, the other team's by seat number.
        Assert.Equal(new[] { JobsMatchTeamTests.Friend(), selneRo.GameLogic.UILogic.UIStringHelper.GetUIStringInfo(846) + 5 },
            new[] { panel.Find("Friend" + mate.SeatPosition + "/Item/Name").GetComponent<UILabel>().text, panel.Find("Enemy4/Item/Name").GetComponent<UILabel>().text });
        Assert.True(panel.Find("Friend" + mate.SeatPosition + "/Item/Country").gameObject.activeSelf);
        GameObject swap = panel.Find("Friend" + mate.SeatPosition + "/Item/ScaleRoot/swap").gameObject;
        Assert.True(HallLogin.RunUntil(() => swap.activeSelf));
        swap.SendMessage("OnClick");
        Assert.True(HallLogin.RunUntil(() => me.SelectHeroID == 101 && mate.SelectHeroID == 102));
        // My hero as the battle's skill buttons read it when they are made.
        Assert.Equal(101, TSingleton<UserData>.GetInstance().selectedheroList[0]);

        Assert.Equal(101, TestScene.ReadyToBattle().staticData.RoleID);
        Assert.Equal(102, (int)TSingleton<CombatDataRemoteManager>.GetInstance().GetCombatChar(mate.PlayerCharID).combatHero.hero_id);
        Assert.Empty(Engine.Exceptions);
    }
}

// A 5v5 team's ban of the friend's pick (his, locked when the match was found): his seat takes another
// hero, and no one of the battle, a robot or a player, plays the banned one.
public class JobsMatchTeamBanTests : JobsMatchBase, IClassFixture<HallLogin>
{
    public JobsMatchTeamBanTests(HallLogin login) : base(login)
    {
    }

    [Fact]
    public void HeroBannedIsPlayedByNoOneOfItsBattle()
    {
        JobsMatchTeamTests.ReadyInTeamWithFriend("5V5");
        TestScene.ClickBanPick(BanGlobalState.InBan, heroes => 101);
        TestScene.ClickBanPick(BanGlobalState.InSelect, heroes => 102);
        int his = TSingleton<selneRo.Project.Assets.Scripts.GameLogic.FriendSystem.FriendSystem>.GetInstance().FriendList[0].CharID;
        BanPlayerInfo mate = TSingleton<BanSelHeroModel>.GetInstance().GetSelectInfo().GetPlayerInfo(his);
        Assert.True(HallLogin.RunUntil(() => mate.SelectHeroID != 101 && mate.SelectHeroID != 0));

        Assert.Equal(102, TestScene.ReadyToBattle().staticData.RoleID);
        CombatDataRemoteManager combat = TSingleton<CombatDataRemoteManager>.GetInstance();
        Assert.Equal(mate.SelectHeroID, (int)combat.GetCombatChar(his).combatHero.hero_id);
        foreach (int side in new[] { 1, 2 })
        {
            Assert.True(combat.GetTeamInfo(side, out CombatTeamInfo info));
            Assert.DoesNotContain(101, info.teamCharList.Select(c => (int)c.combatHero.hero_id));
        }
        Assert.Empty(Engine.Exceptions);
    }
}

public class JobsMatchTeamLeaveTests : JobsMatchBase, IClassFixture<HallLogin>
{
    public JobsMatchTeamLeaveTests(HallLogin login) : base(login)
    {
    }

    [Fact]
    public void LeftTeamsFriendInvitesMeAndInHisTeamMyReadyLeadsToHisBattleBesideMe()
    {
        var ui = PlayerUIManager.UIManager.Instance;
        GroupInvitePanel team = JobsMatchTeamTests.TeamWithFriend("3V3");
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
        Assert.True(HallLogin.RunUntil(() => team.transform.Find("Player/3v3/0/Name").GetComponent<UILabel>().text == friend));
        Assert.Equal(TSingleton<UserData>.GetInstance().charName, team.transform.Find("Player/3v3/1/Name").GetComponent<UILabel>().text);
        Assert.False(TSingleton<GroupInviteDataMgr>.GetInstance().isOwner);
        Assert.Equal(UIHelper.getString(145), team.transform.Find("ReadyButton/Label").GetComponent<UILabel>().text);

        // My ready: his start (a stand-in's) finds the match; in its hero select his hero's row is grey, and its pick after
        // mine of 102 is refused: the row marked and the hero shown are 102 again, which the ready then locks, long
        // before the select's time; in the battle he is on my side with his, and a robot on his map's third seat.
        team.transform.Find("ReadyButton").gameObject.SendMessage("OnClick");
        int his = TSingleton<selneRo.Project.Assets.Scripts.GameLogic.FriendSystem.FriendSystem>.GetInstance().FriendList[0].CharID;
        PickInHeroSelect(102, false);
        PickInHeroSelect(101, false);
        Transform Row(int id) => ui.GetPanelWithType<SelectHeroPanel>().transform.Find("objHideRoot/HeroList/ScrollView/heroItemRoot/"
            + TSingleton<SelectHeroSystem>.GetInstance().HeroListView.SelectHeroList.IndexOf(id).ToString("D6"));
        Assert.True(HallLogin.RunUntil(() => TSingleton<SelectHeroSystem>.GetInstance().HeroSelection.CurClickHeroID.Value == 102));
        Assert.False(Row(101).Find("selectedBg").gameObject.activeSelf);
        Assert.True(Row(102).Find("selectedBg").gameObject.activeSelf);
        Assert.Equal(Color.gray, Row(101).Find("heroIcon").GetComponent<UITexture>().color);
        Assert.False(TSingleton<SelectHeroSystem>.GetInstance().PlayerSelectMgr.GetUserSeat().ConfirmState.Value);
        ui.GetPanelWithType<SelectHeroPanel>().transform.Find("objHideRoot/Ready/ReadyButton").gameObject.SendMessage("OnClick");
        DynamicCharactor hero = TestScene.ReadyToBattle(loading => Assert.Equal(new[] { TSingleton<UserData>.GetInstance().charName, friend, "Robot" },
            LoadingNames(loading, "Player")));
        Assert.Equal(102, hero.staticData.RoleID);
        Assert.Equal(his, TSingleton<CombatDataRemoteManager>.GetInstance().GetComBatCharByHero(hero.TeamID, 101)?.charId);
        Assert.Empty(Engine.Exceptions);
    }
}

// My corps' team room from my corps page (Tidewater joined from the corps ranking): its 3v3, its on-line
// members invited from its member list join and are ready, and the owner's start finds the team's match as the hall's does,
// through its hero select to the battle.
public class JobsMatchCorpsRoomTests : JobsMatchBase, IClassFixture<HallLogin>
{
    readonly GameObject m_keeper = TestScene.LevelLoaderKeeper();

    public JobsMatchCorpsRoomTests(HallLogin login) : base(login)
    {
    }

    public override void Dispose()
    {
        UnityEngine.Object.DestroyImmediate(m_keeper);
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
        // Its hero select, then the battle with the hero picked.
        PickInHeroSelect(102);
        DynamicCharactor hero = TestScene.ReadyToBattle();
        Assert.Equal(102, hero.staticData.RoleID);
        // Left for the hall (which drops this room), a 2v2 team shows the friend joined and ready.
        JobsHudGiveUpTests.GiveUp(hero).Find("backButton").gameObject.SendMessage("OnClick");
        Assert.True(TestScene.BackInHall());
        JobsMatchTeamTests.ReadyInTeamWithFriend();
        Assert.Empty(Engine.Exceptions);
    }
}
