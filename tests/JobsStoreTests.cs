// Store and welfare jobs from the hall's MenuPanel by clicks, against the servers' stand-in after the login: the store's hero
// row's page lists its skins and weapons and sells a skin, hero 102 is bought with his own skin and weapon; its gem,
// lucky-package, weapon, decoration and package tabs list their rows, the gem is bought (into the gem list), and a lucky package bought reveals its draw; a buy with too few diamonds raises the charge prompt, whose OK opens the charge
// screen; an owned hero, a treasure dig or cloud shares with too little money are refused with their text (the treasure's
// return goes back to the hall); the stamina
// buy and the card page open from the hall's top bar, where the gold card short of gold is refused; the bag opens from the user-info screen (which no hall click
// reaches now: entered by its state) and sells a row; the daily tasks and the welfare menu open their pages with no
// exception, the sign-in's and an activity's claims show their award, the story link counts as read, and the gift-code
// page answers a code.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using cybeZo;
using PlayerUIManager;
using selneRo.GameLogic.Others.GemSystem;
using selneRo.GameLogic.Store;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.UIScript;
using UnityEngine;
using Xunit;

public class JobsStoreTests : IClassFixture<HallLogin>, System.IDisposable
{
    private readonly HallLogin m_login;

    public JobsStoreTests(HallLogin login)
    {
        m_login = login;
        Assert.NotNull(login.Stand);
    }

    public void Dispose()
    {
        // The menu's static click time goes back to its start, so the classes after (whose clock starts again) can click.
        LastClick(0f);
    }

    static void LastClick(float time)
    {
        typeof(MenuPanel).GetField("_LastClickTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, time);
    }

    internal static void Frames(int n)
    {
        for (int i = 0; i < n; ++i)
        {
            Engine.Run(1);
            System.Threading.Thread.Sleep(5);
        }
    }

    internal static void Click(Transform t)
    {
        t.gameObject.SendMessage("OnClick");
        Frames(30);
    }

    /// <summary>The hall's menu once the login's steps are done, with no screen or message box over it.</summary>
    internal static MenuPanel Hall()
    {
        FieldInfo step = typeof(LoginProcessController).GetField("curLoginProcess", BindingFlags.NonPublic | BindingFlags.Static);
        Assert.True(HallLogin.RunUntil(() => (LoginProcess)step.GetValue(null) == LoginProcess.LP_LASTFINISHED
            && TSingleton<GameStateManager>.GetInstance().CurrentState != GameState.invalid));
        foreach (NGUIBasePanel box in new NGUIBasePanel[] { UIManager.Instance.GetPanelWithType<MessageOKPanel>(), UIManager.Instance.GetPanelWithType<MessageCheckPanel>() })
        {
            if (box != null && box.gameObject.activeSelf) box.Hide();
        }
        // A test before may have left its screen open: back to the hall, as its return does. The menu's click debounce
        // is static: a click time kept from before the engine's clock restarted would refuse every click.
        TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.hall);
        LastClick(-1f);
        Frames(10);
        Engine.Exceptions.Clear();
        return UIManager.Instance.GetPanelWithType<MenuPanel>();
    }

    static string Message()
    {
        MessageOKPanel box = UIManager.Instance.GetPanelWithType<MessageOKPanel>();
        return box != null && box.gameObject.activeInHierarchy ? box.transform.Find("Animation/Content/Label").GetComponent<UILabel>().text : null;
    }

    /// <summary>The texts a price display shows: its Buy and its prices, none for an owned thing.</summary>
    internal static string Shown(StoreItemPriceInfo price)
    {
        return string.Join(" ", price.GetComponentsInChildren<UILabel>().Select(l => l.text).Where(t => t != ""));
    }

    int Money(string field)
    {
        return (int)m_login.Stand.World.Accounts[0].Player[field];
    }

    internal static StoreMenuPanel Store(MenuPanel menu, string tab)
    {
        Click(menu.transform.Find("Panel/Left/Button_Store"));
        StoreMenuPanel store = UIManager.Instance.GetPanelWithType<StoreMenuPanel>();
        Assert.True(HallLogin.RunUntil(() => store.GetComponentsInChildren<UILabel>().Any(l => l.text == tab)));
        Click(store.GetComponentsInChildren<UILabel>().First(l => l.text == tab).transform.parent.parent);
        return store;
    }

