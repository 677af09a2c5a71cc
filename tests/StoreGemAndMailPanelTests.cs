// Tests of the hall store, gem and mail panels, driven through their own panels the way the game drives them.
using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.Others.GemSystem;
using selneRo.GameLogic.Store;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.RemoteScript;
using selneRo.Project.UIScript;
using UnityEngine;
using Xunit;
using MailItemType = selneRo.Project.Assets.Scripts.Prop.GameProp.PropClassType;

public class StoreGemAndMailPanelTests : IDisposable
{
    readonly List<KeyValuePair<int, JsonData>> sent = new List<KeyValuePair<int, JsonData>>();

    public StoreGemAndMailPanelTests()
    {
        Engine.Reset();
        // From fresh managers: one left by another class listens on a connection since dropped.
        Dispose();
        HallRequest.Sender = (id, body) => sent.Add(new KeyValuePair<int, JsonData>(id, body));
    }

    public void Dispose()
    {
        HallRequest.Sender = null;
        TSingleton<UserData>.Destory();
        TSingleton<UserItemOwnStateMgr>.Destory();
        TSingleton<TimeLimitItemMgr>.Destory();
        TSingleton<GameStoreDataManager>.Destory();
        TSingleton<RemoteManager>.Destory();
    }

    static void RemoteAnswer(RemoteManager.MessageId id, string json)
    {
        var field = typeof(RemoteManager).GetField("m_handlers", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        var handlers = (Dictionary<int, Action<JsonData>>)field.GetValue(TSingleton<RemoteManager>.GetInstance());
        handlers[(int)id](JsonMapper.ToObject(json));
    }

    // A package's row shows what its item costs in the store times the count; once the item
    // is owned for good, the row shows the refund times the count instead, always in gold.
    [Fact]
    public void PackageRowShowsThePriceTimesCountAndAnOwnedItemsRefundInGold()
    {
        TestScene.CodeUpdateManager();
        GameObject row = TestScene.View(UIPrefabManager.UIDefine["StorePackageMessageItem"]);
        XDataStorePackageMsgItem data = row.GetComponent<XDataStorePackageMsgItem>();
        UILabel refund = data.own.transform.Find("Num_2").GetComponent<UILabel>();
        StorePackageMsgItem item = row.GetComponent<StorePackageMsgItem>();

        TSingleton<UserItemOwnStateMgr>.GetInstance();
        ItemSuitParam hero = new ItemSuitParam { itemID = 101, itemCount = 3, returnPrice = 40 };
        item.ShowItemInfo(hero);
        Assert.Equal("3000", data.priceNum.text);
        Assert.False(data.own.activeSelf);

        RemoteAnswer(RemoteManager.MessageId.RSP_ADD_ITEM, "{\"type\":1,\"id\":101}");
        item.ShowItemInfo(hero);
        Assert.True(data.own.activeSelf);
        Assert.Equal("120", refund.text);
        Assert.Equal("Icon_coin", data.moneyIcon.spriteName);
    }

    // A locked gem page slot sold for crystal shows its price with the crystal icon, and its
    // buy button asks the server to open that slot when the player has enough; a slot sold for
    // gold asks nothing.
    [Fact]
    public void LockedGemSlotSoldForCrystalAsksTheServerToOpenIt()
    {
        if (ThirdPtfMgr.Instance == null)
        {
            new GameObject("ThirdPtfMgr").AddComponent<ThirdPtfMgr>();
        }
        TestScene.CodeUpdateManager();
        TestScene.UiRoot();
        GemPageSlotStatePanel panel = PlayerUIManager.UIManager.Instance.GetPanel<GemPageSlotStatePanel>(UIPrefabManager.UIDefine["GemPageSlotStatePanel"], true);
        GameObject buy = panel.transform.Find("Button_Expend").gameObject;
        UISprite icon = buy.transform.Find("Icon").GetComponent<UISprite>();
        UILabel price = buy.transform.Find("Label").GetComponent<UILabel>();
        TSingleton<UserData>.GetInstance().charMoneyAS = 100;

        GemPageSlotInfo slot = new GemPageSlotInfo { pageID = 2, index = 3 };
        slot.slotState.state = GemPageSlotStateInfo.SlotState.Lock;
        slot.slotState.openType = GemPageSlotStateInfo.OpenType.Money;
        slot.slotState.moneyToOpen = 50;
        slot.slotState.moneyType = UserData.USERDATETYPE.CRYSTAL;
        panel.Show(slot);
        Assert.True(buy.activeSelf);
        Assert.Equal("50", price.text);
        Assert.Equal("Icon_crystal", icon.spriteName);
        UIEventListener.Get(buy).onClick(buy);
        Assert.Single(sent);
        Assert.Equal(GemSystem.MSG_OPEN_SLOT, sent[0].Key);
        Assert.Equal(2, (int)sent[0].Value["pageID"]);
        Assert.Equal(3, (int)sent[0].Value["index"]);

        slot.slotState.moneyType = UserData.USERDATETYPE.GOLD;
        panel.Show(slot);
        Assert.Equal("Icon_coin", icon.spriteName);
        UIEventListener.Get(buy).onClick(buy);
        Assert.Single(sent);
    }

    // A store row priced in god diamonds gets its price button's background, as the other
    // moneys do.
    [Fact]
    public void PriceInGodDiamondsKeepsItsButtonBackground()
    {
        TestScene.CodeUpdateManager();
        Transform row = TestScene.View("UIPrefab/StoreWeaponItem_UI").transform;
        TSingleton<UserItemOwnStateMgr>.GetInstance();
        StoreItem gem = TSingleton<GameStoreDataManager>.GetInstance().GetStoreItemByTmplID(StoreItem.BelongingType.Gem, 60101);
        gem.ItemPriceType_2 = UserData.USERDATETYPE.DT_GOD_DIAMOND_ID;

        row.Find("priceInfo").GetComponent<StoreItemPriceInfo>().ShowPriceInfo(StoreItem.BelongingType.Gem, 60101);
        Assert.Equal("Icon_GodCoin", row.Find("priceInfo/objOnePriceRoot/Price/Icon").GetComponent<UISprite>().spriteName);
        Assert.Equal("Button_Blue", row.Find("priceInfo/objOnePriceRoot/Price/Bg").GetComponent<UISprite>().spriteName);
    }

    // The polish confirm asks the server for the attribute it was last shown with, also when
    // that showing names no gem.
    [Fact]
    public void PolishConfirmAsksForTheAttributeItWasLastShownWith()
    {
        TestScene.CodeUpdateManager();
        TestScene.UiRoot();
        ConfirmPolishAttrPanel panel = PlayerUIManager.UIManager.Instance.GetPanel<ConfirmPolishAttrPanel>(UIPrefabManager.UIDefine["ConfirmPolishAttrPanel"], true);
        GameObject ok = panel.transform.Find("okBtn").gameObject;

        panel.Show(2, 60101, null, null);
        panel.Show(1, 0, null, null);
        UIEventListener.Get(ok).onClick(ok);
        Assert.Single(sent);
        Assert.Equal(selneRo.GameLogic.Others.InscriptionSystem.InscriptionSystem.MSG_CHOOSE_ATTR, sent[0].Key);
        Assert.Equal(1, (int)sent[0].Value["index"]);
    }

    // The gem pages' screen opened for the player's own pages hides the return button that
    // only the league's screen shows.
    [Fact]
    public void GemPagesOpenedForTheirOwnTypeShowReturnOnlyInTheLeague()
    {
        TestScene.CodeUpdateManager();
        TestScene.UiRoot();
        GemManagePanel panel = PlayerUIManager.UIManager.Instance.GetPanel<GemManagePanel>(UIPrefabManager.UIDefine["ManagePrefab"], true);
        GameObject back = panel.transform.Find("Anchor_TopRight/Button_Return").gameObject;

        panel.Show(GemPanelType.League);
        Engine.Run(2);
        Assert.True(back.activeSelf);
        panel.Show(GemPanelType.Default);
        Engine.Run(2);
        Assert.False(back.activeSelf);
    }

    // A reward mail's header shows its first attachment by kind: a chip in the talent-stone
    // slot, a hero skin in the standard icon at the large size, gold in it at the small size.
    // A mail of more attachments than slots leaves the slots empty, not the last mail's.
    [Fact]
    public void MailHeaderShowsTheFirstAttachmentByItsKind()
    {
        TestScene.CodeUpdateManager();
        GameObject row = TestScene.View(UIPrefabManager.UIDefine["MailItem"]);
        UITexture icon = row.transform.Find("Icon/Icon").GetComponent<UITexture>();
        GameObject iconObj = row.transform.Find("Icon").gameObject;
        GameObject talentObj = row.transform.Find("TalentStone").gameObject;
        MailItem_UI ui = row.GetComponent<MailItem_UI>();

        MailInfo mail = new MailInfo { InstanceID = 7, Title = "Gift" };
        mail.Accessories.Add(new MailItem { type = MailItemType.MIT_BaodiCard, id = 1, count = 1 });
        ui.UpdateMailItem(mail);
        Assert.True(talentObj.activeSelf);
        Assert.False(iconObj.activeSelf);

        mail.Accessories[0] = new MailItem { type = MailItemType.MIT_HeroSkin, id = 501, count = 1 };
        ui.UpdateMailItem(mail);
        Assert.True(iconObj.activeSelf);
        Assert.False(talentObj.activeSelf);
        Assert.Equal(120, icon.width);

        mail.Accessories[0] = new MailItem { type = MailItemType.MIT_Gold, id = 1, count = 500 };
        ui.UpdateMailItem(mail);
        Assert.True(iconObj.activeSelf);
        Assert.Equal(80, icon.width);

        // Rebound to a mail of four attachments, the reward slots no longer hold the gold one's award.
        Transform slot = row.transform.Find("Accessory/Reward1Pos");
        Assert.Same(mail.Accessories[0], slot.GetComponentInChildren<MailAwardItem>().data);
        MailInfo many = new MailInfo { InstanceID = 8, Title = "Gifts" };
        for (int i = 0; i < 4; i++) many.Accessories.Add(new MailItem { type = MailItemType.MIT_Diamond, id = 2, count = 10 });
        ui.UpdateMailItem(many);
        Assert.Equal(0, slot.childCount);
    }
}
