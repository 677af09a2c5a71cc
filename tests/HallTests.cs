// Tests of the hall systems of xGame (part 004): the rules the hall jobs rest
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
using selneRo.GameLogic.GameHallLogic;
using selneRo.GameLogic.GameHallLogic.RoomSystem;
using selneRo.GameLogic.GameStrategy;
using selneRo.GameLogic.Store;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.RemoteScript;
using Gems = selneRo.GameLogic.Others.GemSystem;
using Charge = selneRo.GameLogic.Others.ChargeSystem;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using Friends = selneRo.Project.Assets.Scripts.GameLogic.FriendSystem;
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
        TSingleton<Gems.GemSystem>.Destory();
        TSingleton<RoomSystem>.Destory();
        TSingleton<selneRo.Project.UIScript.GameStateManager>.Destory();
        TSingleton<Charge.ChargeSystem>.Destory();
        TSingleton<Friends.FriendSystem>.Destory();
        TSingleton<UserItemOwnStateMgr>.Destory();
        TSingleton<RemoteManager>.Destory();
        HallRequest.Sender = null;
    }

    // An answer of the server to RemoteManager's own messages, as its socket pump hands it on.
    static void RemoteAnswer(RemoteManager.MessageId id, string json)
    {
        var field = typeof(RemoteManager).GetField("m_handlers", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        var handlers = (Dictionary<int, Action<JsonData>>)field.GetValue(TSingleton<RemoteManager>.GetInstance());
        handlers[(int)id](JsonMapper.ToObject(json));
    }

    static JsonData Json(string text)
    {
        return JsonMapper.ToObject(text);
    }

    // The member list of my corps comes from the server; the panels are told which corps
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

    // Asking for a mail's attachments takes nothing; they leave the mail (and the panel is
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

    // The newcomer tutorial hands the taught buttons to the listeners of each event, and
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

    // Talent rows open one after another; one talent a row is on, and turning another on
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

        info.SyncActivedList(false);
        info.AddActivedTalentID(10102);
        Assert.Equal(new List<int> { 10102 }, info.ActivedTalentList);
        info.SyncActivedList(true);
        Assert.Equal(new List<int> { 10101 }, info.ActivedTalentList);
    }

    // An honor value shows the level whose range holds it; values past either end show
    // the first or the last level.
    [Fact]
    public void HonorLevelIsTheLevelWhoseRangeHoldsTheValue()
    {
        PlayerHonorDataManager honor = TSingleton<PlayerHonorDataManager>.GetInstance();
        Assert.Equal(2, honor.MaxLevel);
        Assert.Equal(0, honor.GetLevelByHonorValue(99));
        Assert.Equal(1, honor.GetLevelByHonorValue(100));
        Assert.Equal("Silver", honor.GetLevelDataByHonorValue(250).Title);
        Assert.Equal(0, honor.GetLevelByHonorValue(-5));
        Assert.Equal(2, honor.GetLevelByHonorValue(5000000));
        Assert.Equal(1, honor.GetLadderLevelByValue(1000));
    }

    // A discount holds only inside the item's sell window; an item shows as owned only when
    // the server says it was added, not when it is bought.
    [Fact]
    public void StoreDiscountHoldsInsideTheSellWindowAndOwnershipComesFromTheServer()
    {
        StoreItem item = new StoreItem();
        item.Beloning = StoreItem.BelongingType.HERO;
        item.ItemID = 101;
        item.Price_1 = 1000;
        item.Price_2 = 80;
        Assert.Equal(1000, item.GetDiscountPrice_1());

        item.Discount = 0.75f;
        Assert.Equal(750, item.GetDiscountPrice_1());
        Assert.Equal(60, item.GetDiscountPrice_2());
        item.BeginTime = ServerTime.CurServerTime.AddDays(1);
        Assert.Equal(1000, item.GetDiscountPrice_1());
        item.BeginTime = ServerTime.CurServerTime.AddDays(-2);
        item.EndTime = ServerTime.CurServerTime.AddDays(-1);
        Assert.Equal(1000, item.GetDiscountPrice_1());

        TSingleton<UserItemOwnStateMgr>.GetInstance();
        Assert.False(StoreHelper.CheckShowOwned(StoreItem.BelongingType.Hero, 101));
        RemoteAnswer(RemoteManager.MessageId.RSP_ADD_ITEM, "{\"type\":1,\"id\":101}");
        Assert.True(StoreHelper.CheckShowOwned(StoreItem.BelongingType.Hero, 101));
        Assert.False(StoreHelper.CheckShowOwned(StoreItem.BelongingType.HeroSkin, 101));
    }

    // A gem goes into the first open, empty slot of its type (or of any type); locked slots
    // and a gem already in the page are skipped; the page changes only when the server accepts.
    [Fact]
    public void GemGoesIntoTheFirstOpenSlotOfItsTypeAndThePageChangesOnTheServersAnswer()
    {
        Gems.GemSystem gems = TSingleton<Gems.GemSystem>.GetInstance();
        HallRequest.Dispatch(Gems.GemSystem.MSG_GEM_LIST, Json(
            "{\"list\":[{\"instanceID\":1,\"itemID\":60101},{\"instanceID\":2,\"itemID\":60201},{\"instanceID\":3,\"itemID\":60102}]}"));
        HallRequest.Dispatch(Gems.GemSystem.MSG_PAGE_LIST, Json(
            "{\"curPageID\":1,\"pages\":[{\"pageID\":1,\"name\":\"P\",\"slots\":[" +
            "{\"type\":1,\"state\":2},{\"type\":2,\"state\":0},{\"type\":2,\"state\":2},{\"type\":0,\"state\":2}]}]}"));

        Assert.Equal(0, gems.equipMgr.EquipGem(1, 1));
        Assert.Equal(-1, gems.equipMgr.EquipGem(1, 1));
        Assert.Equal(2, gems.equipMgr.EquipGem(1, 2));
        Assert.Equal(3, gems.equipMgr.EquipGem(1, 3));
        Assert.Equal(0, gems.pageMgr.GetPage(1).slotArray[0].equipInstanceID);

        gems.equipMgr.RequestUpdateGemPageSetting(1);
        Assert.Equal(Gems.GemSystem.MSG_UPDATE_PAGE_SETTING, sent[sent.Count - 1].Key);
        Assert.Equal("[1,0,2,3]", sent[sent.Count - 1].Value["slots"].ToJson());

        int saved = 0;
        gems.equipMgr.onModifyOK += id => saved = id;
        HallRequest.Dispatch(Gems.GemSystem.MSG_UPDATE_PAGE_SETTING, Json("{\"result\":0,\"pageID\":1,\"slots\":[1,0,2,3]}"));
        Assert.Equal(1, saved);
        Assert.Equal(3, gems.pageMgr.GetPage(1).slotArray[3].equipInstanceID);
        Assert.Null(gems.equipMgr.tempEquipArray);
        Assert.Contains(1, gems.itemMgr.GetInstanceItemInfo(2).equipPageList);
    }

    // A seat notify moves a player from the old seat to the new one, an occupied seat is
    // not taken, and a player leaving empties the seat.
    [Fact]
    public void RoomSeatNotifyMovesThePlayerBetweenSeats()
    {
        // A joined room opens its screen.
        TestScene.Hall();
        RoomSystem rooms = TSingleton<RoomSystem>.GetInstance();
        HallRequest.Dispatch(RoomSystem.MSG_JOIN_ROOM, Json(
            "{\"result\":0,\"roomID\":5,\"name\":\"R\",\"players\":[" +
            "{\"charID\":1,\"teamID\":0,\"seat\":0,\"name\":\"A\"},{\"charID\":2,\"teamID\":1,\"seat\":0,\"name\":\"B\"}]}"));
        RoomSystem.CustomRoom room = rooms.CurrentRoom;
        Assert.Equal(5, room.RoomInfo.RoomID);

        room.RequestChangePostion(1, 2);
        Assert.Equal(RoomSystem.MSG_CHANGE_POSITION, sent[sent.Count - 1].Key);
        Assert.Equal(1, room.GetSeat(0, 0).RoomPlayer.CharID);

        HallRequest.Dispatch(RoomSystem.MSG_SEAT_NOTIFY, Json("{\"charID\":1,\"teamID\":1,\"seat\":2}"));
        Assert.Null(room.GetSeat(0, 0).RoomPlayer);
        Assert.Equal("A", room.GetSeat(1, 2).RoomPlayer.CharName);

        HallRequest.Dispatch(RoomSystem.MSG_SEAT_NOTIFY, Json("{\"charID\":1,\"teamID\":1,\"seat\":0}"));
        Assert.Equal(2, room.GetSeat(1, 0).RoomPlayer.CharID);
        Assert.Equal(1, room.GetSeat(1, 2).RoomPlayer.CharID);

        HallRequest.Dispatch(RoomSystem.MSG_SEAT_NOTIFY, Json("{\"charID\":2,\"teamID\":-1}"));
        Assert.Null(room.GetSeat(1, 0).RoomPlayer);
    }

    // The friend list changes only by the server's list and notifies: an added friend
    // joins the list and leaves the applications, a change updates it in place, a removal drops it.
    [Fact]
    public void FriendNotifyAddsChangesAndRemovesFriends()
    {
        Friends.FriendSystem friends = TSingleton<Friends.FriendSystem>.GetInstance();
        HallRequest.Dispatch(Friends.FriendSystem.MSG_FRIEND_LIST, Json(
            "{\"limit\":50,\"list\":[{\"charID\":1,\"name\":\"A\",\"status\":1}]}"));
        HallRequest.Dispatch(Friends.FriendSystem.MSG_APPLY_LIST, Json("{\"list\":[{\"charID\":2,\"name\":\"B\"}]}"));
        Assert.Single(friends.FriendList);
        Assert.Equal(50, friends.friendLimitNum.Value);
        Assert.Equal(1, friends.ApplyCount.Value);
        bool? added = null;
        FriendData changed = null;
        friends.AddFriendListUpdatedListener(b => added = b);
        friends.AddFriendInformationCallBack(f => changed = f);

        HallRequest.Dispatch(Friends.FriendSystem.MSG_FRIEND_NOTIFY, Json(
            "{\"type\":1,\"friend\":{\"charID\":2,\"name\":\"B\",\"status\":2}}"));
        Assert.Equal(true, added);
        Assert.Equal(2, friends.FriendList.Count);
        Assert.Equal(FriendStatus.FRIEND_STATUS_FIGHTING, friends.GetFriendData(2).CurrentStatus);
        Assert.Empty(friends.ApplyList);
        Assert.Equal(0, friends.ApplyCount.Value);

        HallRequest.Dispatch(Friends.FriendSystem.MSG_FRIEND_NOTIFY, Json(
            "{\"type\":3,\"friend\":{\"charID\":1,\"status\":0}}"));
        Assert.Same(friends.GetFriendData(1), changed);
        Assert.Equal(FriendStatus.OffLine, changed.CurrentStatus);
        Assert.Equal("A", changed.FriendName);

        HallRequest.Dispatch(Friends.FriendSystem.MSG_FRIEND_NOTIFY, Json("{\"type\":2,\"charID\":1}"));
        Assert.Equal(false, added);
        Assert.Null(friends.GetFriendData(1));
        Assert.Single(friends.FriendList);
    }

    // A purchase only asks; the total charged moves with the server's answer, and a
    // refusal leaves it as it was.
    [Fact]
    public void ChargeGrantsNothingUntilTheServerAnswers()
    {
        Charge.ChargeSystem charge = TSingleton<Charge.ChargeSystem>.GetInstance();
        HallRequest.Dispatch(Charge.ChargeSystem.MSG_CHARGE_INFO, Json("{\"totalCharge\":30,\"items\":[]}"));
        List<int> results = new List<int>();
        charge.OnNotifyChargeResult += results.Add;

        charge.RequestCharge(3);
        Assert.Equal(Charge.ChargeSystem.MSG_CHARGE, sent[sent.Count - 1].Key);
        Assert.Equal(3, (int)sent[sent.Count - 1].Value["id"]);
        Assert.Equal(30, charge.TotalChargeMoney.Value);

        HallRequest.Dispatch(Charge.ChargeSystem.MSG_CHARGE_RESULT, Json("{\"result\":1045,\"id\":3}"));
        Assert.Equal(30, charge.TotalChargeMoney.Value);
        HallRequest.Dispatch(Charge.ChargeSystem.MSG_CHARGE_RESULT, Json("{\"result\":0,\"id\":3,\"totalCharge\":60}"));
        Assert.Equal(60, charge.TotalChargeMoney.Value);
        Assert.Equal(new List<int> { 1045, 0 }, results);
    }
}