    [Fact]
    public void StoreGemAndLuckyPackageTabsListTheirRows()
    {
        StoreMenuPanel store = Store(Hall(), "Gem");
        List<StoreInscriptionItem_UI> gems = store.GetComponentsInChildren<StoreInscriptionItem_UI>().ToList();
        Assert.Single(gems);
        Assert.Equal("Red 1", gems[0].GetComponent<XDataStoreInscriptionItem_UI>().InscriptionName.text);

        Click(store.GetComponentsInChildren<UILabel>().First(l => l.text == "LuckyPackage").transform.parent.parent);
        StoreLuckyPackagePanel lucky = store.GetComponentInChildren<StoreLuckyPackagePanel>();
        Assert.Equal("Lucky Package", lucky.transform.Find("packageItem/title").GetComponent<UILabel>().text);
        Assert.Equal(2, lucky.GetComponentsInChildren<BaseAward>().Length);

        // The weapon, decoration and package tabs list their rows; the package's buy box shows its price.
        Click(Tab(store, "Weapon"));
        Assert.Equal("Weapon 101 B", store.GetComponentInChildren<StoreWeaponItem_UI>().transform.Find("name").GetComponent<UILabel>().text);
        // The weapon row clicked shows its selection mark.
        Transform weapon = store.GetComponentInChildren<StoreWeaponItem_UI>().transform;
        Click(weapon);
        Assert.True(weapon.Find("IsChoosed").gameObject.activeSelf);
        Click(Tab(store, "Decoration"));
        Assert.Equal("Gold Frame", store.GetComponentInChildren<StoreDecorationItem_UI>().lbDecorationName.text);
        // The frame's row shows its Buy and price; bought (50 diamonds), none, also with the store opened again.
        System.Func<StoreItemPriceInfo> frame = () => store.GetComponentInChildren<StoreDecorationItem_UI>().transform.Find("priceDisplay").GetComponent<StoreItemPriceInfo>();
        Assert.Equal("Buy 50", Shown(frame()));
        Click(frame().transform.parent.Find("Animation/BuyButton"));
        Click(UIManager.Instance.GetPanelWithType<StoreBuyConfirmPanel>().objBuyButton_0.transform);
        MessageCheckPanel equip = null;
        Assert.True(HallLogin.RunUntil(() => (equip = UIManager.Instance.GetPanelWithType<MessageCheckPanel>()) != null && equip.gameObject.activeInHierarchy));
        Assert.Equal("", Shown(frame()));
        Click(store.transform.Find("UserMoney/ReturnButton/ReturnButton"));
        store = Store(Hall(), "Decoration");
        Assert.Equal("", Shown(frame()));
        Click(Tab(store, "Package"));
        StorePackagePanel package = store.GetComponentInChildren<StorePackagePanel>();
        Assert.Equal("Festival Package", package.transform.Find("packageItem/title").GetComponent<UILabel>().text);
        Click(package.transform.Find("buyBtn"));
        StorePackageMsgPanel box = UIManager.Instance.GetPanelWithType<StorePackageMsgPanel>();
        Assert.True(HallLogin.RunUntil(() => box.transform.Find("price/root/diamond/price/Num").GetComponent<UILabel>().text == "100"));
        box.Hide();
        Assert.Empty(Engine.Exceptions);
    }

    // The gem tab's row bought with its one price (100 gold) shows its answer; the stand-in takes the gold, and the
    // gem is one more in the gem screen's list (reached from the hall once the store's return is clicked).
    [Fact]
    public void GemIsBoughtFromTheGemTab()
    {
        int gold = Money("charGold");
        int gems = TSingleton<GemSystem>.GetInstance().itemMgr.GetAllInstance().Count(g => g.itemID == 60101);
        StoreMenuPanel store = Store(Hall(), "Gem");
        Click(store.GetComponentInChildren<StoreInscriptionItem_UI>().transform.Find("Animation/BuyButton"));
        Click(UIManager.Instance.GetPanelWithType<StoreBuyConfirmPanel>().objBuyButton_0.transform);
        Assert.True(HallLogin.RunUntil(() => Message() != null));
        Assert.Equal("Bought.", Message());
        Assert.Equal(gold - 100, Money("charGold"));

        Click(UIManager.Instance.GetPanelWithType<MessageOKPanel>().transform.Find("Animation/Content/Button"));
        Click(store.transform.Find("UserMoney/ReturnButton/ReturnButton"));
        Assert.True(HallLogin.RunUntil(() => TSingleton<GameStateManager>.GetInstance().CurrentState == GameState.hall));
        LastClick(-1f);
        Click(UIManager.Instance.GetPanelWithType<MenuPanel>().GetComponent<XDataMenuPanel>().objLeftButtons[1].transform);
        Click(UIManager.Instance.GetPanelWithType<GemPagePanel>().transform.Find("Anchor_Center/Button_Equip"));
        Transform attack = UIManager.Instance.GetPanelWithType<GemListPanel>().transform.Find("Anchor_Right/ListPanel/Table/Attack");
        Click(attack);
        GemItem red = attack.GetComponentsInChildren<GemItem>().Single(g => g.mItemInfo.itemID == 60101);
        Assert.Equal("x" + (gems + 1), red.GetComponent<XDataGemItem>().count.text);
        Assert.Empty(Engine.Exceptions);
    }

    static Transform Tab(StoreMenuPanel store, string tab)
    {
        return store.GetComponentsInChildren<UILabel>().First(l => l.text == tab).transform.parent.parent;
    }

