// B15 league (the corps tournament): from the hall by clicks at the stand-in, a corps joined (its team's leader invites
// me), the hall's invite messages, the invite agreed: the league screen on my corps' team, whose tabs open their pages.
// The sign-up (the captain's appointment) is answered on the sign-up page, the games page and the match row.
using System.Collections.Generic;
using System.Linq;
using cybeZo;
using LitJson;
using PlayerUIManager;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.GameLogic.Others.LeagueSystem;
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

    // B15: Tidewater joined from the corps ranking, the leader of its spring league team invites me; the hall's invite
    // messages list his invite, agreed the league opens on the team (its places: the leader and me, at the stand-in
    // too), and each of its tabs opens its page (the talent tab a slot for each of the hero's talents).
    [Fact]
    public void CorpsTeamInviteAgreedFromTheHallOpensTheLeagueOnTheTeam()
    {
        MenuPanel menu = SocialClicks.Hall();
        SocialClicks.JoinTidewater(menu);
        Assert.True(HallLogin.RunUntil(() => TSingleton<MsgInviteDataMgr>.GetInstance().m_listMsgInvite.Count == 1));
        SocialClicks.Click(SocialClicks.Shown<MenuPanel>(), "Panel/Right/Button_MsgInvite", 20);
        Transform invite = SocialClicks.Shown<MsgInvitePanel>().transform.Find("ComPanel/MsgList/Grid").GetChild(0);
        Assert.Equal("Marlin", invite.Find("Node/Label_Name").GetComponent<UILabel>().text);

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
        Assert.Empty(Engine.Exceptions);
    }
}

public class JobsLeagueSignUpTests : System.IDisposable
{
    readonly HashSet<System.Type> m_before;
    readonly List<string> m_sent = new List<string>();

    public JobsLeagueSignUpTests()
    {
        Engine.Reset();
        // From no screen state and no panels (another class may leave the league shown).
        TSingleton<GameStateManager>.Destory();
        typeof(UIManager).GetField("_instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, new UIManager());
        m_before = TestScene.Singletons();
        TestScene.Hall();
        HallRequest.Sender = (id, body) => m_sent.Add(id + ":" + body.ToJson());
    }

    public void Dispose()
    {
        HallRequest.Sender = null;
        TestScene.EndSingletonsSince(m_before);
        Engine.Reset();
    }

    // B15: the captain's sign-up for a match (7103) is answered: signed up, the sign-up page locks its button, the games
    // page says so and the match row offers the start; a refusal shows the refusal's text.
    [Fact]
    public void SignUpAnswerShowsOnTheSignUpPageTheGamesPageAndTheMatchRow()
    {
        TSingleton<CorpsSystem>.GetInstance();
        TSingleton<LeagueSystem>.GetInstance();
        HallRequest.Dispatch(CorpsSystem.MSG_MY_CORPS, JsonMapper.ToObject("{\"corpsID\":9,\"status\":1}"));
        HallRequest.Dispatch(LeagueSystem.MSG_TICKETS, JsonMapper.ToObject("{\"list\":[2]}"));
        TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.league);
        Engine.Run(5);
        HallRequest.Dispatch(LeagueSystem.MSG_LEAGUE_CONFIG, JsonMapper.ToObject("{\"matches\":[{\"matchID\":2,\"state\":0,\"startTime\":1814400000}]}"));
        Engine.Run(5);
        LeagueGamesPanel games = Object.FindObjectsOfType<LeagueGamesPanel>().Single(p => p.gameObject.activeInHierarchy);
        Transform row = games.transform.Find("matchItems");
        row.Find("Button_Apply").gameObject.SendMessage("OnClick");
        LeagueSignUpPanel signUp = UIManager.Instance.GetPanelWithType<LeagueSignUpPanel>();
        string members = string.Join(",", Enumerable.Range(1, 5).Select(i => "{\"charID\":" + i + ",\"status\":" + (i == 1 ? 1 : 0) + ",\"tickets\":[2]}"));
        HallRequest.Dispatch(CorpsSystem.MSG_CORPS_MEMBER_LIST, JsonMapper.ToObject("{\"corpsID\":9,\"members\":[" + members + "]}"));
        Engine.Run(5);
        // Each member row tells that its member holds a ticket for the match.
        Assert.Contains(signUp.GetComponentsInChildren<LeagueSignUpItem>(), r => r.transform.Find("Status/Label").GetComponent<UILabel>().text == "[986330]Owned[-]");
        GameObject apply = signUp.transform.Find("LeagueSignUp/Apply/Animation/Button_Apply").gameObject;
        apply.SendMessage("OnClick");
        Assert.Equal(LeagueSystem.MSG_APPOINT_MATCH + ":{\"matchID\":2}", m_sent.Last());

        HallRequest.Dispatch(LeagueSystem.MSG_APPOINT_MATCH, JsonMapper.ToObject("{\"matchID\":2,\"result\":0}"));
        Assert.False(apply.GetComponent<BoxCollider>().enabled);
        Assert.Equal("已报名", apply.transform.Find("Label").GetComponent<UILabel>().text);
        Assert.Equal("开始", row.Find("Button_Apply/Label").GetComponent<UILabel>().text);
        Assert.Equal("Signed up.", SocialClicks.Message().Split('|')[0]);
        SocialClicks.Ok();

        HallRequest.Dispatch(LeagueSystem.MSG_APPOINT_MATCH, JsonMapper.ToObject("{\"matchID\":2,\"result\":1}"));
        Engine.Run(2);
        Assert.Equal("The request was refused.", SocialClicks.Message().Split('|')[0]);
        Assert.Empty(Engine.Exceptions);
    }
}
