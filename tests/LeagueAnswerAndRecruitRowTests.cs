// Tests of the league talent and league ticket answers the league panels listen to
// (LeagueTalentPanel, LeagueMatchItem): only the server's answers, handed to HallRequest.Dispatch,
// change what the panels show.
using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using selneRo.GameLogic.Employer;
using selneRo.GameLogic.GameStrategy;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.Others.LeagueSystem;
using selneRo.GameLogic.Others.TalentSystem;
using UnityEngine;
using Xunit;

public class LeagueAnswerAndRecruitRowTests : IDisposable
{
    public LeagueAnswerAndRecruitRowTests()
    {
        Engine.Reset();
        HallRequest.Sender = (id, body) => sent.Add(id + ":" + body.ToJson());
    }

    readonly List<string> sent = new List<string>();
    readonly int m_timeZone = ServerTime.offsetTimeZone;

    public void Dispose()
    {
        TSingleton<TalentSystem>.Destory();
        TSingleton<LeagueSystem>.Destory();
        TSingleton<EmployerFriendMgr>.Destory();
        ServerTime.SetServerTime((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds, m_timeZone);
        HallRequest.Sender = null;
    }

    // A refused league reset brings the kept talents back and tells the panel the talents changed,
    // but not that the reset went through; an accepted one does both. The player's own talents
    // are not touched by a league answer.
    [Fact]
    public void LeagueResetAnswerRestoresOrAppliesTheLeagueTalents()
    {
        LeagueTalentMgr mgr = TSingleton<TalentSystem>.GetInstance().leagueTalentMgr;
        List<string> seen = new List<string>();
        mgr.onHeroTalentInfoChanged += id => seen.Add("changed " + id);
        mgr.onResetTalentOK += id => seen.Add("ok " + id);
        HeroTalentInfo info = mgr.GetTalent(7);
        info.ActivedTalentList = new List<int> { 1, 2 };
        mgr.PrepareResetTalent(7);
        info.ActivedTalentList.Clear();

        HallRequest.Dispatch(TalentSystem.MSG_RESET_TALENT, JsonMapper.ToObject("{\"league\":true,\"heroID\":7,\"result\":3}"));
        Assert.Equal(new List<int> { 1, 2 }, mgr.GetTalent(7).ActivedTalentList);
        Assert.Equal(new List<string> { "changed 7" }, seen);

        HallRequest.Dispatch(TalentSystem.MSG_RESET_TALENT, JsonMapper.ToObject("{\"league\":true,\"heroID\":7,\"result\":0,\"talents\":[5]}"));
        Assert.Equal(new List<int> { 5 }, mgr.GetTalent(7).ActivedTalentList);
        Assert.Equal(new List<string> { "changed 7", "changed 7", "ok 7" }, seen);
        Assert.Null(TSingleton<TalentSystem>.GetInstance().GetTalentInfoByHeroID(7));
    }

    // The match items redraw their buy/sign-up button when my ticket list arrives.
    [Fact]
    public void TicketListAnswerIsAnnouncedToTheMatchItems()
    {
        LeagueSystem.LeagueUserData user = TSingleton<LeagueSystem>.GetInstance().userDate;
        bool hadTicket = false;
        user.onTicketListChanged += () => hadTicket = user.HasTicket(51);

        HallRequest.Dispatch(LeagueSystem.MSG_TICKETS, JsonMapper.ToObject("{\"list\":[51]}"));

        Assert.True(hadTicket);
    }

    // Recruit: a recruited friend's row counts down to the end of the bond by the server's
    // clock, and its add button asks the server to befriend that player at once.
    [Fact]
    public void RecruitRowCountsDownAndItsAddButtonAsksTheServer()
    {
        ServerTime.SetServerTime(1000000, 0);
        TestScene.CodeUpdateManager();
        GameObject row = TestScene.View("UIPrefab/RecruitInfoItem");
        UILabel done = row.transform.Find("Role/Friends/Done").GetComponent<UILabel>();
        UILabel time = row.transform.Find("Role/Time").GetComponent<UILabel>();
        RecruitInfoItem item = row.GetComponent<RecruitInfoItem>();

        // One day, one hour, one minute and a half left: the minutes are whole (UIString 282-284 are the units).
        item.InIt(new EmployerFriendData { SumId = 42, SrvId = 3, Name = "Bo", EndTime = 1000000 + 90090 });
        Assert.Equal("1d 1h 1m ", time.text);
        Assert.Equal("Bo", row.transform.Find("Role/Name").GetComponent<UILabel>().text);

        GameObject add = row.transform.Find("Role/Friends/Add").gameObject;
        UIEventListener.Get(add).onClick(add);
        Assert.Equal(EmployerFriendMgr.MSG_ADD_FRIEND + ":{\"charID\":42,\"serverID\":3}", sent[sent.Count - 1]);
        Assert.False(add.activeSelf);
        Assert.True(done.gameObject.activeSelf);
    }
}