    // A lucky package bought (with gold) gives one of its contents, drawn by the stand-in, which its page reveals.
    [Fact]
    public void LuckyPackageBoughtGivesADrawOfItsContents()
    {
        LitJson.JsonData player = m_login.Stand.World.Accounts[0].Player;
        int gold = (int)player["charGold"];
        player["charGold"] = 3000;
        try
        {
            StoreLuckyPackagePanel lucky = Store(Hall(), "LuckyPackage").GetComponentInChildren<StoreLuckyPackagePanel>();
            Click(lucky.transform.Find("buyBtn_2"));
            UILabel name = lucky.GetComponent<XDataStoreLuckyPackagePanel>().lbItemName;
            Assert.True(HallLogin.RunUntil(() => name.gameObject.activeInHierarchy && name.text != ""));
            // Gold 500 (paid with the gold left) or five talent stones (in the bag).
            Assert.True(name.text == "Gold" ? Money("charGold") == 500 : name.text == "Talent Stone" && Money("charGold") == 0, name.text);
            Assert.Empty(Engine.Exceptions);
        }
        finally
        {
            player["charGold"] = gold;
        }
    }

    // The store's charge prompt (the refusal 1045's text) opens the charge screen on OK; nothing is taken.
    [Fact]
    public void BuyWithTooFewDiamondsOpensTheChargeScreen()
    {
        int credit = Money("charCredit");
        StoreLuckyPackagePanel lucky = Store(Hall(), "LuckyPackage").GetComponentInChildren<StoreLuckyPackagePanel>();
        Click(lucky.transform.Find("nextBtn"));
        Frames(30);
        Assert.Equal("Great Lucky Package", lucky.transform.Find("packageItem/title").GetComponent<UILabel>().text);
        Click(lucky.transform.Find("buyBtn_1"));
        MessageCheckPanel prompt = null;
        Assert.True(HallLogin.RunUntil(() => (prompt = UIManager.Instance.GetPanelWithType<MessageCheckPanel>()) != null && prompt.gameObject.activeInHierarchy));
        Click(prompt.transform.Find("OkButton"));
        ChargePanel charge = UIManager.Instance.GetPanelWithType<ChargePanel>();
        Assert.True(charge != null && charge.gameObject.activeInHierarchy);
        Assert.Equal(credit, Money("charCredit"));
        charge.Hide();
    }

