// The game login's notices reach the hall's systems, which exist from the game's start; then, each reached
// from the hall by clicks after the stand-in login: the hall's hero rows (the owned heroes) and a row's hero page
// with the hero's stars, its weapon page (a weapon bought, its paid rebuild) and a skin bought, a seed gem into a
// page slot, two talents activated and reset to two others, the mails and an attachment claimed, a chip
// exchange from the daily tasks' chip store, the store's hero page showing the owned hero as owned.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using cybeZo;
using PlayerUIManager;
using selneRo.GameLogic.GameHallLogic.Chip;
using selneRo.GameLogic.GameHallLogic.HeroManagePage;
using selneRo.GameLogic.Others.GemSystem;
using selneRo.GameLogic.Others.TalentSystem;
using selneRo.GameLogic.Store;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.RemoteScript;
using selneRo.Project.UIScript;
using UnityEngine;
using Xunit;

public class JobsLoginDataTests : IClassFixture<HallLogin>, System.IDisposable
{
    // The menu's 0.3 s debounce keeps the time of its last accepted click in a static; the engine's clock restarts.
    static readonly FieldInfo s_MenuLastClick = typeof(MenuPanel).GetField("_LastClickTime", BindingFlags.NonPublic | BindingFlags.Static);

    readonly HallLogin m_login;

    public JobsLoginDataTests(HallLogin login)
    {
        m_login = login;
    }

    public void Dispose()
    {
        s_MenuLastClick.SetValue(null, 0f);
    }

    static bool RunUntil(System.Func<bool> done)
    {
        return HallLogin.RunUntil(done);
    }

    static T Shown<T>() where T : NGUIBasePanel
    {
        T panel = UIManager.Instance.GetPanelWithType<T>();
        return panel != null && panel.gameObject.activeInHierarchy ? panel : null;
    }

    /// <summary>The panel once it is shown and has started (its buttons answer from its first frame on).</summary>
    static T WaitShown<T>() where T : NGUIBasePanel
    {
        Assert.True(RunUntil(() => Shown<T>() != null));
        Engine.Run(2);
        return Shown<T>();
    }

    static void Click(Transform root, string path)
    {
        root.Find(path).gameObject.SendMessage("OnClick");
    }

