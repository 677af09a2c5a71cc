// The battle's HUD (issue 27, jobs C2-C13), played through its own objects and the input events its code hears, in the
// offline 1v1 the offline menu's bot match and its room's 1v1 button start. C2/C3/C7: a tap targets the enemy, the
// attack button hits it, the hit floats its damage. C4: each skill button casts its skill and shows its cooldown. C5:
// the flash dial moves the hero, the downward swipe takes him home. C6: a kill's gold buys a potion, which is used from
// the item slot and sold in the shop; too little gold is told. C8/C12: the minimap places the heroes, the camera keeps
// on the hero. C10: the hero's death shows its banner and the revive countdown with its buy button. C11/C12: the score
// board opens the detail panel, whose settings button opens the settings and whose exit leaves the battle.
// C1: the signal view's delay bars.
// Online, against the servers' stand-in (the hall's 1v1): C10 the revive countdown's buy button revives the dead hero;
// C11 the detail panel's surrender button ends the battle, lost; C13 the end panel's go-on takes the award and shows the
// details, its return goes back to the hall, which keeps nothing of the battle for the next (no unit, bag or level).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using cybeZo;
using evvaRa.Charactor;
using PlayerUIManager;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.RemoteScript;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag.ConcreateBag;
using selneRo.Project.Assets.Scripts.LevelScript.Actor.Actor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.UIInterface;
using selneRo.Project.UIScript;
using selneRo.RemoteScript.DataMgr;
using UnityEngine;
using Xunit;

public class JobsHudTests : IDisposable
{
    const int PLAYER = 1001;
    static LevelInfoManager m_level { get { return TSingleton<LevelInfoManager>.GetInstance(); } }

    public JobsHudTests()
    {
        TestScene.EndBattle();
        Engine.Reset();
        Engine.DeltaTime = 0.1f;
        TestScene.Hall();
        TSingleton<UserData>.GetInstance().charId = PLAYER;
    }

    public void Dispose()
    {
        TSingleton<BattlePlayerBagManager>.Destory();
        TSingleton<selneRo.GameLogic.Others.CapitulateSystem>.Destory();
        TestScene.EndOfflineBattle();
    }

    /// <summary>The offline menu's bot match opens the room, whose 1v1 button starts the battle.</summary>
    void StartOneVsOne()
    {
        new GameObject("Hall").AddComponent<HallFrame>();
        OffLineMenuPanel menu = UIManager.Instance.GetPanel<OffLineMenuPanel>(UIPrefabManager.UIDefine["OffLineMenuPanel"], true);
        Engine.Run(1);
        menu.transform.Find("Buttons/Robot").gameObject.SendMessage("OnClick");
        Transform room = UIManager.Instance.GetPanel<OffLinePVERoomPanel>(UIPrefabManager.UIDefine["OffLinePVERoomPanel"], false).transform;
        bool loaded = false;
        Action<object> onLoaded = p => loaded = true;
        UIEventManager.Instance.AddEventListener(UIEventDefine.NormalEvent.BattleLoadingEnd, onLoaded);
        room.Find("Animation/Center/Button_1V1").gameObject.SendMessage("OnClick");
        Assert.True(Engine.RunUntil(() => loaded, 200));
        UIEventManager.Instance.RemoveEventListener(UIEventDefine.NormalEvent.BattleLoadingEnd, onLoaded);
        Assert.True(m_level.m_BattleStarted.Value);
    }

    DynamicCharactor Hero { get { return DynamicCharactorMgr.GetInstance().FindCharactor(m_level.GetMainHeroID()); } }
    DynamicCharactor Robot { get { return DynamicCharactorMgr.GetInstance().FindCharactor(m_level.GetPlayerHeroID(2)); } }
    static Transform Hud { get { return GameObject.Find("BattleView").transform; } }

    static void Click(Transform root, string path)
    {
        root.Find(path).gameObject.SendMessage("OnClick");
    }

    static void Place(DynamicCharactor actor, Vector3 pos)
    {
        actor.transform.position = pos;
        actor.SetLogicPosition(pos);
    }