    // The seed's player owns hero 101: the stand-in refuses it (1047) and the buy box's message says why. Its skin is sold
    // on its page.
    [Fact]
    public void OwnedHeroIsRefusedWithItsText()
    {
        int gold = Money("charGold");
        StoreMenuPanel store = Store(Hall(), "Hero");
        Click(store.GetComponentInChildren<StoreHeroItemInfo_UI>().objBuyButton.transform);
        // The buy box shows its price display (read before the display's logic was bound, it threw).
        StoreBuyConfirmPanel confirm = UIManager.Instance.GetPanelWithType<StoreBuyConfirmPanel>();
        Assert.NotNull(confirm.priceDisplay);
        Assert.Empty(Engine.Exceptions);
        Click(confirm.objBuyButton_2.transform);
        Assert.True(HallLogin.RunUntil(() => Message() != null));
        Assert.Equal("You already own this.", Message());
        Assert.Equal(gold, Money("charGold"));
        UIManager.Instance.GetPanelWithType<MessageOKPanel>().Hide();

        // The hero row's page lists its skins and weapons (none, its views read before bound): 10100 and 50100 owned, 10101
        // at its price; 10101 picked and bought with too little gold is refused, then paid and owned on both sides, and the
        // page's price shows it owned. It opens with no view part missing (the rows' highlight, read before bound, was), and
        // the picked row is the one highlighted.
        List<string> missing = new List<string>();
        Application.LogCallback heard = (message, stack, type) => { if (message.Contains("A view part is missing.")) missing.Add(message); };
        Application.logMessageReceived += heard;
        Click(store.GetComponentInChildren<StoreHeroItemInfo_UI>().transform);
        Application.logMessageReceived -= heard;
        Assert.Empty(missing);
        StoreAvatarPanel avatar = UIManager.Instance.GetPanelWithType<StoreAvatarPanel>();
        StoreSkinItem[] skins = avatar.GetComponentsInChildren<StoreSkinItem>();
        Assert.Equal(new[] { 10100, 10101 }, skins.Select(s => s.CurHeroSkinId));
        Assert.Equal(new[] { false, true }, skins.Select(s => s.priceDisplay.objCanBuyRoot.activeSelf));
        Assert.Equal("Buy 150 1500", Shown(skins[1].priceDisplay));
        Assert.Equal(new[] { "50100 False", "50101 True" }, avatar.GetComponentsInChildren<StoreWeaponItem>().Select(w => w.CurHeroWeaponId + " " + w.priceDisplay.objCanBuyRoot.activeSelf));
        StoreWeaponItem[] weapons = avatar.GetComponentsInChildren<StoreWeaponItem>();
        bool[] weaponsLit = weapons.Select(w => w.highLight.IsSelected).ToArray();
        Click(skins[1].transform);
        // The clicked skin is the one highlighted; the weapons' highlights, a group apart, stay as they were; a clicked
        // weapon (its buy box closed) is the one highlighted of its list.
        Assert.Equal(new[] { false, true }, skins.Select(s => s.highLight.IsSelected));
        Assert.Equal(weaponsLit, weapons.Select(w => w.highLight.IsSelected));
        Click(weapons[1].transform);
        confirm.Hide();
        Assert.Equal(new[] { false, true }, weapons.Select(w => w.highLight.IsSelected));
        LitJson.JsonData player = m_login.Stand.World.Accounts[0].Player;
        foreach (int money in new[] { 1000, gold })
        {
            player["charGold"] = money;
            Click(avatar.objBuyButton_1.transform);
            Click(confirm.objBuyButton_2.transform);
            Assert.True(HallLogin.RunUntil(() => Message() != null));
            Assert.Equal(money < 1500 ? "Not enough gold." : "Bought.", Message());
            UIManager.Instance.GetPanelWithType<MessageOKPanel>().Hide();
        }
        Assert.Equal(gold - 1500, Money("charGold"));
        Assert.True(HallLogin.RunUntil(() => !skins[1].priceDisplay.objCanBuyRoot.activeSelf && !avatar.priceDisplay.objCanBuyRoot.activeSelf));
        Assert.Contains("{\"type\":5,\"id\":10101}", player["owned"].ToJson());
        // Its row and the page show no Buy or price (they are the can-buy root's), also when the store is opened again;
        // 50101's stay.
        Assert.Equal(new[] { "", "" }, new[] { Shown(skins[1].priceDisplay), Shown(avatar.priceDisplay) });
        Click(avatar.objReturnButton.transform);
        Click(store.transform.Find("UserMoney/ReturnButton/ReturnButton"));
        store = Store(Hall(), "Hero");
        Click(store.GetComponentInChildren<StoreHeroItemInfo_UI>().transform);
        avatar = UIManager.Instance.GetPanelWithType<StoreAvatarPanel>();
        Assert.Equal(new[] { "", "", "Buy 100 2000" }, new[] { Shown(avatar.GetComponentsInChildren<StoreSkinItem>().Single(s => s.CurHeroSkinId == 10101).priceDisplay),
            Shown(avatar.priceDisplay), Shown(avatar.GetComponentsInChildren<StoreWeaponItem>().Single(w => w.CurHeroWeaponId == 50101).priceDisplay) });
        Click(avatar.objReturnButton.transform);
        Assert.Empty(Engine.Exceptions);
    }

    // Hero 102 (8000 gold) is refused short of gold (1046); with the gold, he is bought with his own skin and weapon,
    // and the hall's hero rows show him.
    [Fact]
    public void HeroIsBoughtWithHisOwnSkinAndWeaponAndShowsInTheHall()
    {
        int gold = Money("charGold");
        StoreMenuPanel store = Store(Hall(), "Hero");
        Transform buy = store.GetComponentsInChildren<StoreHeroItemInfo_UI>().Single(h => h.CurStoreItem.ItemID == 102).objBuyButton.transform;
        Click(buy);
        Click(UIManager.Instance.GetPanelWithType<StoreBuyConfirmPanel>().objBuyButton_2.transform);
        Assert.True(HallLogin.RunUntil(() => Message() != null));
        Assert.Equal("Not enough gold.", Message());
        UIManager.Instance.GetPanelWithType<MessageOKPanel>().Hide();
        m_login.Stand.World.Accounts[0].Player["charGold"] = gold + 8000;
        Click(buy);
        Click(UIManager.Instance.GetPanelWithType<StoreBuyConfirmPanel>().objBuyButton_2.transform);
        var owns = UserItemOwnStateMgr.GetInstance().GetItemOwnState;
        Assert.True(HallLogin.RunUntil(() => owns(StoreItem.BelongingType.Hero, 102)));
        Assert.Equal(gold, Money("charGold"));
        Assert.True(owns(StoreItem.BelongingType.HEROSKIN, 10200));
        Assert.True(owns(StoreItem.BelongingType.WEAPON, 50200));
        Assert.Equal("", Shown(store.GetComponentsInChildren<StoreHeroItemInfo_UI>().Single(h => h.CurStoreItem.ItemID == 102).priceDisplay));
        Click(store.transform.Find("UserMoney/ReturnButton/ReturnButton"));
        Assert.Contains(102, UIManager.Instance.GetPanelWithType<HeroStarPanel>().GetComponentsInChildren<HeroStarItem>().Select(r => r.CurrentHeroID));
        Assert.Empty(Engine.Exceptions);
    }

