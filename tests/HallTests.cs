// Tests of the hall systems of xGame (part 004, group xgame-hall): the rules the hall jobs rest
// on, driven the way the program drives them - requests go out through HallRequest, and only
// the server's answers (handed to HallRequest.Dispatch) change what the panels show.
using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using selneRo.GameLogic.Others;
using selneRo.DataManager.HonorData;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.GameLogic.Others.TalentSystem;
using selneRo.GameLogic.UILogic.GameHallLogic;
using UnityEngine;
using Xunit;

public class HallTests : IDisposable
{
    readonly List<KeyValuePair<int, JsonData>> sent = new List<KeyValuePair<int, JsonData>>();

    public HallTests()
    {
        Engine.Reset();
        HallRequest.Sender = (id, body) => sent.Add(new KeyValuePair<int, JsonData>(id, body));
    }

    public void Dispose()
    {
        TSingleton<CorpsSystem>.Destory();
        TSingleton<MailSystem>.Destory();
        TSingleton<NewComerSystem>.Destory();
        TSingleton<selneRo.DataManager.Talent.TalentDataManager>.Destory();
        TSingleton<PlayerHonorDataManager>.Destory();
        HallRequest.Sender = null;
    }

    static JsonData Json(string text)
    {
        return JsonMapper.ToObject(text);
    }

    // B14: the member list of my corps comes from the server; the panels are told which corps
    // changed, cocaptains are counted and my own status follows the list.
    [Fact]
    public void CorpsMemberListUpdateReplacesMembersAndTellsThePanels()
    {
        CorpsSystem corps = TSingleton<CorpsSystem>.GetInstance();
        HallRequest.Dispatch(CorpsSystem.MSG_MY_CORPS, Json("{\"corpsID\":7,\"name\":\"Seven\",\"status\":0}"));
        int changedCorps = -1;
        corps.AddCorpsMemberListChangedListener(id => changedCorps = id);

        corps.RequestCorpsMemberList(corps.myCorpsID);
        Assert.Equal(CorpsSystem.MSG_CORPS_MEMBER_LIST, sent[sent.Count - 1].Key);
        Assert.Empty(corps.myCorpsInfo.memberIList);

        HallRequest.Dispatch(CorpsSystem.MSG_CORPS_MEMBER_LIST, Json(
            "{\"corpsID\":7,\"myCharID\":2,\"members\":[" +
            "{\"charID\":1,\"name\":\"A\",\"status\":1}," +
            "{\"charID\":2,\"name\":\"B\",\"status\":2}," +
            "{\"charID\":3,\"name\":\"C\",\"status\":0}]}"));

        Assert.Equal(7, changedCorps);
        Assert.Equal(3, corps.myCorpsInfo.memberNum);
        Assert.Equal(1, corps.myCorpsInfo.cocaptainNum);
        Assert.Equal(CorpsDefine.MemberStatus.COCAPTAIN, corps.myStatus);
        Assert.Equal("C", corps.GetCorpsMemberInfo(7, 3).name);

        HallRequest.Dispatch(CorpsSystem.MSG_CORPS_MEMBER_LIST, Json("{\"corpsID\":7,\"members\":[{\"charID\":1,\"status\":1}]}"));
        Assert.Single(corps.myCorpsInfo.memberIList);
        Assert.Null(corps.GetCorpsMemberInfo(7, 3));
    }