    /// <summary>A gesture as EasyTouch hands it to its listeners.</summary>
    static void Gesture(string evt, Gesture gesture)
    {
        ((Delegate)typeof(EasyTouch).GetField(evt, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).DynamicInvoke(gesture);
    }

    static void Tap(DynamicCharactor unit)
    {
        Gesture("On_SimpleTap", new Gesture { position = new Vector2(100, 100), pickObject = unit.gameObject });
    }

    /// <summary>A finger on a stick a button opened over itself: down at its centre, dragged most of its reach along
    /// the ground's direction, lifted.</summary>
    static void Drag(string stick, Vector3 direction)
    {
        EasyJoystickNGUI joystick = EasyJoystickNGUI.Instance(stick);
        Vector2 centre = (Vector2)typeof(EasyJoystickNGUI).GetField("m_Center", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(joystick);
        joystick.On_TouchStart(new Gesture { fingerIndex = 1, position = centre });
        Gesture held = new Gesture { fingerIndex = 1, position = centre + new Vector2(direction.x, direction.z).normalized * joystick.radius * 0.8f };
        for (int i = 0; i < 3; ++i)
        {
            joystick.On_TouchDown(held);
            Engine.Frame();
        }
        joystick.On_TouchUp(held);
    }

    static string[] Tips()
    {
        return Array.ConvertAll(Hud.Find("TipsInfo/HUDText").GetComponentsInChildren<UILabel>(), l => l.text);
    }

    static int Gold(DynamicCharactor hero)
    {
        int gold;
        hero.DynamicData.GetValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_BATTLE_MONEY, out gold);
        return gold;
    }

    // C1: the signal view's delay bars go out band by band as the delay grows (it held none, and every battle threw).
    [Fact]
    public void SignalBarsGoOutAsTheDelayGrows()
    {
        TestScene.CodeUpdateManager();
        SignalMono signal = TestScene.View("UIPrefab/BattleView0613/Signal").GetComponent<SignalMono>();
        signal.UpdateDelay(20, 0);
        Assert.All(signal.signals, bar => Assert.True(bar.enabled));
        signal.UpdateDelay(500, 0);
        Assert.Equal(new[] { true, false, false, false }, Array.ConvertAll(signal.signals, bar => bar.enabled));
        Assert.Equal("500", signal.label.text);
    }

    // C2, C3, C7: a tap on the enemy makes him the hero's target (a tap on the hero himself does not), the attack button
    // goes for him and hits, and the hit floats its damage over him.
    [Fact]
    public void TapTargetsTheEnemyWhomTheAttackButtonHitsWithItsDamageFloating()
    {
        StartOneVsOne();
        DynamicCharactor hero = Hero, robot = Robot;
        Place(hero, new Vector3(0f, 0f, 10f));
        Place(robot, new Vector3(3f, 0f, 10f));
        // Near the hero, the fog shows the robot and his bar.
        Engine.Run(40);

        Tap(hero);
        Assert.Null(hero.CurrentEnemy);
        Tap(robot);
        Assert.Same(robot, hero.CurrentEnemy);

        float life = robot.Life;
        Click(Hud, "Skill/Attack");
        Assert.True(Engine.RunUntil(() => robot.Life < life, 30));
        Assert.Same(robot, hero.CurrentEnemy);
        DamageHUDText text = robot.gameObject.GetComponentInChildren<DamageHUDText>(true);
        Assert.True(text.gameObject.activeInHierarchy);
        Assert.Contains("-" + (int)(life - robot.Life), Array.ConvertAll(text.GetComponentsInChildren<UILabel>(), l => l.text));
    }

    // C4: the skill buttons cast the hero's skills, a click the target skill and the self one, the aimed skill its
    // stick's drag; each hits the enemy and shows its cooldown's count; a click in the cooldown casts nothing and says so.
    [Fact]
    public void SkillButtonsCastTheirSkillsAndShowTheirCooldowns()
    {
        StartOneVsOne();
        DynamicCharactor hero = Hero, robot = Robot;
        Place(hero, new Vector3(0f, 0f, 10f));
        Place(robot, new Vector3(2f, 0f, 10f));
        Tap(robot);
        Transform skills = Hud.Find("Skill");

        for (int i = 0; i < 3; ++i)
        {
            float life = robot.Life;
            Transform button = skills.Find(i.ToString());
            if (hero.GetSkillModelByIndex(i).Model.OprationType == evvaRa.Skill.SkillModelDefine.ESkillOperationType.ESOP_DIR)
            {
                button.gameObject.SendMessage("OnPress", true);
                Drag("1", robot.transform.position - hero.transform.position);
                button.gameObject.SendMessage("OnPress", false);
            }
            else
                button.gameObject.SendMessage("OnClick");
            Assert.True(Engine.RunUntil(() => robot.Life < life, 10), "skill button " + i);
            Engine.Run(3);
            float cd = hero.GetSkillModelByIndex(i).cdTime;
            Assert.True(cd > 0f);
            Assert.True(button.Find("CD").gameObject.activeSelf);
            Assert.Equal(Mathf.Ceil(cd).ToString(), button.Find("CD/lbl_text").GetComponent<UILabel>().text);
        }

        float before = robot.Life;
        skills.Find("0").gameObject.SendMessage("OnClick");
        Engine.Run(5);
        Assert.Equal(before, robot.Life);
        Assert.Contains(UIHelper.getString(259), Tips());
    }

    // C5: the flash button's dial let go takes the hero along its drag, at most the flash's reach, and starts the flash
    // button's cooldown; a downward swipe takes him to his base, a short one does not.
    [Fact]
    public void FlashDialMovesTheHeroAndTheDownwardSwipeTakesHimHome()
    {
        StartOneVsOne();
        DynamicCharactor hero = Hero;
        Place(hero, new Vector3(0f, 0f, 10f));
        GameObject flash = Hud.Find("StaticRoot/BattleFlash").gameObject;

        flash.SendMessage("OnPress", true);
        Drag("2", Vector3.left);
        Assert.Equal(-4f, hero.transform.position.x, 1);
        Assert.Equal(10f, hero.transform.position.z, 1);
        Engine.Frame();
        Assert.True(flash.GetComponent<selneRo.Project.Assets.Scripts.Utility.SliderControl>().Power > 0f);

        Gesture("On_DragEnd", new Gesture { fingerIndex = 3, swipeLength = 200, swipe = EasyTouch.SwipeType.Down });
        Assert.Equal(-4f, hero.transform.position.x, 1);
        Gesture("On_DragEnd", new Gesture { fingerIndex = 3, swipeLength = 400, swipe = EasyTouch.SwipeType.Down });
        Assert.Equal(GameObject.FindGameObjectWithTag("GameController").transform.Find("SpawnPoint3").position, hero.transform.position);
    }

    // C6: a buy with too little gold is refused and told; the enemy hero's kill pays his bounty, which buys two potions;
    // one is used from the battle's item slot (it heals), the other sold with the shop's sell button.
    [Fact]
    public void AKillsGoldBuysPotionsOneUsedFromTheItemSlotTheOtherSold()
    {
        StartOneVsOne();
        DynamicCharactor hero = Hero, robot = Robot;
        var bag = TSingleton<BattlePlayerBagManager>.GetInstance().GetPlayerBag(hero.InstanceID, BattleBagType.HeroBattleBag);
        Click(Hud, "BattleShopButton_5V5");
        Transform shop = UIManager.Instance.GetPanelWithType<BattleShopPanel>().transform;
        Click(shop, "Left/Menu/1");
        Click(shop, "scrollView/0/0/Item");
        Click(shop, "Right/Sale/BuyButton");
        Assert.Null(bag.getSlot(0).PropItem);
        Assert.Contains(UIHelper.getString(3010), Tips());

        robot.OnDamage(hero, 99999, default(EDamageSourceType));
        Assert.Equal(300, Gold(hero));
        Click(shop, "Left/Menu/5");
        Click(shop, "scrollView/0/0/Item");
        Click(shop, "Right/Sale/BuyButton");
        Click(shop, "Right/Sale/BuyButton");
        Assert.Equal(200, Gold(hero));
        Assert.Equal(1003, bag.getSlot(1).PropItem.ID);
        Click(shop, "Right/CloseButton");

        hero.DynamicData.ModifyCurrentValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_HP, 500);
        Engine.Frame();
        Click(Hud, "BattleEquipPanel/EquipArray/0");
        Assert.Equal(800f, hero.Life);
        Assert.Equal(1, bag.getSlot(0).ItemCount + bag.getSlot(1).ItemCount);

        Click(Hud, "BattleShopButton_5V5");
        Click(shop, bag.getSlot(0).ItemCount > 0 ? "HeroBag/0" : "HeroBag/1");
        Click(shop, "Right/Sale/SellButton");
        Assert.Equal(250, Gold(hero));
        Assert.Equal(0, bag.getSlot(0).ItemCount + bag.getSlot(1).ItemCount);
    }