    // Ten coin digs cost more gold than the player holds: refused (1046) with its text.
    [Fact]
    public void TreasureDigWithTooLittleGoldShowsWhy()
    {
        Click(Hall().transform.Find("Panel/Right/Button_Treasure"));
        Assert.Equal(GameState.GACHA_VIEW, TSingleton<GameStateManager>.GetInstance().CurrentState);
        TreasurePanel treasure = Object.FindObjectsOfType<TreasurePanel>().Single(t => t.gameObject.activeInHierarchy);
        Assert.Equal("9000", treasure.transform.Find("PageRoot/Coin/Btn_2/Num").GetComponent<UILabel>().text);
        Click(treasure.transform.Find("PageRoot/Coin/Btn_2"));
        Assert.True(HallLogin.RunUntil(() => Message() != null));
        Assert.Equal("Not enough gold.", Message());
        // The money bar's return goes back to the hall.
        Click(treasure.transform.Find("PageRoot/UserMoney/ReturnButton/ReturnButton"));
        Assert.Equal(GameState.hall, TSingleton<GameStateManager>.GetInstance().CurrentState);
        Assert.False(treasure.transform.Find("PageRoot/UserMoney").gameObject.activeInHierarchy);
        Assert.Empty(Engine.Exceptions);
    }

    // Once the free coin dig is used (the wait the server then tells, asked when its result closes), the
    // coin dig shows its price again in place of the free text.
    [Fact]
    public void TreasureCoinDigShowsItsPriceAgainAfterTheFreeOne()
    {
        Click(Hall().transform.Find("Panel/Right/Button_Treasure"));
        TreasurePanel treasure = Object.FindObjectsOfType<TreasurePanel>().Single(t => t.gameObject.activeInHierarchy);
        UILabel price = treasure.transform.Find("PageRoot/Coin/Btn_1/Num").GetComponent<UILabel>();
        Assert.True(HallLogin.RunUntil(() => price.text != "1000"));
        LitJson.JsonData own = GameServer.OwnState.Own(m_login.Stand.World, m_login.Stand.World.Accounts[0], "treasure");
        own["coinFreeAt"] = GameServer.OwnState.Now() + 3600;
        TSingleton<selneRo.GameLogic.Others.TreasureSystem.TreasureSystem>.GetInstance().RequestTreasurteFreeTime();
        Assert.True(HallLogin.RunUntil(() => price.text == "1000"));
        own["coinFreeAt"] = 0;
        Click(treasure.transform.Find("PageRoot/UserMoney/ReturnButton/ReturnButton"));
        Assert.Empty(Engine.Exceptions);
    }

    // Shares of the cloud store's diamond item for a player with no diamonds: refused (1045) with its text.
    [Fact]
    public void CloudSharesWithTooFewDiamondsShowWhy()
    {
        LitJson.JsonData player = m_login.Stand.World.Accounts[0].Player;
        int credit = (int)player["charCredit"];
        player["charCredit"] = 0;
        try
        {
            StoreMenuPanel store = Store(Hall(), "Cloud");
            Assert.True(HallLogin.RunUntil(() => store.GetComponentsInChildren<StoreCloudItem>().Length > 0));
            Click(store.GetComponentsInChildren<StoreCloudItem>()[0].transform);
            StoreCloudDetailPanel detail = UIManager.Instance.GetPanelWithType<StoreCloudDetailPanel>();
            Click(detail.transform.Find("ClickMask/Right/Group/ButtonStatus/ButtonBuy"));
            MessageDisclaimerPanel disclaimer = UIManager.Instance.GetPanelWithType<MessageDisclaimerPanel>();
            if (disclaimer != null && disclaimer.gameObject.activeInHierarchy)
            {
                Click(disclaimer.transform.Find("toggle"));
                Click(disclaimer.OkButton.transform);
            }
            StoreBuyManyConfirmPanel many = UIManager.Instance.GetPanelWithType<StoreBuyManyConfirmPanel>();
            Click(many.transform.Find("Animation/Content/OneButtonRoot/BuyButton_0"));
            Assert.True(HallLogin.RunUntil(() => Message() != null));
            Assert.Equal("Not enough diamonds.", Message());
            Assert.Empty(Engine.Exceptions);
        }
        finally
        {
            player["charCredit"] = credit;
        }
    }

