// The league (the corps tournament): from the hall by clicks at the stand-in, a corps joined (its team's leader invites
// me), the hall's invite messages, the invite agreed: the league screen on my corps' team, whose tabs open their pages;
// the games tab's match row opens the sign-up page, which takes a co-captain's sign-up once five members hold the
// match's ticket (the stand-in's answer shows on the sign-up page, the games page and the match row).
using System.Linq;
using cybeZo;
using LitJson;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.UIScript;
using UnityEngine;
using Xunit;

public class JobsLeagueTests : IClassFixture<HallLogin>, System.IDisposable
{
    readonly HallLogin m_login;

    public JobsLeagueTests(HallLogin login)
    {
        m_login = login;
    }

    public void Dispose()
    {
        // The corps ranking's row leaves its jump back to the ranking, and the league stays the screen.
        TSingleton<UIJumpStateManager>.Destory();
        TSingleton<GameStateManager>.Destory();
    }

    static string[] Places(LeagueSelectPlayersPanel team)
    {
        Transform root = team.transform.Find("player3Root");
        return Enumerable.Range(0, root.childCount).Select(i => root.GetChild(i))
            .Select(p => p.Find("Have").gameObject.activeSelf ? p.Find("Have/Name").GetComponent<UILabel>().text : "").ToArray();
    }