    // C8, C12: the minimap holds an icon for each hero, placed as the map is, and the camera keeps on the hero he moves.
    [Fact]
    public void MinimapPlacesTheHeroesAndTheCameraKeepsOnTheHero()
    {
        StartOneVsOne();
        DynamicCharactor hero = Hero;
        Transform heroes = Hud.parent.Find("MiniMap/Map/Role/Heros");
        Engine.Run(10);
        Assert.Equal(2, heroes.childCount);
        MiniMap_3v3 map = Hud.parent.Find("MiniMap").GetComponent<MiniMap_3v3>();
        Assert.Contains(hero.transform.position.x * map.ZoomRate, Enumerable.Range(0, 2).Select(i => heroes.GetChild(i).localPosition.x));

        Place(hero, new Vector3(-10f, 0f, 5f));
        Engine.Frame();
        Assert.Equal(hero.transform.position, GameObject.FindGameObjectWithTag("CameraRoot").transform.position);
    }

    // C10: the hero's death shows its banner, which stays while its clip plays, and the revive countdown with the price
    // of its buy button; revived, the countdown goes.
    [Fact]
    public void HerosDeathShowsItsBannerAndTheReviveCountdownWithItsBuyButton()
    {
        StartOneVsOne();
        DynamicCharactor hero = Hero, robot = Robot;
        GameObject banner = Hud.Find("BattleNoticePanel/Notice/Root").gameObject;
        ReliveCDTimeDisplay relive = Hud.Find("StaticRoot/Relive").GetComponent<ReliveCDTimeDisplay>();

        hero.OnDamage(robot, 99999, default(EDamageSourceType));
        Engine.Run(10);
        Assert.True(banner.activeSelf);
        Assert.Equal(robot.staticData.Name + " > " + hero.staticData.Name, banner.transform.Find("Content").GetComponent<UILabel>().text);
        Assert.True(relive.gameObject.activeSelf);
        Assert.Equal(hero.ReliveCD.Value.ToString(), relive.Label_CDTime.text);
        Assert.True(relive.DiamondIcon.gameObject.activeInHierarchy);
        Assert.Equal(TSingleton<CombatReporterDataManager>.GetInstance()
            .Battle_Relive_Consume(hero.ReliveCD.Value).ToString(), relive.DiamondNum.text);
        Assert.True(Engine.RunUntil(() => hero.Alive.Value, 100));
        Assert.False(relive.gameObject.activeSelf);
    }