    // The hall's stamina buy sells stamina at the stand-in's price of that buy; the stamina card's tag opens the card page.
    [Fact]
    public void StaminaBuyAndCardPageOpenFromTheHall()
    {
        MenuPanel menu = Hall();
        int credit = Money("charCredit");
        Click(menu.transform.Find("Panel/Top/Power/AddBtn"));
        BuyPowerPanel buy = UIManager.Instance.GetPanelWithType<BuyPowerPanel>();
        LitJson.JsonData power = GameServer.OwnState.Own(m_login.Stand.World, m_login.Stand.World.Accounts[0], "power");
        int price = (int)power["buyPrices"][(int)power["buyTimes"]];
        Click(buy.transform.Find("Animation/Content/BuyButton"));
        Assert.True(HallLogin.RunUntil(() => Message() != null));
        Assert.Equal(credit - price, Money("charCredit"));
        buy.Hide();

        Transform card = menu.transform.Find("Panel/Top/PowerCard");
        Click(card.Find("NoHave").gameObject.activeInHierarchy ? card.Find("NoHave") : card.Find("Have"));
        StoreCardPanel cards = UIManager.Instance.GetPanelWithType<StoreCardPanel>();
        Assert.True(cards.gameObject.activeInHierarchy);
        Assert.NotEmpty(cards.GetComponentsInChildren<StoreCardItem>());
        // The gold card (30000 gold) bought short of gold: refused (1046) with its text.
        int gold = Money("charGold");
        Click(cards.transform.Find("scrollView/Grid/0001/BuyButtonPrecious"));
        Click(UIManager.Instance.GetPanelWithType<BuyMonthCardPanel>().transform.Find("Animation/Content/Button"));
        Assert.True(HallLogin.RunUntil(() => Message() == "Not enough gold."), Message());
        Assert.Equal(gold, Money("charGold"));
        cards.Hide();
        Assert.Empty(Engine.Exceptions);
    }

    // The bag opens from the user-info screen's bag button; the exp card (sold at 50) is checked and sold. No hall
    // click enters the user-info screen (state player) since the menu's user-info button opens the profile: entered
    // here by its state.
    [Fact]
    public void BagOpensFromTheUserInfoScreenAndSellsACheckedRow()
    {
        Hall();
        TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.player);
        Frames(30);
        Click(UIManager.Instance.GetPanelWithType<PlayerInfoPanel>().transform.Find("BagButton"));
        PlayerDepotPanel bag = UIManager.Instance.GetPanelWithType<PlayerDepotPanel>();
        Assert.Equal(GameState.playDepot, TSingleton<GameStateManager>.GetInstance().CurrentState);
        Click(bag.transform.Find("ComPanel/Buttons/2"));
        Assert.Empty(bag.GetComponentsInChildren<PlayerDepotItem>());
        Click(bag.transform.Find("ComPanel/Buttons/1"));
        Assert.Contains(bag.GetComponentsInChildren<PlayerDepotItem>(), r => r.itemName.text == "Exp Card");
        // The bag's items (bagId 0) are worn by no hero: no row names the owned hero as their owner.
        Assert.All(bag.GetComponentsInChildren<PlayerDepotItem>(), r => Assert.False(r.itemOwnerHero.enabled));

