// B15 league (the corps tournament): the sign-up (the captain's appointment) is answered on the sign-up page, the games page and the match row.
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