    // C11, C12: the score board opens the detail panel; its settings button opens the battle's settings, whose switches
    // answer; in this adventure map its exit button, confirmed, leaves the battle, lost.
    [Fact]
    public void ScoreBoardOpensTheDetailPanelWhoseSettingsOpenAndWhoseExitLeavesTheBattle()
    {
        StartOneVsOne();
        Click(Hud, "StaticRoot/TeamScore_1/bg");
        DetailInfoTipPanel detail = UIManager.Instance.GetPanelWithType<DetailInfoTipPanel>();
        Assert.True(detail.gameObject.activeInHierarchy);

        Click(detail.transform, "Button_Setting");
        BattleViewSettingPanel settings = UIManager.Instance.GetPanelWithType<BattleViewSettingPanel>();
        Assert.True(settings.gameObject.activeInHierarchy);
        SettingMoveAttack moveAttack = settings.GetComponentInChildren<SettingMoveAttack>();
        FieldInfo open = typeof(SettingMoveAttack).GetField("mIsOpen", BindingFlags.Instance | BindingFlags.NonPublic);
        bool was = (bool)open.GetValue(moveAttack);
        Click(settings.transform, "objMoveAttack/moveAttack");
        Assert.NotEqual(was, (bool)open.GetValue(moveAttack));
        Click(settings.transform, "objMoveAttack/moveAttack");
        Click(settings.transform, "TopRight/Btn_Return");

        Click(Hud, "StaticRoot/TeamScore_1/bg");
        Click(detail.transform, "Button_Exit");
        MessageCheckPanel prompt = UIManager.Instance.GetPanelWithType<MessageCheckPanel>();
        Click(prompt.transform, "OkButton");
        Assert.True(Engine.RunUntil(() => !m_level.m_BattleStarted.Value, 20));
        Assert.Equal(2, m_level.WinTeam.Value);
    }
}

public class JobsHudOnlineTests : IDisposable
{
    GameServer.Server m_stand;