        int gold = Money("charGold");
        Click(bag.transform.Find("ComPanel/Buttons/Sell"));
        PlayerDepotItem card = bag.GetComponentsInChildren<PlayerDepotItem>().First(r => r.itemName.text == "Exp Card");
        Click(card.sellCheckBox.transform);
        Assert.True(card.sellCheckBox.value);
        Click(bag.transform.Find("ComPanel/Buttons/Confirm"));
        Assert.True(HallLogin.RunUntil(() => Message() != null));
        Assert.Equal("Sold 1 item(s).", Message());
        Assert.Equal(gold + 50, Money("charGold"));
        Assert.DoesNotContain(bag.GetComponentsInChildren<PlayerDepotItem>(), r => r.itemName.text == "Exp Card");
        // Still selling: the sellable rows left (the box) keep their checkboxes.
        Assert.True(bag.GetComponentsInChildren<PlayerDepotItem>().Single(r => r.itemName.text == "Box").sellCheckBox.gameObject.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>The name shown by the award popup, once it shows; the popup is then closed.</summary>
    static string Acquired()
    {
        AcquirePropPanel popup = null;
        Assert.True(HallLogin.RunUntil(() => (popup = UIManager.Instance.GetPanelWithType<AcquirePropPanel>()) != null && popup.gameObject.activeInHierarchy));
        string name = popup.GetComponentInChildren<XDataAcquirePropItem>().name.text;
        popup.OnHideImm();
        return name;
    }

    // The welfare menu's gift-code page (the server's feature flag opens it): a code it does not know is refused
    // with its text, a known one shows its gift.
    [Fact]
    public void GiftCodePageOpensFromWelfareAndACodeIsAnswered()
    {
        Click(Hall().transform.Find("Panel/Right/Button_Package"));
        PackageMenuPanel welfare = UIManager.Instance.GetPanelWithType<PackageMenuPanel>();
        Click(welfare.transform.Find("Menu/ScrollView/Menu/9999"));
        ActivationAwardPage page = welfare.GetComponentInChildren<ActivationAwardPage>();
        UIInput code = page.transform.Find("objInputPage/codeInput").GetComponent<UIInput>();
        code.value = "NOSUCHCODE";
        code.Submit();
        Assert.True(HallLogin.RunUntil(() => Message() != null));
        Assert.Equal("The request was refused.", Message());
        UIManager.Instance.GetPanelWithType<MessageOKPanel>().Hide();
        code.value = "WELCOME";
        code.Submit();
        Assert.True(HallLogin.RunUntil(() => page.transform.Find("objShowResultPage").gameObject.activeSelf));
        Assert.Equal("Welcome gift", page.transform.Find("objShowResultPage/lbGiftTitle").GetComponent<UILabel>().text);
        Assert.Single(page.GetComponentsInChildren<ActivationGiftItem>());
        Assert.Empty(Engine.Exceptions);
    }

    // The daily tasks and the welfare menu (each of its pages by its menu item) open from the hall; a sign-in's and
    // an activity's claim show their award; the story entry's link opened makes it claimable.
    [Fact]
    public void TasksAndWelfareOpenFromTheHallWithNoException()
    {
        MenuPanel menu = Hall();
        Click(menu.transform.Find("Panel/Right/Button_Task"));
        Assert.Equal(GameState.everydaytask, TSingleton<GameStateManager>.GetInstance().CurrentState);

        menu = Hall();
        Click(menu.transform.Find("Panel/Right/Button_Package"));
        Assert.Equal(GameState.packageAward, TSingleton<GameStateManager>.GetInstance().CurrentState);
        PackageMenuPanel welfare = UIManager.Instance.GetPanelWithType<PackageMenuPanel>();
        // The sign-in page's claim and the first-week activity's claim each show their award in the award popup.
        Click(welfare.transform.Find("pagesRoot/ActivitySignInPanel/monthSignIn/getBtn"));
        Assert.Equal("Red 1", Acquired());
        Click(welfare.transform.Find("Menu/ScrollView/Menu/0100"));
        Assert.True(HallLogin.RunUntil(() => welfare.GetComponentsInChildren<OperatorActivityItem>().Any(r => r.transform.Find("canGet").gameObject.activeInHierarchy)));
        Click(welfare.GetComponentsInChildren<OperatorActivityItem>().First(r => r.transform.Find("canGet").gameObject.activeInHierarchy).transform.Find("canGet"));
        Assert.Equal("Red 1", Acquired());
        // The story entry's go opens the activities' story link; the server counts it read, and its award can be taken.
        OperatorActivityItem story = welfare.GetComponentsInChildren<OperatorActivityItem>().First(r => r.ID == 3);
        Click(story.transform.Find("go"));
        Assert.Equal("https://example.com/story", Application.LastOpenedURL);
        Assert.True(HallLogin.RunUntil(() => welfare.GetComponentsInChildren<OperatorActivityItem>().Any(r => r.ID == 3 && r.transform.Find("canGet").gameObject.activeInHierarchy)));
        Transform items = welfare.transform.Find("Menu/ScrollView/Menu");
        Assert.True(items.childCount > 0);
        for (int i = 0; i < items.childCount; ++i)
        {
            Click(items.GetChild(i));
        }
        Assert.Empty(Engine.Exceptions);
    }
}

/// <summary>The cloud store in a login of its own: the store is opened before the game server's first heartbeat.</summary>
public class JobsStoreCloudTests : IClassFixture<HallLogin>
{
    private readonly HallLogin m_login;

    public JobsStoreCloudTests(HallLogin login)
    {
        m_login = login;
    }