    /// <summary>The hall once the login's last step is done (another test of the class may have left a screen open).</summary>
    static MenuPanel Hall()
    {
        FieldInfo step = typeof(LoginProcessController).GetField("curLoginProcess", BindingFlags.NonPublic | BindingFlags.Static);
        Assert.True(RunUntil(() => (LoginProcess)step.GetValue(null) == LoginProcess.LP_LASTFINISHED));
        if (TSingleton<GameStateManager>.GetInstance().CurrentState != GameState.hall)
            TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.hall);
        Assert.True(RunUntil(() => TSingleton<GameStateManager>.GetInstance().CurrentState == GameState.hall && Shown<MenuPanel>() != null));
        // The menu's buttons take one click in 0.3 s: the user has paused since the last test's.
        s_MenuLastClick.SetValue(null, Time.time - 1f);
        return Shown<MenuPanel>();
    }

    /// <summary>The hall's hero row clicked: the hero's page.</summary>
    static HeroManagePanel HeroPage()
    {
        Hall();
        Assert.Single(Shown<HeroStarPanel>().GetComponentsInChildren<HeroStarItem>()).gameObject.SendMessage("OnClick");
        return WaitShown<HeroManagePanel>();
    }

    int Money(string key)
    {
        return (int)m_login.Stand.World.Accounts[0].Player[key];
    }

    LitJson.JsonData Own(string section)
    {
        return GameServer.OwnState.Own(m_login.Stand.World, m_login.Stand.World.Accounts[0], section);
    }

    // The game login's notices (owned items, gems, chips, charge, month cards, amulets, corps, mails, tickets, store
    // recommendations, room switch, head frames) and a match's ban-pick ones each have a system listening from the
    // game's start, before any screen is opened.
    [Fact]
    public void EveryLoginNoticeHasItsHandlerFromTheStart()
    {
        Hall();
        var handlers = (System.Collections.IDictionary)typeof(RemoteManager).GetField("m_handlers", BindingFlags.NonPublic | BindingFlags.Instance)
            .GetValue(TSingleton<RemoteManager>.GetInstance());
        int[] ids = { 1110, 5801, 5803, 5907, 5908, 7501, 7305, 7201, 8101, 5017, 5020, 5022, 6601, 7113, 8501, 9301, 8201, 8204, 8205 };
        Assert.Empty(ids.Where(id => !handlers.Contains(id) || handlers[id] == null));
    }

    // The hall's hero rows are the heroes the stand-in's player owns (UserData's heroes, from the login's 1110), and a
    // row's click opens that hero's page, showing the stars the login told (the seed's one), whose left buttons open its
    // pages.
    [Fact]
    public void HallHeroRowsAreTheOwnedHeroesAndARowOpensItsPage()
    {
        Hall();
        HeroStarItem row = Assert.Single(Shown<HeroStarPanel>().GetComponentsInChildren<HeroStarItem>());
        Assert.Equal(101, row.CurrentHeroID);
        row.gameObject.SendMessage("OnClick");
        Assert.True(RunUntil(() => Shown<HeroManagePanel>() != null));
        Assert.Equal(101, TSingleton<HeroManagePageMgr>.GetInstance().CurShowHeroID);
        GameObject[] stars = Shown<HeroManagePanel>().GetComponent<XDataHeroManagePanel>().objStarNum;
        Assert.Equal(new[] { true, false, false, false, false }, stars.Select(s => s.activeSelf).ToArray());
        // The page's fifth left button opens its skin page.
        Click(Shown<HeroManagePanel>().transform, "Left/4");
        Assert.Equal(HeroManagePageState.Skin, TSingleton<HeroManagePageStateMgr>.GetInstance().CurrentState);
    }

    // The hero page's weapon page lists the hero's weapons, his own one owned (its rebuild button in place of a
    // price and its Buy button); another is bought at its table price (100 credit) on both sides, its Buy going, and its
    // rebuild shows its attributes. Its paid rebuild (gold and 5 patches the player lacks, which the buy box prices at 4
    // diamonds) takes the gold and the diamonds on both sides, closes the boxes and shows the result once: the weapon's
    // new attribute and its old one; it can't be rebuilt again.
    [Fact]
    public void WeaponPageListsTheHerosWeaponsAndABoughtOnesRebuildShowsItsAttributes()
    {
        Click(HeroPage().transform, "Left/2");
        Assert.True(RunUntil(() => Shown<HeroWeaponManagePanel>() != null && Shown<HeroWeaponManagePanel>().GetComponentsInChildren<HeroWeaponManageItem>().Length == 2));
        HeroWeaponManageItem[] rows = Shown<HeroWeaponManagePanel>().GetComponentsInChildren<HeroWeaponManageItem>();
        Assert.Equal(new[] { 50100, 50101 }, rows.Select(r => r.CurHeroWeaponId).ToArray());
        Assert.Equal(new[] { true, false }, rows.Select(r => r.objWeaponRebuildButton.activeSelf).ToArray());
        System.Func<bool[]> buy = () => rows.Select(r => r.transform.Find("ScaleRoot/PriceInfo/CanBuyRoot/BuyButton").gameObject.activeInHierarchy).ToArray();
        Assert.Equal(new[] { false, true }, buy());
        int credit = Money("charCredit");
        Click(rows[1].transform, "ScaleRoot/PriceInfo/CanBuyRoot/BuyButton");
        WaitShown<StoreBuyConfirmPanel>().objBuyButton_1.SendMessage("OnClick");
        Assert.True(RunUntil(() => rows[1].objWeaponRebuildButton.activeSelf && Money("charCredit") == credit - 100
            && TSingleton<UserData>.GetInstance().charCredit == credit - 100));
        Assert.Equal(new[] { false, false }, buy());

        rows[1].objWeaponRebuildButton.SendMessage("OnClick");
        WaitShown<WeaponRebuildPanel>().GetComponent<XDataWeaponRebuildPanel>().objRebuildButton.SendMessage("OnClick");
        Engine.Run(5);
        XDataWeaponAttributePanel attributes = Shown<WeaponRebuildPanel>().GetComponent<XDataWeaponRebuildPanel>().attributePanelList[0];
        Assert.Equal("Weapon 101 B", attributes.lbWeaponName.text);
        Assert.Contains("Crit", attributes.GetComponentsInChildren<UILabel>().Select(l => l.text));

        int gold = Money("charGold");
        Shown<WeaponRebuildPanel>().GetComponent<XDataWeaponRebuildPanel>().objRebuildButton2.SendMessage("OnClick");
        WaitShown<WeaponRebuildBuyConfirmPanel>().objCoinBuyButton.SendMessage("OnClick");
        Assert.Equal("Rebuilding costs 4 diamonds. Go on?", WaitShown<MessageCheckPanel>().GetComponent<XDataMessageCheckPanel>().Content.text);
        Click(Shown<MessageCheckPanel>().transform, "OkButton");
        Assert.True(RunUntil(() => Shown<WeaponRebuildConfirmPanel>() != null));
        Assert.Null(Shown<WeaponRebuildBuyConfirmPanel>());
        Assert.Null(Shown<WeaponRebuildPanel>());
        XDataWeaponAttributePanel[] result = Shown<WeaponRebuildConfirmPanel>().GetComponent<XDataWeaponRebuildConfirmPanel>().attributePanelList;
        Assert.Equal(new[] { "Rare", "Uncommon" }, result.Take(2).Select(r => r.lbWeaponAttributeLv.text));
        // Its third widget shows the new attribute of the same weapon.
        Assert.Equal(new[] { "Weapon 101 B", "Rare" }, new[] { result[2].lbWeaponName.text, result[2].lbWeaponAttributeLv.text });
        Assert.True(RunUntil(() => Money("charGold") == gold - 1000 && Money("charCredit") == credit - 104
            && TSingleton<UserData>.GetInstance().charGold == gold - 1000 && TSingleton<UserData>.GetInstance().charCredit == credit - 104));
        Shown<WeaponRebuildConfirmPanel>().gameObject.SendMessage("OnClick");
        Assert.True(RunUntil(() => Shown<WeaponRebuildConfirmPanel>() == null));
        rows[1].objWeaponRebuildButton.SendMessage("OnClick");
        WaitShown<WeaponRebuildPanel>().GetComponent<XDataWeaponRebuildPanel>().objRebuildButton.SendMessage("OnClick");
        Assert.Equal("This weapon can't be rebuilt yet.", WaitShown<MessageOKPanel>().transform.Find("Animation/Content/Label").GetComponent<UILabel>().text);
        Assert.Equal(gold - 1000, Money("charGold"));
        Click(Shown<MessageOKPanel>().transform, "Animation/Content/Button");
        Shown<WeaponRebuildPanel>().GetComponent<XDataWeaponRebuildPanel>().objCloseButton.SendMessage("OnClick");
        Assert.Empty(Engine.Exceptions);
    }

    // The skin page's skin the player lacks is bought at its table price (1500 gold) on both sides; its buy box shows
    // the skin, none of a weapon's name and attributes; its Buy and price, shown while it is lacking, go once it is owned.
    // The profile's data page counts it among the owned skins, not the hero's own skin 10100.
    [Fact]
    public void ASkinIsBoughtAtItsTablePriceOnBothSides()
    {
        System.Func<string> skins = () => { Click(TestScene.HallOpen<CharInfoMainPanel>("Panel/Left/Button_UserInfo").transform, "Left/Button_Data");
            return WaitShown<CharInfoDataPanel>().transform.Find("Right/Content/Account/HaveInfo/Skin/Num").GetComponent<UILabel>().text; };
        Assert.Equal("0", skins());
        Click(HeroPage().transform, "Left/4");
        Assert.True(RunUntil(() => Shown<HeroSkinManagePanel>() != null && Shown<HeroSkinManagePanel>().GetComponentsInChildren<HeroSkinManageItem>().Length == 2));
        HeroSkinManageItem skin = Shown<HeroSkinManagePanel>().GetComponentsInChildren<HeroSkinManageItem>().Single(r => r.CurHeroSkinId == 10101);
        GameObject buy = skin.transform.Find("PriceInfo/CanBuyRoot/Bg").gameObject;
        GameObject[] price = { skin.priceDisplay.GetComponent<XDataStoreItemPriceInfo>().btnName[0].gameObject, skin.priceDisplay.objOnePriceRoot, skin.priceDisplay.objTwoPriceRoot };
        Assert.True(buy.activeInHierarchy && price.All(p => p.activeInHierarchy));
        int gold = Money("charGold");
        Click(skin.transform, "PriceInfo/CanBuyRoot/Bg");
        StoreBuyConfirmPanel box = WaitShown<StoreBuyConfirmPanel>();
        Assert.Equal("Hero 101 skin", box.lbSkinName.text);
        Assert.False(box.lbWeaponName.gameObject.activeInHierarchy || box.transform.Find("Animation/Content/WeaponRoot/MainAttr").gameObject.activeInHierarchy);
        box.objBuyButton_2.SendMessage("OnClick");
        Assert.True(RunUntil(() => UserItemOwnStateMgr.GetInstance().GetItemOwnState(StoreItem.BelongingType.HeroSkin, 10101)
            && Money("charGold") == gold - 1500 && TSingleton<UserData>.GetInstance().charGold == gold - 1500 && !buy.activeInHierarchy));
        Assert.DoesNotContain(price, p => p.activeInHierarchy);
        Assert.Equal("1", skins());
    }

    // The menu's hero button opens the gem screen holding the stand-in player's gems and gem stones; the page list's
    // equip button shows the gems by type, a gem's click sets it in the chosen page's free slot, and leaving the page (its
    // save prompt's OK) saves the slot on both sides.
    [Fact]
    public void ASeedGemGoesIntoAPageSlotAndIsSavedOnBothSides()
    {
        Hall().GetComponent<XDataMenuPanel>().objLeftButtons[1].SendMessage("OnClick");
        WaitShown<GemPagePanel>();
        GemSystem gems = TSingleton<GemSystem>.GetInstance();
        Assert.Equal(7, gems.itemMgr.GetAllInstance().Count());
        Assert.Equal(50, TSingleton<UserData>.GetInstance().charGemStoneCount);
        Click(Shown<GemPagePanel>().transform, "Anchor_Center/Button_Equip");
        Assert.True(RunUntil(() => Shown<GemListPanel>() != null && Shown<GemListPanel>().GetComponentsInChildren<GemTypeItem>().Any(t => t.hasItem)));
        Transform attack = Shown<GemListPanel>().transform.Find("Anchor_Right/ListPanel/Table/Attack");
        attack.gameObject.SendMessage("OnClick");
        Engine.Run(2);
        attack.GetComponentInChildren<GemItem>().gameObject.SendMessage("OnClick");
        int gem = gems.equipMgr.tempEquipArray[0];
        Assert.True(gem > 0);

        Click(Shown<GemMainPanel>().transform, "Anchor_Left/Menu/Button_Upgrade");
        Click(WaitShown<MessageCheckPanel>().transform, "OkButton");
        LitJson.JsonData page = GameServer.OwnState.Find(Own("gems")["pages"], "pageID", 8);
        Assert.True(RunUntil(() => gems.pageMgr.GetPage(8).slotInstanceIDArray[0] == gem && (int)page["slots"][0]["instanceID"] == gem));
    }

    // The menu's talent button opens the talent screen at the seed's honor (the corps rules' floor, from the login,
    // is 0); two talents the hero's stones pay for are activated on the stand-in and on the client. Their reset, at the
    // price it shows (3 a star, the hero's two talents two stars, in credit: the player holds no other money), turns
    // them off and gives their stones back; the talents then chosen anew complete it: both sides keep them, hold the
    // stones they leave and have the price paid.
    [Fact]
    public void TwoTalentsThePlayerCanPayAreActivatedAndResetToOthers()
    {
        Hall().GetComponent<XDataMenuPanel>().objLeftButtons[2].SendMessage("OnClick");
        TalentPanel talents = WaitShown<TalentPanel>();
        Assert.True(RunUntil(() => TSingleton<TalentSystem>.GetInstance().GetTalentInfoByHeroID(101) != null));
        Engine.Run(2);
        GameObject[] items = talents.GetComponent<XDataTalentPanel>().talentItems;
        LitJson.JsonData hero = GameServer.OwnState.Find(Own("talents")["heroes"], "heroID", 101);
        HeroTalentInfo info = TSingleton<TalentSystem>.GetInstance().GetTalentInfoByHeroID(101);
        foreach (int i in new[] { 0, 2 })
        {
            items[i].SendMessage("OnClick");
            Click(talents.transform, "Right/ActiveButton");
            Assert.True(RunUntil(() => info.ActivedTalentList.Count == i / 2 + 1 && GameServer.OwnState.Ints(hero, "talents").Count == i / 2 + 1));
        }
        Assert.Equal(new[] { 10101, 10201 }, GameServer.OwnState.Ints(hero, "talents"));

        int credit = Money("charCredit");
        Click(talents.transform, "Center/ResetButton");
        Assert.Equal("Resetting the talents costs 6. Reset them?", WaitShown<MessageCheckPanel>().GetComponent<XDataMessageCheckPanel>().Content.text);
        Click(Shown<MessageCheckPanel>().transform, "OkButton");
        Engine.Run(2);
        Assert.Equal("Buy it for 6 credit?", WaitShown<MessageCheckPanel>().GetComponent<XDataMessageCheckPanel>().Content.text);
        Click(Shown<MessageCheckPanel>().transform, "OkButton");
        Assert.Empty(info.ActivedTalentList);
        Assert.Equal(4, info.TalentStoneTotalCount);
        foreach (int i in new[] { 1, 3 })
        {
            items[i].SendMessage("OnClick");
            Click(talents.transform, "Right/ActiveButton");
        }
        Assert.True(RunUntil(() => GameServer.OwnState.Ints(hero, "talents").Count == 2 && Money("charCredit") == credit - 6
            && TSingleton<UserData>.GetInstance().charCredit == credit - 6));
        Assert.Equal(new[] { 10102, 10202 }, GameServer.OwnState.Ints(hero, "talents"));
        Assert.Equal(new[] { 10102, 10202 }, info.ActivedTalentList);
        Assert.Equal(1, (int)hero["stones"]);
        Assert.Equal(1, info.TalentStoneTotalCount);
    }

    // The hall's message button opens the mail screen listing the stand-in player's mails (the login's 6601); claiming
    // the one with an attachment gives its gold on both sides.
    [Fact]
    public void MailScreenListsTheMailsAndAClaimPaysTheAttachment()
    {
        MenuPanel menu = Hall();
        UserData user = TSingleton<UserData>.GetInstance();
        int gold = user.charGold;
        Click(menu.transform, "Panel/Right/Button_Message");
        Assert.True(RunUntil(() => Shown<MessagePanel>() != null && Shown<MessagePanel>().GetComponentsInChildren<MailItem_UI>().Length == 2));
        MailItem_UI[] rows = Shown<MessagePanel>().GetComponentsInChildren<MailItem_UI>();
        Assert.Equal(new[] { "Notice", "Welcome" }, rows.Select(r => r.mailInfo.Title).OrderBy(t => t).ToArray());

        rows.Single(r => r.mailInfo.Accessories.Count > 0).Button.SendMessage("OnClick");
        Assert.True(RunUntil(() => user.charGold == gold + 1000 && (int)m_login.Stand.World.Accounts[0].Player["charGold"] == gold + 1000));
    }

    // The daily tasks' chip button opens the chip store, whose rows (each with its chip price, from the store's 7502)
    // the stand-in player's chips (the login's 7501) pay;
    // a row's exchange takes its chips on both sides, and the store's return goes back to the tasks.
    [Fact]
    public void ChipStoreFromTheTasksExchangesARowThePlayerCanAfford()
    {
        Click(Hall().transform, "Panel/Right/Button_Task");
        WaitShown<EverydayTaskPanel>().GetComponent<XDataEverydayTaskPanel>().objExchangeChip.SendMessage("OnClick");
        Assert.True(RunUntil(() => Shown<ChipExchangePanel>() != null && Shown<ChipExchangePanel>().GetComponentsInChildren<ChipExchangeItem>().Length > 0));
        ChipSystem chips = TSingleton<ChipSystem>.GetInstance();
        Assert.Equal(20, chips.GetChipCount(ChipType.Hero));

        XDataChipExchangeItem row = Shown<ChipExchangePanel>().GetComponentsInChildren<XDataChipExchangeItem>().First(r => r.canExchangeBtn.activeSelf);
        Assert.Equal("5", row.chipCount.text);
        row.canExchangeBtn.SendMessage("OnClick");
        WaitShown<ChipExchangeConfirmPanel>().GetComponent<XDataChipExchangeConfirmPanel>().btn.SendMessage("OnClick");
        LitJson.JsonData heroChips = GameServer.OwnState.Find(Own("chips")["list"], "type", (int)ChipType.Hero);
        Assert.True(RunUntil(() => chips.GetChipCount(ChipType.Hero) < 20 && (int)heroChips["count"] == chips.GetChipCount(ChipType.Hero)));

        Shown<ChipExchangePanel>().GetComponent<XDataChipExchangePanel>().returnBtn.SendMessage("OnClick");
        Assert.True(RunUntil(() => TSingleton<GameStateManager>.GetInstance().CurrentState == GameState.everydaytask));
    }

    // The store's hero page shows the hero the stand-in's player owns (the login's 1110) as owned: its picture in
    // colour and its price display's owned tip.
    [Fact]
    public void StoreHeroPageShowsTheOwnedHeroAsOwned()
    {
        Hall().GetComponent<XDataMenuPanel>().objLeftButtons[4].SendMessage("OnClick");
        Click(WaitShown<StoreMenuPanel>().transform, "Menu/01");
        Assert.True(RunUntil(() => Object.FindObjectsOfType<StoreHeroItemInfo_UI>().Any(r => r.gameObject.activeInHierarchy && r.CurStoreItem != null)));
        StoreHeroItemInfo_UI hero = Object.FindObjectsOfType<StoreHeroItemInfo_UI>().Single(r => r.gameObject.activeInHierarchy && r.CurStoreItem.ItemID == 101);
        Assert.False(hero.texHeroHalfBody.Gray);
        Assert.True(hero.transform.Find("priceDisplay/objOwnedTips").gameObject.activeSelf);
    }
}
