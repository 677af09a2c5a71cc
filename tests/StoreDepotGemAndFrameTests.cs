// Tests of the hall store, depot, gem, frame and friend-invite classes:
// requests go out through HallRequest, and only the server's answers (handed to
// HallRequest.Dispatch) change what the panels show.
using System;
using System.Collections.Generic;
using cybeZo;
using galvaTra.DataComponet;
using LitJson;
using selneRo;
using selneRo.DataManager.UIString;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.Others.PackageSystem;
using selneRo.GameLogic.Others.ShapeFrameSystem;
using selneRo.GameLogic.UILogic;
using selneRo.Generic.Assets.Scripts.RemoteScript.Struct.UserDataRev;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.Prop;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp.AttributeShow;
using selneRo.Project.UIScript;
using Friends = selneRo.Project.Assets.Scripts.GameLogic.FriendSystem;
using UnityEngine;
using Xunit;

public class StoreDepotGemAndFrameTests : IDisposable
{
    readonly List<KeyValuePair<int, JsonData>> sent = new List<KeyValuePair<int, JsonData>>();

    public StoreDepotGemAndFrameTests()
    {
        Engine.Reset();
        HallRequest.Sender = (id, body) => sent.Add(new KeyValuePair<int, JsonData>(id, body));
    }

    public void Dispose()
    {
        TSingleton<PlayerDepot>.Destory();
        TSingleton<PackageSystem>.Destory();
        TSingleton<ShapeFrameSystem>.Destory();
        TSingleton<Friends.FriendSystem>.Destory();
        TSingleton<MsgInviteDataMgr>.Destory();
        TSingleton<UILogicManager>.Destory();
        TSingleton<UserData>.Destory();
        TSingleton<GameStoreDataManager>.Destory();
        HallRequest.Sender = null;
    }

    static JsonData Json(string text)
    {
        return JsonMapper.ToObject(text);
    }

    // Selling from the depot only asks; the items leave the depot, the panels hear of it and
    // the sold count is shown only when the server accepts. A refusal changes nothing.
    [Fact]
    public void DepotSaleTakesItemsOutOnlyOnTheServersAnswer()
    {
        PlayerDepot depot = TSingleton<PlayerDepot>.GetInstance();
        HallRequest.Dispatch(PlayerDepot.MSG_DEPOT_LIST, Json(
            "{\"items\":[{\"instanceID\":1,\"itemID\":30001,\"count\":3},{\"instanceID\":2,\"itemID\":30002}," +
            "{\"instanceID\":3,\"itemID\":30003},{\"instanceID\":4,\"itemID\":99999}]}"));
        var updated = new List<int>();
        TSingleton<UserData>.GetInstance().AddEventListener("UPDATE_ITEM", (s, e) => updated.Add(((UpdatePlayerDepotArg)e).UpdatedItemInstanceID));
        object soldCount = null;
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EVENT_NOTIFY_DEPOT_SELL_RESULT, p => soldCount = p);

        depot.SellDepotItem(new List<int>());
        Assert.Empty(sent);
        depot.SellDepotItem(new List<int> { 1, 2 });
        Assert.Equal(PlayerDepot.MSG_SELL_DEPOT_ITEM, sent[0].Key);
        Assert.Equal("[1,2]", sent[0].Value["items"].ToJson());
        Assert.Equal(3, TSingleton<UserData>.GetInstance().GetItemTypeList(DepotItemType.Default).Count);

        HallRequest.Dispatch(PlayerDepot.MSG_SELL_DEPOT_ITEM, Json("{\"result\":4,\"items\":[1,2]}"));
        Assert.Null(soldCount);
        Assert.Empty(updated);
        Assert.NotNull(depot.GetPropItemByInstanceID(1));

        HallRequest.Dispatch(PlayerDepot.MSG_SELL_DEPOT_ITEM, Json("{\"result\":0,\"items\":[1,2]}"));
        Assert.Equal(2, soldCount);
        Assert.Equal(new List<int> { 0 }, updated);
        Assert.Null(depot.GetPropItemByInstanceID(1));
        Assert.Empty(depot.GetAmuletPropList());
        Assert.Equal(30003, depot.GetPropItemByInstanceID(3).ID);