    // Tidewater joined from the corps ranking, the leader of its spring league team invites me; the hall's invite
    // messages list his invite (a league stage's), agreed the league opens on the team (its places: the leader and me,
    // at the stand-in too), and each of its tabs opens its page (the talent tab a slot for each of the hero's talents); the summer
    // league's sign-up, short of tickets, then taken.
    [Fact]
    public void CorpsTeamInviteAgreedFromTheHallOpensTheLeagueOnTheTeam()
    {
        MenuPanel menu = SocialClicks.Hall();
        SocialClicks.JoinTidewater(menu);
        Assert.True(HallLogin.RunUntil(() => TSingleton<MsgInviteDataMgr>.GetInstance().m_listMsgInvite.Count == 1));
        SocialClicks.Click(SocialClicks.Shown<MenuPanel>(), "Panel/Right/Button_MsgInvite", 20);
        Transform invite = SocialClicks.Shown<MsgInvitePanel>().transform.Find("ComPanel/MsgList/Grid").GetChild(0);
        Assert.Equal("Marlin", invite.Find("Node/Label_Name").GetComponent<UILabel>().text);
        Assert.Equal("League stage 1", invite.Find("Node/Label_Invite").GetComponent<UILabel>().text);

        invite.Find("Node/Btn_Agree").gameObject.SendMessage("OnClick");
        LeagueSelectPlayersPanel team = null;
        Assert.True(HallLogin.RunUntil(() => (team = SocialClicks.Shown<LeagueSelectPlayersPanel>()) != null && Places(team)[1] != ""));
        Assert.Equal(GameState.league, TSingleton<GameStateManager>.GetInstance().CurrentState);
        Assert.Equal(new[] { "Marlin", TSingleton<UserData>.GetInstance().charName, "" }, Places(team));
        JsonData entry = m_login.Stand.World.Section("league")["entries"][0];
        Assert.Equal(new[] { 200002, TSingleton<UserData>.GetInstance().charId, 0 }, entry["players"].Cast<JsonData>().Select(j => (int)j));

        LeaguePanel league = SocialClicks.Shown<LeaguePanel>();
        SocialClicks.Click(league, "Menu/0", 30);
        Assert.NotNull(SocialClicks.Shown<LeagueGamesPanel>());
        SocialClicks.Click(league, "Menu/1", 30);
        Assert.NotNull(SocialClicks.Shown<GemManagePanel>());
        SocialClicks.Click(league, "Menu/2", 30);
        LeagueTalentPanel talents = SocialClicks.Shown<LeagueTalentPanel>();
        Assert.Equal(new[] { 10101, 10102, 10201, 10202 }, talents.GetComponentsInChildren<TalentItem>(true).Select(t => t.talentID));
        SocialClicks.Click(league, "Menu/3", 30);
        Assert.NotNull(SocialClicks.Shown<LeagueSelectPlayersPanel>());

        // The games tab's row: the summer league (match 2), which I hold a ticket for. Its sign-up page counts the
        // members holding one: I alone of Tidewater's five hold one of the five it needs, so it offers no sign-up.
        SocialClicks.Click(league, "Menu/0", 30);
        Transform row = SocialClicks.Shown<LeagueGamesPanel>().transform.Find("matchItems");
        // The row's button reads its match's state once the stand-in answers the row's ask (till then it reads what it
        // read before, or nothing).
        UILabel button = row.Find("Button_Apply/Label").GetComponent<UILabel>();
        Assert.True(HallLogin.RunUntil(() => row.GetComponent<LeagueMatchItem>().matchID == 2 && button.text == "报名"), "the row's button reads " + button.text);
        SocialClicks.Click(row, "Button_Apply");
        LeagueSignUpPanel signUp = null;
        Assert.True(HallLogin.RunUntil(() => (signUp = SocialClicks.Shown<LeagueSignUpPanel>()) != null && signUp.GetComponentsInChildren<LeagueSignUpItem>().Length == 5));
        Transform apply = signUp.transform.Find("LeagueSignUp/Apply/Animation");
        Assert.False(apply.Find("Button_Apply").gameObject.activeSelf);
        Assert.Equal("1/5", apply.Find("Apply_Off/LabelNum").GetComponent<UILabel>().text);
        SocialClicks.Click(apply, "TopRight/Button_Return", 30);
        Assert.Null(SocialClicks.Shown<LeagueSignUpPanel>());

        // Tidewater's other members get the ticket and Marlin makes me his co-captain (other players' doings, at the
        // stand-in): the page now counts five and the co-captain's sign-up is taken; the page locks its button, the games
        // page says so and the row offers the start.
        JsonData corps = m_login.Stand.World.Section("corps")["list"];
        foreach (JsonData member in corps[0]["members"])
        {
            if ((int)member["charID"] == TSingleton<UserData>.GetInstance().charId) member["status"] = 2;
            else member["tickets"] = JsonMapper.ToObject("[2]");
        }
        SocialClicks.Click(row, "Button_Apply");
        Assert.True(HallLogin.RunUntil(() => (signUp = SocialClicks.Shown<LeagueSignUpPanel>()) != null && apply.Find("Button_Apply").gameObject.activeSelf));
        Assert.Equal(5, signUp.GetComponentsInChildren<LeagueSignUpItem>().Length);
        Assert.All(signUp.GetComponentsInChildren<LeagueSignUpItem>(), r => Assert.Equal("[986330]Owned[-]", r.transform.Find("Status/Label").GetComponent<UILabel>().text));
        SocialClicks.Click(apply, "Button_Apply");
        Assert.True(HallLogin.RunUntil(() => SocialClicks.Message() != null));
        Assert.Equal("Signed up.", SocialClicks.Message().Split('|')[0]);
        Assert.False(apply.Find("Button_Apply").GetComponent<BoxCollider>().enabled);
        Assert.Equal("已报名", apply.Find("Button_Apply/Label").GetComponent<UILabel>().text);
        Assert.Equal("开始", row.Find("Button_Apply/Label").GetComponent<UILabel>().text);
        // The stand-in answers the appointment before it marks the entry (LeagueHandlers._OnSignUp), on its own thread.
        Assert.True(HallLogin.RunUntil(() => (int)m_login.Stand.World.Section("league")["entries"].Cast<JsonData>().Single(e => (int)e["matchID"] == 2)["corpsCheck"] == 2));
        Assert.Empty(Engine.Exceptions);
    }
}