    // B16: asking for a mail's attachments takes nothing; they leave the mail (and the panel is
    // told) only when the server says they were given, and a refusal keeps them.
    [Fact]
    public void MailAttachmentsAreClaimedOnlyByTheServersAnswer()
    {
        MailSystem mail = TSingleton<MailSystem>.GetInstance();
        HallRequest.Dispatch(MailSystem.MSG_MAIL_LIST, Json(
            "{\"list\":[{\"instanceID\":11,\"title\":\"Gift\",\"items\":[{\"type\":1,\"id\":0,\"count\":100}]}]}"));
        int claimed = 0;
        mail.AddMailOperationCallback(id => claimed = id);

        mail.RequestGetMailAccessories(11);
        Assert.Equal(MailSystem.MSG_GET_ACCESSORIES, sent[sent.Count - 1].Key);
        Assert.Single(mail.MailList[0].Accessories);
        Assert.True(mail.hasUnReadMail.Value);

        HallRequest.Dispatch(MailSystem.MSG_GET_ACCESSORIES, Json("{\"result\":3,\"instanceID\":11}"));
        Assert.Single(mail.MailList[0].Accessories);
        Assert.Equal(0, claimed);

        HallRequest.Dispatch(MailSystem.MSG_GET_ACCESSORIES, Json("{\"result\":0,\"instanceID\":11}"));
        Assert.Empty(mail.MailList[0].Accessories);
        Assert.Equal(11, claimed);

        mail.RequestReadMailList(mail.MailInstanceIDList);
        Assert.False(mail.hasUnReadMail.Value);
    }

    // C14: the newcomer tutorial hands the taught buttons to the listeners of each event, and
    // the tutorial ends at step 950.
    [Fact]
    public void NewcomerTutorialEventsReachTheirListenersOnly()
    {
        NewComerSystem teach = TSingleton<NewComerSystem>.GetInstance();
        object got = null;
        Action<object> listener = o => got = o;
        teach.AddEventListener(NewComerSystem.NewComerTeachEventType.GetNextButton, listener);

        teach.RaiseUIEvent(NewComerSystem.NewComerTeachEventType.KeyUp, "other");
        Assert.Null(got);
        teach.RaiseUIEvent(NewComerSystem.NewComerTeachEventType.GetNextButton, "button");
        Assert.Equal("button", got);

        teach.RemoveEventListener(NewComerSystem.NewComerTeachEventType.GetNextButton, listener);
        teach.RaiseUIEvent(NewComerSystem.NewComerTeachEventType.GetNextButton, "again");
        Assert.Equal("button", got);

        teach.CurStep = 600;
        Assert.False(teach.TeachIsEnd);
        Assert.Equal(700, teach.GetNextStep());
        teach.CurStep = 950;
        Assert.True(teach.TeachIsEnd);
    }

    // B11: talent rows open one after another; one talent a row is on, and turning another on
    // turns the first off (the shipped talent table, hero 101).
    [Fact]
    public void TalentRowsOpenInOrderAndHoldOneActiveTalent()
    {
        HeroTalentInfo info = new HeroTalentInfo();
        info.heroID = 101;
        info.TalentStoneTotalCount = 1;

        Assert.Equal(HeroTalentState.Next, info.GetTalentState(10101));
        Assert.Equal(HeroTalentState.Lock, info.GetTalentState(10201));
        Assert.True(info.couldActive);

        info.AddActivedTalentID(10101);
        Assert.Equal(HeroTalentState.Active, info.GetTalentState(10101));
        Assert.Equal(HeroTalentState.Inactive, info.GetTalentState(10102));
        Assert.Equal(HeroTalentState.Next, info.GetTalentState(10201));
        Assert.False(info.couldActive);

        info.SyncActivedList(true);
        info.AddActivedTalentID(10102);
        Assert.Equal(new List<int> { 10102 }, info.ActivedTalentList);
        info.SyncActivedList(false);
        Assert.Equal(new List<int> { 10101 }, info.ActivedTalentList);
    }

    // B18: an honor value shows the level whose range holds it; values past either end show
    // the first or the last level.
    [Fact]
    public void HonorLevelIsTheLevelWhoseRangeHoldsTheValue()
    {
        PlayerHonorDataManager honor = TSingleton<PlayerHonorDataManager>.GetInstance();
        Assert.Equal(3, honor.MaxLevel);
        Assert.Equal(1, honor.GetLevelByHonorValue(99));
        Assert.Equal(2, honor.GetLevelByHonorValue(100));
        Assert.Equal("Silver", honor.GetLevelDataByHonorValue(250).Title);
        Assert.Equal(1, honor.GetLevelByHonorValue(-5));
        Assert.Equal(3, honor.GetLevelByHonorValue(5000000));
        Assert.Equal(2, honor.GetLadderLevelByValue(1000));
    }
}