    // The cloud store's share buy opens its confirm each time while shares remain, the disclaimer once agreed no
    // more: a buy soon after the login, a pause longer than the game server's heartbeat (whose answer tells the server's
    // time zone again) and a second buy; the stand-in sells both shares, which the detail's progress (priced in diamonds)
    // and my cloud's row show; my cloud's progress counts the two buys.
    [Fact]
    public void CloudShareBuyOpensItsConfirmEachTime()
    {
        StoreMenuPanel store = JobsStoreTests.Store(JobsStoreTests.Hall(), "Cloud");
        Assert.True(HallLogin.RunUntil(() => store.GetComponentsInChildren<StoreCloudItem>().Length > 0));
        JobsStoreTests.Click(store.GetComponentsInChildren<StoreCloudItem>()[0].transform);
        StoreCloudDetailPanel detail = UIManager.Instance.GetPanelWithType<StoreCloudDetailPanel>();
        LitJson.JsonData item = GameServer.OwnState.Find(m_login.Stand.World.Section("cloud")["list"], "keyId", 1);
        int sold = (int)item["hasBuyTimes"];
        for (int buy = 0; buy < 2; ++buy)
        {
            JobsStoreTests.Click(detail.transform.Find("ClickMask/Right/Group/ButtonStatus/ButtonBuy"));
            MessageDisclaimerPanel disclaimer = UIManager.Instance.GetPanelWithType<MessageDisclaimerPanel>();
            Assert.Equal(buy == 0, disclaimer != null && disclaimer.IsShow);
            if (buy == 0)
            {
                JobsStoreTests.Click(disclaimer.transform.Find("toggle"));
                JobsStoreTests.Click(disclaimer.OkButton.transform);
            }
            StoreBuyManyConfirmPanel many = UIManager.Instance.GetPanelWithType<StoreBuyManyConfirmPanel>();
            Assert.True(many != null && many.IsShow, "buy " + buy + ": " + detail.transform.Find("ClickMask/Right/Group/ButtonStatus/Over").GetComponent<UILabel>().text);
            JobsStoreTests.Click(many.transform.Find("Animation/Content/OneButtonRoot/BuyButton_0"));
            Assert.True(HallLogin.RunUntil(() => (int)item["hasBuyTimes"] == sold + buy + 1 && !many.IsShow));
            JobsStoreTests.Frames(500);
        }
        Assert.Equal((sold + 2) + "/20", detail.GetComponent<XDataStoreCloudDetailPanel>().Progress.text);
        Assert.Equal(BasePriceItem.diamondIcon, detail.transform.Find("ClickMask/Right/Group/ButtonStatus/ButtonBuy/Icon").GetComponent<UISprite>().spriteName);
        JobsStoreTests.Click(detail.transform.Find("ClickMask/Return/ReturnButton"));
        JobsStoreTests.Click(store.transform.Find("panelRoot/selneRo.Project.UIScript.StoreCloudPanel/BottomRight/MyCloudBuyButton"));
        StoreCloudMyPanel mine = UIManager.Instance.GetPanelWithType<StoreCloudMyPanel>();
        Assert.True(HallLogin.RunUntil(() => mine.GetComponentsInChildren<StoreCloudMineItem>().Length > 0));
        Assert.Equal(new[] { "2" }, mine.GetComponentsInChildren<StoreCloudMineItem>().Select(r => r.GetComponent<XDataStoreCloudMineItem>().BuyNum.text));
        Assert.Equal("2/5", mine.GetComponent<XDataStoreCloudMyPanel>().Progress.text);
        Assert.Empty(Engine.Exceptions);
    }
}

/// <summary>The activity page on TempActivityPanel, in a login of its own: the page is told before the welfare menu is built.</summary>
public class JobsStoreTempActivityTests : IClassFixture<HallLogin>
{
    private readonly HallLogin m_login;

    public JobsStoreTempActivityTests(HallLogin login)
    {
        m_login = login;
    }

    // A one-entry activity page (pages 80-99 show on TempActivityPanel) whose entry is finished: its claimable
    // button takes the award; the page shown again shows it claimed.
    [Fact]
    public void TempActivityPagesClaimableButtonTakesItsAward()
    {
        lock (m_login.Stand.Sync)
        {
            GameServer.Session game = m_login.Stand.Sessions(GameServer.ServerKind.Game).Find(s => s.Account != null);
            LitJson.JsonData activities = GameServer.OwnState.Own(game, "operatorActivity");
            LitJson.JsonData pages = GameServer.OwnState.List(activities, "pages");
            pages.Add(LitJson.JsonMapper.ToObject("{\"page\": 80, \"sort\": 3, \"tag\": 0, \"mainTitle\": \"Weekend\", \"intro\": \"\", "
                + "\"beginTime\": 1767225600, \"endTime\": 0, \"types\": [1], \"items\": [{\"ID\": 80, \"finishNum\": 1, \"gotAward\": false, "
                + "\"activityType\": 1, \"sort\": 1, \"title\": \"Weekend game\", \"description\": \"Play one game.\", \"conditionItemID\": 0, "
                + "\"conditionCount\": 1, \"buttonJumpType\": 0, \"awards\": [{\"itemID\": 60101, \"itemCount\": 1, \"endTime\": 0}]}]}"));
            activities["pages"] = pages;
            game.Send(5301, activities);
        }
        Assert.True(HallLogin.RunUntil(() => TSingleton<selneRo.GameLogic.Others.PackageSystem.PackageSystem>.GetInstance().operatorActivityMgr.activityDic.ContainsKey(80)));
        JobsStoreTests.Click(JobsStoreTests.Hall().transform.Find("Panel/Right/Button_Package"));
        PackageMenuPanel welfare = UIManager.Instance.GetPanelWithType<PackageMenuPanel>();
        JobsStoreTests.Click(welfare.transform.Find("Menu/ScrollView/Menu/0080"));
        Transform claim = welfare.GetComponentInChildren<TempActivityPanel>().transform.Find("canGetBtn");
        Assert.True(claim.gameObject.activeInHierarchy);
        JobsStoreTests.Click(claim);
        Assert.True(HallLogin.RunUntil(() => TSingleton<selneRo.GameLogic.Others.PackageSystem.PackageSystem>.GetInstance().operatorActivityMgr.activityDic[80].activityItemList[0].isGotAward));
        JobsStoreTests.Click(welfare.transform.Find("Menu/ScrollView/Menu/0100"));
        JobsStoreTests.Click(welfare.transform.Find("Menu/ScrollView/Menu/0080"));
        Assert.False(claim.gameObject.activeInHierarchy);
        Assert.True(claim.parent.Find("gotBtn").gameObject.activeInHierarchy);
        Assert.Empty(Engine.Exceptions);
    }
}