    public JobsHudOnlineTests()
    {
        Engine.Reset();
        Engine.DeltaTime = 0.1f;
        TestScene.Hall();
        TestScene.EndBattle();
        TSingleton<RemoteManager>.GetInstance().Dispose();
        TSingleton<RemoteManager>.GetInstance().OffLine = false;
        HashSet<int> listened = (HashSet<int>)typeof(selneRo.GameLogic.Others.HallRequest).GetField("m_remoteListened", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        System.Collections.IDictionary onThis = (System.Collections.IDictionary)typeof(RemoteManager).GetField("m_handlers", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(TSingleton<RemoteManager>.GetInstance());
        listened.RemoveWhere(id => !onThis.Contains(id));
        TSingleton<UserData>.Destory();
        TSingleton<ServerInfoManager>.Destory();
        TSingleton<GameStateManager>.Destory();
        TSingleton<UILogicManager>.Destory();
        TSingleton<RemoteDataMgr>.Destory();
        TSingleton<selneRo.GameLogic.GameHallLogic.PreBattle.PreBattlePrepareSystem>.Destory();
        TSingleton<selneRo.GameLogic.Others.CapitulateSystem>.Destory();
        TSingleton<selneRo.GameLogic.Others.ChargeSystem.ChargeSystem>.Destory();
        TSingleton<selneRo.GameLogic.Others.PowerSystem.PowerSystem>.Destory();
        typeof(UIManager).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, new UIManager());
        TSingleton<GameManager>.GetInstance().InitGame();
        LoadingLevelConfig.to_view = GameState.invalid;
        LoadingLevelConfig.loadingLevel = string.Empty;
    }

    public void Dispose()
    {
        if (m_stand != null)
            m_stand.Stop();
        Engine.Reset();
        BvEventProcess.Instance.Dispose();
        TSingleton<RemoteManager>.GetInstance().Dispose();
        TestScene.EndBattle();
        TSingleton<GameStateManager>.Destory();
        TSingleton<UserData>.Destory();
        TSingleton<selneRo.GameLogic.GameHallLogic.PreBattle.PreBattlePrepareSystem>.Destory();
        TSingleton<selneRo.GameLogic.GameHallLogic.SelectHero.BanSelHeroSystem>.Destory();
        TSingleton<selneRo.GameLogic.GameHallLogic.SelectHero.BanSelHeroModel>.Destory();
        TSingleton<selneRo.GameLogic.Others.CapitulateSystem>.Destory();
        TSingleton<BattlePlayerBagManager>.Destory();
        TSingleton<RemoteDataMgr>.Destory();
        TSingleton<UILogicManager>.Destory();
        typeof(UIEventManager).GetField("m_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new UIEventManager());
        LoadingLevelConfig.to_view = GameState.invalid;
        LoadingLevelConfig.loadingLevel = string.Empty;
        Engine.Reset();
    }

    /// <summary>The state machine's and the connections' step each frame, as the hall scene takes them.</summary>
    class OnlineFrame : MonoBehaviour
    {
        void FixedUpdate()
        {
            TSingleton<GameStateManager>.GetInstance().Update();
            GameManager.GetInstance().FixedUpdate();
            UIEventManager.Instance.Update(Time.time);
        }
    }

    static bool RunUntil(Func<bool> done)
    {
        for (int i = 0; i < 600 && !done(); ++i)
        {
            Engine.Run(1);
            Thread.Sleep(5);
        }
        return done();
    }

    static LevelInfoManager Level { get { return TSingleton<LevelInfoManager>.GetInstance(); } }
    static DynamicCharactor Hero { get { return DynamicCharactorMgr.GetInstance().FindCharactor(Level.GetMainHeroID()); } }
    static Transform Hud { get { return GameObject.Find("BattleView").transform; } }

    static void Click(Transform root, string path)
    {
        root.Find(path).gameObject.SendMessage("OnClick");
    }

    /// <summary>The hall's mode page's 1v1, its match readied; the battle's interface loaded and started.</summary>
    static void OneVsOne()
    {
        ModePanel1 page = UIManager.Instance.GetPanel<ModePanel1>("UIPrefab/ModePanel1", true);
        page.Show();
        Engine.Run(2);
        // Once the combat server's prepare list for this match is heard, the player is ready (the prepare panel's button).
        int lists = 0;
        Action<LitJson.JsonData> onList = d => lists++;
        RemoteManager remote = TSingleton<RemoteManager>.GetInstance();
        remote.RegisterHandler(selneRo.GameLogic.GameHallLogic.PreBattle.PreBattlePrepareSystem.MSG_PREBATTLE_LIST, onList);
        Click(page.transform, "Center/Button_1v1");
        Assert.True(RunUntil(() => lists > 0));
        remote.UnregisterHandler(selneRo.GameLogic.GameHallLogic.PreBattle.PreBattlePrepareSystem.MSG_PREBATTLE_LIST, onList);
        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EVT_PREBATTLE_PLAYER_READY, null);
        Assert.True(RunUntil(() => Level.m_BattleStarted.Value && BattleLoading.ObjInstance == null));
        Engine.Run(2);
    }

    [Fact]
    public void ReviveBoughtSurrenderGoOnAndReturnLeadToAHallThatKeepsNothingOfTheBattle()
    {
        m_stand = GameServer.Server.Start();
        new GameObject("Hall").AddComponent<OnlineFrame>();
        TSingleton<RemoteManager>.GetInstance().ConnectPublishServer();
        Assert.True(RunUntil(() => TSingleton<RemoteDataMgr>.GetInstance().GetServerInfoByID(1) != null));
        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.Event_InHsu_SelServerOK, new stSelectServerParam { serverId = 1 });
        Assert.True(RunUntil(() => TSingleton<RemoteDataMgr>.GetInstance().CombatLoginSign != 0));
        TSingleton<GameManager>.GetInstance().ReqUserData();
        UserData user = TSingleton<UserData>.GetInstance();
        Assert.True(RunUntil(() => user.charId != 0));
        // The hall menu, whose match-wait button switches to the battle once the combat server announces it.
        TestScene.View("UIPrefab/MainInterface/MenuPanel");
        GameObject keeper = new GameObject("XDataDontDestoryedOnLoad");
        UnityEngine.Object.DontDestroyOnLoad(keeper);
        Program.LevelLoader(keeper);
        OneVsOne();

        // C10: dead, the hero is revived by the countdown's buy button, paid at its price.
        DynamicCharactor hero = Hero;
        hero.OnDamage(DynamicCharactorMgr.GetInstance().FindCharactor(Level.GetPlayerHeroID(0)) ?? hero, 99999, default(EDamageSourceType));
        ReliveCDTimeDisplay relive = Hud.Find("StaticRoot/Relive").GetComponent<ReliveCDTimeDisplay>();
        Assert.True(relive.gameObject.activeSelf);
        int credit = user.charCredit;
        int price = int.Parse(relive.DiamondNum.text);
        Click(relive.transform, "Diamond");
        Assert.True(RunUntil(() => hero.Alive.Value));
        Assert.True(RunUntil(() => user.charCredit == credit - price));
        // A kill's gold buys a sword, which fills the hero's bag.
        DynamicCharactor.AddData(hero, CharactorDataDefine.EACTORDATA.HERO_CURR_BATTLE_MONEY, 300);
        Assert.True(TSingleton<selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.Combat.CombatStrategy>.GetInstance().EventProcesser.RequestBuyBattleShopItem(hero, 1001));
        var bag = TSingleton<BattlePlayerBagManager>.GetInstance().GetPlayerBag(hero.InstanceID, BattleBagType.HeroBattleBag);
        Assert.True(RunUntil(() => bag.getSlot(0).PropItem != null));

        // C11: the score board's detail panel's surrender button ends the battle, lost.
        Click(Hud, "StaticRoot/TeamScore_1/bg");
        Click(UIManager.Instance.GetPanelWithType<DetailInfoTipPanel>().transform, "Button_GiveUp");
        Assert.True(RunUntil(() => !Level.m_BattleStarted.Value));
        Assert.Equal(2, Level.WinTeam.Value);

        // C13: the end panel's go-on takes the award; its return goes back to the hall.
        Assert.True(RunUntil(() => UIManager.Instance.GetPanelWithType<BattleEndPanel>() != null));
        Transform end = UIManager.Instance.GetPanelWithType<BattleEndPanel>().transform;
        Assert.True(end.Find("FailureFlag").gameObject.activeSelf);
        int gold = user.charGold;
        Click(end, "nextButton");
        Assert.True(RunUntil(() => user.charGold > gold));
        Click(end, "backButton");
        Assert.True(RunUntil(() => Application.loadedLevelName == "GameHallScene" && TSingleton<GameStateManager>.GetInstance().CurrentState == GameState.hall));
        Assert.True(end == null);

        // Back in the hall, nothing of the battle is left for the next one: no unit, no bag, no level, no combat server.
        List<DynamicCharactor> units = new List<DynamicCharactor>();
        DynamicCharactorMgr.GetInstance().GetAllCharactors(units);
        Assert.Empty(units);
        Assert.Null(TSingleton<BattlePlayerBagManager>.GetInstance().GetPlayerBag(hero.InstanceID, BattleBagType.HeroBattleBag).getSlot(0).PropItem);
        Assert.False(Level.InCombatSever.Value);
    }
}