        HallRequest.Dispatch(PlayerDepot.MSG_DEPOT_ITEM, Json("{\"instanceID\":3,\"itemID\":30003,\"count\":0}"));
        Assert.Equal(new List<int> { 0, 3 }, updated);
        Assert.Empty(TSingleton<UserData>.GetInstance().GetItemTypeList(DepotItemType.Default));
    }

    // A depot page lists the props of its kind, the sell list stops at the quality asked,
    // unknown item ids are not shown, and an item update keeps its count.
    [Fact]
    public void DepotPagesSplitPropsByKindAndTheSellListByQuality()
    {
        TSingleton<PlayerDepot>.GetInstance();
        HallRequest.Dispatch(PlayerDepot.MSG_DEPOT_LIST, Json(
            "{\"items\":[{\"instanceID\":1,\"itemID\":30001,\"count\":3},{\"instanceID\":2,\"itemID\":30002}," +
            "{\"instanceID\":3,\"itemID\":30003},{\"instanceID\":4,\"itemID\":99999}]}"));
        UserData user = TSingleton<UserData>.GetInstance();

        Assert.Equal(3, user.GetItemTypeList(DepotItemType.Consumables).Count);
        Assert.Empty(user.GetItemTypeList(DepotItemType.CompetitiveProps));
        List<AbstractProp> sellList = user.GetItemTypeList(DepotItemType.Consumables, 3);
        Assert.Equal(new List<int> { 1, 2 }, sellList.ConvertAll(p => p.InstanceID));
        Assert.Equal(3, TSingleton<PlayerDepot>.GetInstance().GetPropItemByInstanceID(1).Count);
        Assert.Equal(2, TSingleton<PlayerDepot>.GetInstance().GetAmuletPropList()[0].InstanceID);
        System.Collections.IEnumerator key = user.FinderItemByFun(p => p.ID == 30002);
        Assert.True(key.MoveNext());
        Assert.False(user.FinderItemByFun(p => p.ID == 12345).MoveNext());
    }

    // Opening a box only asks; what it gave is shown from the server's answer.
    [Fact]
    public void OpenedBoxContentsComeFromTheServersAnswer()
    {
        TSingleton<PlayerDepot>.GetInstance();
        List<BoxItemParam> shown = null;
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EVENT_NOTIFY_SHOW_BOX_CONTENTS, p => shown = (List<BoxItemParam>)p);

        HallRequest.Dispatch(PlayerDepot.MSG_OPEN_BOX_RESULT, Json("{\"result\":1,\"items\":[{\"itemID\":30001,\"count\":2}]}"));
        Assert.Null(shown);
        HallRequest.Dispatch(PlayerDepot.MSG_OPEN_BOX_RESULT, Json("{\"result\":0,\"items\":[{\"itemID\":30001,\"count\":2}]}"));
        Assert.Single(shown);
        Assert.Equal(30001, shown[0].ItemTemplateID);
        Assert.Equal(2, shown[0].ItemCount);
    }

    // Only kinds owned once can show as owned; the store stops selling a thing that no row
    // sells, whose row is off sale (with the row's reason) or whose sell window is over.
    [Fact]
    public void StoreSellsOnlyRowsOnSaleInsideTheirWindowAndStacksAreNeverOwned()
    {
        GamePropHelper helper = GamePropHelper.Instance;
        Assert.False(helper.IsOverlappedItem(StoreItem.BelongingType.Hero));
        Assert.False(helper.IsOverlappedItem(StoreItem.BelongingType.SHAPE_FRAME));
        Assert.True(helper.IsOverlappedItem(StoreItem.BelongingType.Gem));
        Assert.True(helper.IsOverlappedItem(StoreItem.BelongingType.SPDT_PROP));

        string reason;
        Assert.False(helper.CheckOffSell(StoreItem.BelongingType.Hero, 101, out reason));
        Assert.Equal(string.Empty, reason);
        Assert.True(helper.CheckOffSell(StoreItem.BelongingType.HeroSkin, 501, out reason));
        Assert.Equal(TSingleton<UIStringDataManager>.GetInstance().GetString(1003), reason);
        Assert.True(helper.CheckOffSell(StoreItem.BelongingType.Hero, 999, out reason));
        Assert.Equal(new[] { 1, 3, 4, 5, 6, 7, 8, 9, 10, 11 }, Array.ConvertAll(TSingleton<GameStoreDataManager>.GetInstance().GetCanBuyStoreItem(), s => s.ID));
        // The gem row's sell window over: off sale, with no reason.
        StoreItem gem = TSingleton<GameStoreDataManager>.GetInstance().GetStoreItemByTmplID(StoreItem.BelongingType.Gem, 60101);
        gem.EndTime = selneRo.GameLogic.GameStrategy.ServerTime.CurServerTime.AddDays(-1);
        try
        {
            Assert.True(helper.CheckOffSell(StoreItem.BelongingType.Gem, 60101, out reason));
            Assert.Equal(string.Empty, reason);
        }
        finally
        {
            gem.EndTime = default(DateTime);
        }
    }

    // A price shows the icon of its money; the prefab's Coin/Diamond/Crystal are the panels'
    // BPT_COIN/BPT_DRAMOND/BPT_DRAGONCRYSTAL, and any other money keeps the prefab's icon.
    [Fact]
    public void PriceItemShowsTheIconOfThePricesMoney()
    {
        TestScene.CodeUpdateManager();
        Transform go = TestScene.View("UIPrefab/LuckyPackagePanel").transform.Find("Anchor/Anima/Bottom/Button/Blessing/CanBuyRoot/Price");
        XDataBasePriceItem data = go.GetComponent<XDataBasePriceItem>();
        data.priceIcon.spriteName = "prefab";
        BasePriceItem item = go.GetComponent<BasePriceItem>();

        item.ShowPrice(new BasePriceItem.PriceParam(BasePriceType.LuckyStone, 3, null));
        Assert.Equal("prefab", data.priceIcon.spriteName);
        item.ShowPrice(new BasePriceItem.PriceParam(BasePriceType.Coin, 50, null));
        Assert.Equal(BasePriceItem.coinIcon, data.priceIcon.spriteName);
        Assert.Equal("50", data.price.text);
        item.ShowPrice(new BasePriceItem.PriceParam(BasePriceType.Diamond, 5, null));
        Assert.Equal(BasePriceItem.diamondIcon, data.priceIcon.spriteName);
        item.ShowPrice(new BasePriceItem.PriceParam(BasePriceType.Crystal, 5, null));
        Assert.Equal(BasePriceItem.crystalIcon, data.priceIcon.spriteName);
    }

    // A gem's attribute is shown by the name of its kind of change; a percentage has its
    // own row; a pet's power is what its attribute modifiers add.
    [Fact]
    public void GemAttributeShowsByAttributeAndKindOfChange()
    {
        AttributeModifierData gem = TSingleton<AttributeModifierDataMgr>.GetInstance().GetData(60201);
        Assert.Equal(2421, gem.ModifyTypeValue);
        AttributeShowManager show = TSingleton<AttributeShowManager>.GetInstance();
        Assert.Equal("Armor", show.GetData(gem.ModifyTypeValue, AttributeModifierData.MODIFIER_MODIFY_TYPE.ADD_VALUE).ChineseName);
        Assert.Null(show.GetData(gem.ModifyTypeValue, AttributeModifierData.MODIFIER_MODIFY_TYPE.MMT_PRECENT_BASE));
        Assert.True(show.GetData(2401, AttributeModifierData.MODIFIER_MODIFY_TYPE.MMT_PRECENT_BASE).IsPrecent);
        Assert.False(show.GetData(2401, AttributeModifierData.MODIFIER_MODIFY_TYPE.BASEVALUE).IsPrecent);
        Assert.Null(TSingleton<AttributeModifierDataMgr>.GetInstance().GetData(1));

        TSingleton<PlayerDepot>.GetInstance();
        HallRequest.Dispatch(PlayerDepot.MSG_DEPOT_LIST, Json("{\"items\":[{\"instanceID\":3,\"itemID\":30003}]}"));
        Assert.Equal(310, GamePropHelper.Instance.GetPropPowerValue(TSingleton<PlayerDepot>.GetInstance().GetPropItemByInstanceID(3)));
        Assert.Equal(0, GamePropHelper.Instance.GetPropPowerValue(null));
    }

    // Head frames: clicking a frame picks it, clicking it again takes it off; the pick is saved
    // only when it differs from what the server holds, and a refused save puts it back.
    [Fact]
    public void FramePickIsLocalUntilTheServerSavesIt()
    {
        ShapeFrameSystem frames = TSingleton<ShapeFrameSystem>.GetInstance();
        HallRequest.Dispatch(ShapeFrameSystem.MSG_FRAME_SETTING, Json("{\"headFrame\":4,\"frames\":[{\"type\":1,\"list\":[4,5]}]}"));
        UserData.ShapeFrameInfo info = TSingleton<UserData>.GetInstance().ShapeFrameData;
        Assert.Equal(new[] { 4, 5 }, info.GetFrameListByType(PropSubClass_Decoration.HeadFrame));
        Assert.Equal(4, info.UsingHeadFrame.Value);

        TestScene.CodeUpdateManager();
        GameObject go = TestScene.View("UIPrefab/ShapeFrameItem");
        ShapeFrameItem item = go.GetComponent<ShapeFrameItem>();
        item.UpdateItemInfo(5);
        go.SendMessage("OnClick");
        Assert.Equal(5, info.UsingHeadFrame.Value);
        Assert.Empty(sent);

        frames.RequestSaveFrameSetting();
        Assert.Equal(ShapeFrameSystem.MSG_SAVE_FRAME_SETTING, sent[0].Key);
        Assert.Equal(5, (int)sent[0].Value["headFrame"]);
        HallRequest.Dispatch(ShapeFrameSystem.MSG_SAVE_FRAME_SETTING, Json("{\"result\":2}"));
        Assert.Equal(4, info.UsingHeadFrame.Value);

        go.SendMessage("OnClick");
        go.SendMessage("OnClick");
        Assert.Equal(0, info.UsingHeadFrame.Value);
        frames.RequestSaveFrameSetting();
        HallRequest.Dispatch(ShapeFrameSystem.MSG_SAVE_FRAME_SETTING, Json("{\"result\":0,\"headFrame\":0}"));
        Assert.Equal(0, info.UsingHeadFrame.Value);
        frames.RequestSaveFrameSetting();
        Assert.Equal(2, sent.Count);
    }

    // A scanned friend code and an answer to a team invite are sent to the server as
    // requests; nothing changes locally.
    [Fact]
    public void ScannedFriendAndInviteAnswerGoToTheServer()
    {
        Friends.FriendSystem friends = TSingleton<Friends.FriendSystem>.GetInstance();
        TSingleton<MsgInviteDataMgr>.GetInstance();
        UILogicManager ui = TSingleton<UILogicManager>.GetInstance();

        var scanned = new SweepAddFriendSend.AddFriendData();
        scanned.sumId = 7;
        scanned.serverId = 3;
        ui.RaiseUIEvent(UILogicEventDefine.EUILogicEvent.UI_SweepAdd, scanned);
        Assert.Equal(Friends.FriendSystem.MSG_ADD_FRIEND, sent[0].Key);
        Assert.Equal(7, (int)sent[0].Value["charID"]);
        Assert.Equal(3, (int)sent[0].Value["serverID"]);
        Assert.Null(friends.GetFriendData(7));

        var answer = new RequestResponseInviteSend.ResponseInviteData();
        answer.teamId = 9;
        answer.isAgree = 1;
        ui.RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EUILogicEvent_RequestResponseInvite, answer);
        Assert.Equal(MsgInviteDataMgr.MSG_RESPONSE_INVITE, sent[1].Key);
        Assert.Equal(9, (int)sent[1].Value["teamID"]);
        Assert.Equal(1, (int)sent[1].Value["agree"]);
        ui.RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EUILogicEvent_RequestResponseInvite, "not an answer");
        Assert.Equal(2, sent.Count);
    }

    // An activity menu entry named by its page ("0003", the online gift page) shows its
    // red point only when the server says that page's award can be claimed.
    [Fact]
    public void OnlineGiftEntryShowsItsRedPointWhenTheServerSaysTheAwardCanBeClaimed()
    {
        TSingleton<PackageSystem>.GetInstance();
        TestScene.CodeUpdateManager();
        GameObject panel = TestScene.View("UIPrefab/MainInterface/Package/PackageMenuPanel");
        // as PackageMenuPanel.AddExtendMenu adds an entry: a copy of its menuItem, named by its page
        GameObject go = NGUITools.AddChild(panel.transform.Find("Menu/ScrollView/Menu").gameObject, panel.GetComponent<XDataPackageMenuPanel>().menuItem);
        go.name = "0003";
        XDataPackageMenuItem data = go.GetComponent<XDataPackageMenuItem>();
        PackageMenuItem item = go.GetComponent<PackageMenuItem>();
        Engine.Run(10);
        Assert.Equal((int)PackageType.OnlineGift, item.activityType);

        HallRequest.Dispatch(PackageSystem.MSG_CHARGE_AWARD_STATE, Json("{\"result\":1,\"canGet\":true}"));
        Assert.False(data.redPoint.activeSelf);
        HallRequest.Dispatch(PackageSystem.MSG_CHARGE_AWARD_STATE, Json("{\"result\":0,\"canGet\":true}"));
        Assert.True(data.redPoint.activeSelf);
        HallRequest.Dispatch(PackageSystem.MSG_CHARGE_AWARD_STATE, Json("{\"result\":0,\"canGet\":false}"));
        Assert.False(data.redPoint.activeSelf);
    }
}
