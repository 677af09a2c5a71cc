// The battle's views as their prefabs hold them: the engine components their code reads on a battle job's
// path. The offline 1v1 loads its HUD (the tower's bar among it) with no exception, and the HUD's shop button opens
// the battle shop, whose Show plays the panel's animation; its close button closes it. In the shop a user
// picks an item by its slot, buys it with the buy button and sells it with the sell button; the HUD's tips line shows
// the shop's tips.
using System;
using System.Collections.Generic;
using cybeZo;
using evvaRa.Charactor;
using selneRo.GameLogic.Others;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag.ConcreateBag;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.UIScript;
using UnityEngine;
using Xunit;

public class ViewsBattleTests : IDisposable
{
    // The exceptions logged while a test runs.
    readonly List<string> m_Exceptions = new List<string>();

    void Log(string message, string stack, LogType type)
    {
        if (type == LogType.Exception) m_Exceptions.Add(message + "\n" + stack);
    }

    public ViewsBattleTests()
    {
        TestScene.EndBattle();
        Engine.Reset();
        Engine.DeltaTime = 0.1f;
        TestScene.Hall();
        TSingleton<UserData>.GetInstance().charId = 1001;
        TSingleton<BattlePlayerBagManager>.Destory();
        TSingleton<BattleShopUIHelper>.Destory();
        Application.logMessageReceived += Log;
    }

    public void Dispose()
    {
        Application.logMessageReceived -= Log;
        BattleViewManager.BattleShopOpen = false;
        TestScene.EndOfflineBattle();
    }

    /// <summary>The offline 1v1 as a user starts it: the offline room's 1v1 button, then frames until the battle starts.</summary>
    static void StartOneVsOne()
    {
        new GameObject("Hall").AddComponent<HallFrame>();
        TestScene.ClickOfflineOneVsOne();
        Assert.True(Engine.RunUntil(() => TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted.Value, 100));
    }

    [Fact]
    public void OneVsOneLoadsItsHudAndTheShopButtonOpensTheShop()
    {
        StartOneVsOne();

        GameObject.Find("BattleView").transform.Find("BattleShopButton_5V5").gameObject.SendMessage("OnClick");
        BattleShopPanel shop = PlayerUIManager.UIManager.Instance.GetPanelWithType<BattleShopPanel>();
        Assert.NotNull(shop);
        Assert.True(shop.gameObject.activeInHierarchy);
        Assert.True(BattleViewManager.BattleShopOpen);

        // Its close button hides it again.
        shop.transform.Find("Right/CloseButton").gameObject.SendMessage("OnClick");
        Assert.False(shop.gameObject.activeInHierarchy);
        Assert.False(BattleViewManager.BattleShopOpen);
        Assert.True(m_Exceptions.Count == 0, string.Join("\n", m_Exceptions));
    }

    /// <summary>The hero's battle gold.</summary>
    static int Gold(DynamicCharactor hero)
    {
        int gold;
        hero.DynamicData.GetValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_BATTLE_MONEY, out gold);
        return gold;
    }

    static void Click(Transform view, string path)
    {
        view.Find(path).gameObject.SendMessage("OnClick");
    }

    static string Text(Transform view, string path)
    {
        return view.Find(path).GetComponent<UILabel>().text;
    }

    [Fact]
    public void OneVsOneShopBuysThePickedSlotsItemWithItsBuyButtonAndSellsItWithItsSellButton()
    {
        StartOneVsOne();
        try
        {
            DynamicCharactor hero = BvEventProcess.Instance.CurActiveHero;
            var bag = TSingleton<BattlePlayerBagManager>.GetInstance().GetPlayerBag(hero.InstanceID, BattleBagType.HeroBattleBag);
            // A kill's bounty.
            DynamicCharactor.AddData(hero, CharactorDataDefine.EACTORDATA.HERO_CURR_BATTLE_MONEY, 1000);
            Transform hud = GameObject.Find("BattleView").transform;
            Click(hud, "BattleShopButton_5V5");
            Transform shop = PlayerUIManager.UIManager.Instance.GetPanelWithType<BattleShopPanel>().transform;

            // The weapons tab's slots show map 1's shop list (configs/BattleShopShowList): the Sword for 300, the Blade.
            Click(shop, "Left/Menu/1");
            Assert.Equal("Sword", Text(shop, "scrollView/0/0/Item/Name"));
            Assert.Equal("300", Text(shop, "scrollView/0/0/Item/Price"));
            Assert.Equal("Blade", Text(shop, "scrollView/0/1/Item/Name"));
            // Picked by its slot, the Sword is described and bought with the buy button: it fills the bag, the slot
            // marks it owned, the gold drops.
            Click(shop, "scrollView/0/0/Item");
            Assert.Equal("Sword", Text(shop, "Right/Desc/Root/Name"));
            Click(shop, "Right/Sale/BuyButton");
            Assert.Equal(1001, bag.getSlot(0).PropItem.ID);
            Assert.Equal(700, Gold(hero));
            Assert.True(shop.Find("scrollView/0/0/Item/Owned").gameObject.activeSelf);
            // Picked in the bag, it is sold with the sell button, at its full price within 10 s of buying.
            Click(shop, "HeroBag/0");
            Assert.Equal("300", Text(shop, "Right/Sale/SellButton/Money"));
            Click(shop, "Right/Sale/SellButton");
            Assert.Equal(0, bag.getSlot(0).ItemCount);
            Assert.Equal(1000, Gold(hero));
            Assert.False(shop.Find("scrollView/0/0/Item/Owned").gameObject.activeSelf);

            // With too little gold for the Blade (900) neither the buy button nor a double-click on its slot buys it;
            // the double-click spends auto-buy's last round, whose tip floats on the HUD's tips line.
            DynamicCharactor.AddData(hero, CharactorDataDefine.EACTORDATA.HERO_CURR_BATTLE_MONEY, -300);
            Click(shop, "scrollView/0/1/Item");
            Click(shop, "Right/Sale/BuyButton");
            DefaultSettingDefine.IsAutoBuyEquip = true;
            TSingleton<SystemSettingManager>.GetInstance().SaveSetting(SettingDefine.AutoBuyEquipTimes, 1);
            shop.Find("scrollView/0/1/Item").gameObject.SendMessage("OnDoubleClick");
            Assert.Equal(0, bag.getSlot(0).ItemCount);
            Assert.Equal(700, Gold(hero));
            Assert.False(DefaultSettingDefine.IsAutoBuyEquip);
            Assert.Contains(UIHelper.getString(1145), Array.ConvertAll(hud.Find("TipsInfo/HUDText").GetComponentsInChildren<UILabel>(), l => l.text));
        }
        finally
        {
            DefaultSettingDefine.IsAutoBuyEquip = false;
            PlayerPrefs.DeleteKey(SettingDefine.AutoBuyEquip);
            PlayerPrefs.DeleteKey(SettingDefine.AutoBuyEquipTimes);
            TSingleton<SystemSettingManager>.Destory();
        }
        Assert.True(m_Exceptions.Count == 0, string.Join("\n", m_Exceptions));
    }
}
