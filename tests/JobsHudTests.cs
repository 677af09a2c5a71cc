// The battle's HUD, played through its own objects and the input events its code hears, in the
// online 1v1 reached from the logged-in hall by clicks (play, the 1v1 mode button, the ban-pick, ready; TestScene.
// HallToOnlineOneVsOne) against the servers' stand-in, whose seat with no player is a robot's hero the client's AI
// drives. The signal shows the delay; a tap targets the enemy, the attack button hits him, the hit
// floats its damage; each skill button casts its skill and shows its cooldown; the lock row locks the enemy near; the end
// lists the award's lines. The flash dial moves the hero, the downward swipe takes him home, the
// minimap places the heroes, towers and bases and shows the alarm's ping, the camera keeps on the hero. Too little
// gold is told; a kill's gold buys potions, one used from the item slot, one sold; a ward bought is counted, placed and
// used up. The skill intro opens and closes; a quick-chat word shows in the battle order. The
// hero's death shows its banner and the revive countdown, whose buy button revives him; the score board opens the detail
// panel, whose settings open and answer and whose surrender button ends the battle; the end panel's go-on takes the
// award, its return goes back to the hall, from which a second battle starts clean. The surrender button ends a 3v3
// room's battle and then the next 1v1; an end heard while the loading screen shows shows its result, then the hall.
// In a 3v3 room's battle with a teammate (another player at the stand-in): the first long press's word reaches him,
// his shows on his card and icon; the alarm's drag opens the big map.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using cybeZo;
using evvaRa.Charactor;
using PlayerUIManager;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag.ConcreateBag;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.LevelScript.Actor.Actor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.UIInterface;
using selneRo.Project.UIScript;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

/// <summary>A battle reached from the hall by clicks (the 1v1 unless a test says), and the HUD's objects and input
/// events a test plays it with.</summary>
public abstract class JobsHudBase : JobsMatchBase
{
    protected readonly GameServer.Server m_stand;
    protected readonly DynamicCharactor m_hero;
    protected readonly DynamicCharactor m_robot;

    protected JobsHudBase(HallLogin login) : base(login)
    {
        ClearItemCooldowns();
        m_stand = login.Stand;
        m_hero = ToBattle();
        List<DynamicCharactor> units = new List<DynamicCharactor>();
        DynamicCharactorMgr.GetInstance().GetAllCharactors(units);
        m_robot = units.First(u => u.TeamID != m_hero.TeamID && u.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.EROLE_HERO);
    }

    /// <summary>The battle from the hall: the online 1v1. Returns the player's hero.</summary>
    protected virtual DynamicCharactor ToBattle()
    {
        return TestScene.HallToOnlineOneVsOne(101);
    }

    public override void Dispose()
    {
        base.Dispose();
        TSingleton<BattlePlayerBagManager>.Destory();
        TSingleton<selneRo.GameLogic.Others.CapitulateSystem>.Destory();
        ClearItemCooldowns();
    }

    // The items' cooldowns, kept by hero and item at a clock's time, which another test's clock starts behind (both ways).
    static void ClearItemCooldowns()
    {
        ((System.Collections.IDictionary)typeof(PropUseSkillHelper).GetField("s_ReadyTime", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
    }

    protected static LevelInfoManager Level { get { return TSingleton<LevelInfoManager>.GetInstance(); } }
    protected static Transform Hud { get { return GameObject.Find("BattleView").transform; } }

    protected static void Click(Transform root, string path)
    {
        root.Find(path).gameObject.SendMessage("OnClick");
    }

    /// <summary>A finger's tap on a button: pressed, let go, clicked.</summary>
    protected internal static void Touch(Transform button)
    {
        button.gameObject.SendMessage("OnPress", true);
        Engine.Frame();
        button.gameObject.SendMessage("OnPress", false);
        button.gameObject.SendMessage("OnClick");
    }

    protected static void Place(DynamicCharactor actor, Vector3 pos)
    {
        actor.transform.position = pos;
        actor.SetLogicPosition(pos);
    }

    /// <summary>A gesture as EasyTouch hands it to its listeners.</summary>
    protected internal static void Gesture(string evt, Gesture gesture)
    {
        ((Delegate)typeof(EasyTouch).GetField(evt, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null))?.DynamicInvoke(gesture);
    }

    protected internal static void Tap(DynamicCharactor unit)
    {
        Gesture("On_SimpleTap", new Gesture { position = new Vector2(100, 100), pickObject = unit.gameObject });
    }

    /// <summary>A finger on a stick a button opened over itself: down at its centre, dragged most of its reach along
    /// the ground's direction, lifted.</summary>
    protected internal static void Drag(string stick, Vector3 direction, float reach = 0.8f, int frames = 3)
    {
        EasyJoystickNGUI joystick = EasyJoystickNGUI.Instance(stick);
        Vector2 centre = (Vector2)typeof(EasyJoystickNGUI).GetField("m_Center", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(joystick);
        joystick.On_TouchStart(new Gesture { fingerIndex = 1, position = centre });
        Gesture held = new Gesture { fingerIndex = 1, position = centre + new Vector2(direction.x, direction.z).normalized * joystick.radius * reach };
        for (int i = 0; i < frames; ++i)
        {
            joystick.On_TouchDown(held);
            Engine.Frame();
        }
        Gesture("On_TouchUp", held);
        joystick.On_TouchUp(held);
    }

    /// <summary>A finger down where the button is on the screen (as EasyTouch hands it to its listeners), then the
    /// button's drag start: the stick it opens takes the finger.</summary>
    protected static void DragFrom(Transform button)
    {
        Vector3 at = Camera.main.WorldToScreenPoint(button.position);
        Gesture("On_TouchDown", new Gesture { fingerIndex = 1, position = new Vector2(at.x, at.y) });
        button.gameObject.SendMessage("OnDragStart");
    }

    /// <summary>The texts of the labels at these paths.</summary>
    protected static string[] Scores(Transform root, params string[] labels)
    {
        return Array.ConvertAll(labels, path => root.Find(path).GetComponent<UILabel>().text);
    }

    /// <summary>The end panel's go-on, its award taken: its two totals (mine, the other team's).</summary>
    protected static string[] EndScores(Transform end)
    {
        int gold = TSingleton<UserData>.GetInstance().charGold;
        Click(end, "nextButton");
        Assert.True(HallLogin.RunUntil(() => TSingleton<UserData>.GetInstance().charGold > gold));
        return Scores(end, "blueScore", "redScore");
    }

    protected static string[] Tips()
    {
        return Array.ConvertAll(Hud.Find("TipsInfo/HUDText").GetComponentsInChildren<UILabel>(), l => l.text);
    }

    protected internal static int Gold(DynamicCharactor hero)
    {
        int gold;
        hero.DynamicData.GetValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_BATTLE_MONEY, out gold);
        return gold;
    }
}

// The signal shows the connection's delay; a tap on the enemy makes him the hero's
// target (a tap on the hero himself does not), as does his lock row near the hero, whose click locks him; the attack
// button goes for him and hits, the hit floats its damage over him; the skill buttons cast the hero's skills (a click the
// target skill and the self one, the aimed skill its stick's drag, its press (its tapped soldier just killed) showing
// its range round him; held, the sector's and the aimed rectangle's planes have their table's size), each hits and
// shows its cooldown's count, none logging an error; a click in the cooldown casts nothing and says so; a tapped enemy
// base falls to the attack button and its fall ends the battle, whose end lists the award's lines the stand-in gave
// (the gold, the day's first win, the MVP's gold, the hero's exp).
public class JobsHudFightTests : JobsHudBase, IClassFixture<HallLogin>
{
    public JobsHudFightTests(HallLogin login) : base(login)
    {
    }

    [Fact]
    public void TapTargetsTheEnemyWhomTheAttackAndSkillButtonsHitShowingDamageAndCooldowns()
    {
        SignalMono signal = Hud.Find("StaticRoot/Signal").GetComponent<SignalMono>();
        // The delay shows (its bars for any delay: the final check finds no exception).
        Assert.True(HallLogin.RunUntil(() => signal.label.text != ""));

        DynamicCharactor hero = m_hero, robot = m_robot;
        Place(hero, new Vector3(0f, 0f, 0f));
        Place(robot, new Vector3(3f, 0f, 0f));
        // Near the hero, the fog shows the robot and his bar.
        Engine.Run(40);
        Tap(hero);
        Assert.Null(hero.CurrentEnemy);
        // Near him, the robot's lock row shows (not far); its click locks him.
        Transform lockRow = Hud.Find("SelectTargetPanel/" + robot.InstanceID);
        Assert.True(lockRow.gameObject.activeSelf);
        lockRow.gameObject.SendMessage("OnClick");
        Assert.Same(robot, hero.CurrentEnemy);
        Assert.Equal(1, robot.LockedCount.ValueInt);
        Tap(robot);
        Assert.Same(robot, hero.CurrentEnemy);

        float life = robot.Life;
        Click(Hud, "Skill/Attack");
        Assert.True(HallLogin.RunUntil(() => robot.Life < life));
        Assert.Same(robot, hero.CurrentEnemy);
        DamageHUDText text = robot.gameObject.GetComponentInChildren<DamageHUDText>(true);
        Assert.True(text.gameObject.activeInHierarchy);
        Assert.Contains("-" + (int)(life - robot.Life), Array.ConvertAll(text.GetComponentsInChildren<UILabel>(), l => l.text));

        Transform skills = Hud.Find("Skill");
        // A press logs no error (the range effects' script answers) and the aimed skill's range shows round the hero.
        List<string> errors = new List<string>();
        Application.LogCallback heard = (message, stack, type) => { if (message.Contains("Exception")) errors.Add(message); };
        Application.logMessageReceived += heard;
        for (int i = 0; i < 3; ++i)
        {
            // The last cast played out.
            Engine.Run(10);
            Place(robot, hero.transform.position + new Vector3(2f, 0f, 0f));
            life = robot.Life;
            Transform button = skills.Find(i.ToString());
            if (hero.GetSkillModelByIndex(i).Model.OprationType == evvaRa.Skill.SkillModelDefine.ESkillOperationType.ESOP_DIR)
            {
                // Its tapped soldier killed, gone from the battle, is no longer the hero's target (the press throws nothing).
                List<DynamicCharactor> soldiers = new List<DynamicCharactor>();
                DynamicCharactorMgr.GetInstance().getAliveTypeActorByFilter_Team(robot.TeamID, CharactorDataDefine.EACTORROLETYPE.EROLE_SOLIDER, soldiers);
                Place(soldiers[0], hero.transform.position + new Vector3(0f, 0f, 2f));
                Engine.Run(10);
                Tap(soldiers[0]);
                Assert.Same(soldiers[0], hero.CurrentEnemy);
                soldiers[0].OnDamage(hero, 99999, default(EDamageSourceType));
                Engine.Run(2);
                button.gameObject.SendMessage("OnPress", true);
                GameObject range = SkillButtonPressEffect.Instance.m_SelEffect;
                Assert.True(range.activeInHierarchy);
                Assert.Equal(hero.transform.position, range.transform.position);
                Drag("1", robot.transform.position - hero.transform.position);
                // Its aimed rectangle (1: Charge) has the table's length and width.
                evvaRa.Skill.SkillModel table = hero.GetSkillModelByIndex(i).Model;
                Assert.Equal(new Vector3(table.RangeParam1, table.RangeParam2, 1f), SkillButtonPressEffect.Instance.m_skillSelEffect.transform.GetChild(0).lossyScale);
                button.gameObject.SendMessage("OnPress", false);
            }
            else
            {
                // Held, a sector skill's (0: Cleave) range shows at the hero's feet.
                button.gameObject.SendMessage("OnPress", true);
                Engine.Frame();
                GameObject sector = SkillButtonPressEffect.Instance.m_skillSelEffect;
                Assert.True(i != 0 || sector != null && sector.activeInHierarchy && sector.transform.IsChildOf(hero.transform));
                // It spans the table's range.
                float reach = hero.GetSkillModelByIndex(i).Model.RangeParam1;
                if (i == 0)
                    Assert.Equal(new Vector3(reach, reach, 1f), sector.transform.GetChild(0).lossyScale);
                button.gameObject.SendMessage("OnPress", false);
                button.gameObject.SendMessage("OnClick");
            }
            Assert.True(HallLogin.RunUntil(() => hero.GetSkillModelByIndex(i).cdTime > 0f && robot.Life < life), "skill button " + i);
            Engine.Run(3);
            float cd = hero.GetSkillModelByIndex(i).cdTime;
            Assert.True(button.Find("CD").gameObject.activeSelf);
            Assert.Equal(Mathf.Ceil(cd).ToString(), button.Find("CD/lbl_text").GetComponent<UILabel>().text);
        }
        Application.logMessageReceived -= heard;
        Assert.Empty(errors);

        life = robot.Life;
        Touch(skills.Find("0"));
        Engine.Run(5);
        Assert.Equal(life, robot.Life);
        Assert.Contains(UIHelper.getString(259), Tips());

        // A tapped base is the attack button's target too; its fall ends the battle, won.
        List<DynamicCharactor> units = new List<DynamicCharactor>();
        DynamicCharactorMgr.GetInstance().GetAllCharactors(units);
        DynamicCharactor enemyBase = units.Single(u => u.TeamID != hero.TeamID && u.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.EROLE_BASE);
        enemyBase.DynamicData.ModifyCurrentValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_HP, 1);
        Place(hero, enemyBase.transform.position + new Vector3(-2f, 0f, 0f));
        Engine.Run(40);
        Tap(enemyBase);
        Click(Hud, "Skill/Attack");
        Assert.True(HallLogin.RunUntil(() => !Level.m_BattleStarted.Value));
        Assert.Equal(hero.TeamID, Level.WinTeam.Value);
        // The end lists the award's lines as the stand-in gave them: the gold won, the day's first win and the MVP's
        // gold (his hero's exp too); the day's second win would have no first-win line.
        Assert.True(HallLogin.RunUntil(() => UIManager.Instance.GetPanelWithType<BattleEndPanel>() != null));
        Engine.Run(5);
        Transform end = UIManager.Instance.GetPanelWithType<BattleEndPanel>().transform;
        Assert.Equal("+" + (100 + 50 + 20), end.Find("rewardGold").GetComponent<UILabel>().text);
        Assert.Equal("+60", end.Find("heroExp").GetComponent<UILabel>().text);
        Assert.True(end.Find("goldTypeFlag2").gameObject.activeSelf);
        Assert.True(end.Find("goldTypeFlag4").gameObject.activeSelf);
        Assert.False(end.Find("goldTypeFlag1").gameObject.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }
}

// The minimap holds an icon for each hero, tower and base; the flash button's dial let go takes the hero
// along its drag, at most the flash's reach, starts the flash button's cooldown, and the camera and the hero's icon
// follow him; a downward swipe takes him to his base, a short one does not. The alarm's drag let go a little way out shows
// its ping's mark on the minimap; five pings in 20 s go to the team, the sixth is refused.
public class JobsHudMoveTests : JobsHudBase, IClassFixture<HallLogin>
{
    public JobsHudMoveTests(HallLogin login) : base(login)
    {
    }

    [Fact]
    public void FlashAndTheSwipeHomeMoveTheHeroWhomTheCameraAndTheMinimapFollow()
    {
        DynamicCharactor hero = m_hero;
        MiniMap_3v3 map = Hud.parent.Find("MiniMap").GetComponent<MiniMap_3v3>();
        Transform heroes = map.transform.Find("Map/Role/Heros");
        Transform buildings = map.transform.Find("Map/Role/Buildings");
        Assert.True(HallLogin.RunUntil(() => heroes.childCount == 2 && buildings.childCount == 4));
        Assert.Equal(2, buildings.GetComponentsInChildren<MiniMap_Tower>(true).Length);
        Assert.Equal(2, buildings.GetComponentsInChildren<MiniMap_Base>(true).Length);

        // The alarm's drag opens the ping stick; let go a little way from its centre, its mark shows on the minimap.
        Transform alarm = Hud.Find("StaticRoot/BattleAlarm");
        DragFrom(alarm);
        Assert.False(alarm.gameObject.activeSelf);
        Drag("2", Vector3.forward, 0.3f);
        Assert.True(alarm.gameObject.activeSelf);
        BattleMapPrompt_UI ping = Assert.Single(map.transform.Find("Map/Role").GetComponentsInChildren<BattleMapPrompt_UI>());
        Assert.NotEqual(Vector3.zero, ping.transform.localPosition);
        // Five pings in the alarm's 20 s go to the team; the sixth is refused.
        int sent = 1;
        Action<object> count = warn => ++sent;
        var ui = TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance();
        ui.AddEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.On_Game_Log_SendConfirmPos, count);
        for (int i = 0; i < 5; ++i)
        {
            DragFrom(alarm);
            Drag("2", Vector3.forward, 0.3f);
        }
        ui.RemoveEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.On_Game_Log_SendConfirmPos, count);
        Assert.Equal(5, sent);

        Vector3 home = hero.transform.position;
        Place(hero, new Vector3(0f, 0f, 0f));
        GameObject flash = Hud.Find("StaticRoot/BattleFlash").gameObject;
        flash.SendMessage("OnPress", true);
        Drag("2", Vector3.left);
        Assert.True(HallLogin.RunUntil(() => Mathf.Abs(hero.transform.position.x + 4f) < 0.1f));
        Assert.Equal(0f, hero.transform.position.z, 1);
        Engine.Run(5);
        Assert.True(flash.GetComponent<selneRo.Project.Assets.Scripts.Utility.SliderControl>().Power > 0f);
        Assert.Equal(hero.transform.position, GameObject.FindGameObjectWithTag("CameraRoot").transform.position);
        Assert.Contains(hero.transform.position.x * map.ZoomRate, Enumerable.Range(0, 2).Select(i => heroes.GetChild(i).localPosition.x));

        Gesture("On_DragEnd", new Gesture { fingerIndex = 3, swipeLength = 200, swipe = EasyTouch.SwipeType.Down });
        Engine.Run(5);
        Assert.Equal(-4f, hero.transform.position.x, 1);
        Gesture("On_DragEnd", new Gesture { fingerIndex = 3, swipeLength = 400, swipe = EasyTouch.SwipeType.Down });
        Assert.True(HallLogin.RunUntil(() => Vector3.Distance(hero.transform.position, home) < 2f));
        Assert.Empty(Engine.Exceptions);
    }
}

// A buy with too little gold is refused and told; the enemy hero's kill pays his bounty, which buys two potions;
// one is used from the battle's item slot (it heals), the other sold with the shop's sell button. A ward bought shows
// its count on the ward button, whose dial places it where aimed from the hero and takes it off the count.
public class JobsHudShopTests : JobsHudBase, IClassFixture<HallLogin>
{
    public JobsHudShopTests(HallLogin login) : base(login)
    {
    }

    [Fact]
    public void AKillsGoldBuysPotionsOneUsedFromTheItemSlotTheOtherSold()
    {
        DynamicCharactor hero = m_hero, robot = m_robot;
        var bag = TSingleton<BattlePlayerBagManager>.GetInstance().GetPlayerBag(hero.InstanceID, BattleBagType.HeroBattleBag);
        Click(Hud, "BattleShopButton_5V5");
        Transform shop = UIManager.Instance.GetPanelWithType<BattleShopPanel>().transform;
        Click(shop, "Left/Menu/1");
        Click(shop, "scrollView/0/0/Item");
        Click(shop, "Right/Sale/BuyButton");
        Engine.Run(10);
        Assert.Null(bag.getSlot(0).PropItem);
        Assert.Contains(UIHelper.getString(3010), Tips());

        robot.OnDamage(hero, 99999, default(EDamageSourceType));
        Assert.True(HallLogin.RunUntil(() => Gold(hero) == 300));
        Click(shop, "Left/Menu/5");
        Click(shop, "scrollView/0/0/Item");
        Click(shop, "Right/Sale/BuyButton");
        Assert.True(HallLogin.RunUntil(() => Gold(hero) == 250));
        Click(shop, "Right/Sale/BuyButton");
        Assert.True(HallLogin.RunUntil(() => Gold(hero) == 200));
        Assert.Equal(1003, bag.getSlot(1).PropItem.ID);
        Click(shop, "Right/CloseButton");

        hero.DynamicData.ModifyCurrentValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_HP, 500);
        Engine.Frame();
        Click(Hud, "BattleEquipPanel/EquipArray/0");
        Assert.True(HallLogin.RunUntil(() => hero.Life >= 800f));
        Assert.Equal(1, bag.getSlot(0).ItemCount + bag.getSlot(1).ItemCount);

        Click(Hud, "BattleShopButton_5V5");
        Click(shop, bag.getSlot(0).ItemCount > 0 ? "HeroBag/0" : "HeroBag/1");
        Click(shop, "Right/Sale/SellButton");
        Assert.True(HallLogin.RunUntil(() => Gold(hero) == 250));
        Assert.Equal(0, bag.getSlot(0).ItemCount + bag.getSlot(1).ItemCount);
        // With no potion left its item slot hides once the hide animation has played.
        Assert.True(HallLogin.RunUntil(() => !Hud.Find("BattleEquipPanel/EquipArray").gameObject.activeSelf));

        // A ward bought is counted on the ward button, whose dial let go places it where aimed; the count goes down.
        UILabel wards = Hud.Find("StaticRoot/BattleEye/numLabel").GetComponent<UILabel>();
        Assert.Equal("", wards.text);
        Click(shop, "scrollView/0/1/Item");
        Click(shop, "Right/Sale/BuyButton");
        Assert.True(HallLogin.RunUntil(() => wards.text == "1"));
        Click(shop, "Right/CloseButton");
        // Away from the map's origin: the aim is taken from the hero's foot.
        Place(hero, new Vector3(-10f, 0f, 2f));
        GameObject eye = wards.transform.parent.gameObject;
        eye.SendMessage("OnPress", true);
        Drag("2", Vector3.right, 0.8f, 6);
        eye.SendMessage("OnPress", false);
        Assert.True(HallLogin.RunUntil(() => wards.text == ""));
        List<DynamicCharactor> placed = new List<DynamicCharactor>();
        Assert.True(HallLogin.RunUntil(() =>
        {
            placed.Clear();
            DynamicCharactorMgr.GetInstance().GetActorByFilterFun(u => u.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.EROLE_EYE, placed);
            return placed.Count == 1;
        }));
        Assert.Equal(hero.TeamID, placed[0].TeamID);
        Vector3 aim = placed[0].transform.position - hero.transform.position;
        Assert.True(aim.x > 1f && Mathf.Abs(aim.z) < 0.1f, "ward at " + placed[0].transform.position + " hero at " + hero.transform.position);
        Assert.Empty(Engine.Exceptions);
    }
}

// The skill intro's open button shows the hero's skill texts and his passive's icon, its background hides them; a
// long press on the attack button with no swipe sends no word; a quick-chat word picked on its long press goes to the
// team and shows in the battle order.
public class JobsHudPanelsTests : JobsHudBase, IClassFixture<HallLogin>
{
    public JobsHudPanelsTests(HallLogin login) : base(login)
    {
    }

    [Fact]
    public void TheSkillIntroOpensAndClosesAndAQuickChatWordShowsInTheBattleOrder()
    {
        Transform intro = Hud.Find("StaticRoot/SkillIntro/Position");
        Click(intro, "Button_Open");
        Assert.True(intro.Find("SwitchPanel/lbSkill_1").gameObject.activeInHierarchy);
        Assert.Equal("skill_10100", intro.Find("SwitchPanel/PSkill").GetComponent<UISprite>().spriteName);
        Click(intro, "SwitchPanel/Bg");
        Assert.False(intro.Find("SwitchPanel/lbSkill_1").gameObject.activeInHierarchy);

        // Held and let go with no swipe, the attack button's words send none.
        List<object> said = new List<object>();
        Action<object> heard = word => said.Add(word);
        var ui = TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance();
        ui.AddEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.EVENT_SEND_TALK, heard);
        GameObject attack = Hud.Find("Skill/Attack").gameObject;
        attack.SendMessage("OnPress", true);
        Engine.Run(30);
        attack.SendMessage("OnPress", false);
        Assert.Empty(said);
        // Held, the attack button opens the words round it; the finger swipes from the button's centre toward "under
        // attack" (4) across the screen's right part, and the release sends it.
        SayUnderAttack();
        ui.RemoveEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.EVENT_SEND_TALK, heard);
        Assert.Equal(new object[] { 4 }, said);
        Transform sign = Hud.Find("BattleOrder/Sign");
        Assert.True(HallLogin.RunUntil(() => sign.gameObject.activeSelf));
        Assert.Equal(UIHelper.getString(4528), sign.Find("Content").GetComponent<UILabel>().text);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>One long press on the attack button, the finger swiped toward "under attack" (4), the release.</summary>
    internal static void SayUnderAttack()
    {
        Transform attack = Hud.Find("Skill/Attack"), words = attack.Find("Language");
        attack.gameObject.SendMessage("OnPress", true);
        Engine.Run(30);
        Assert.True(words.gameObject.activeSelf);
        Camera camera = NGUITools.FindCameraForLayer(words.gameObject.layer);
        Vector3 centre = camera.WorldToScreenPoint(words.Find("Inductor").position);
        Vector3 toWord = (camera.WorldToScreenPoint(words.Find("4").position) - centre).normalized;
        Vector3 finger = centre + toWord * ((Screen.width * 0.8f - centre.x) / toWord.x);
        Gesture("On_Swipe", new Gesture { position = new Vector2(finger.x, finger.y) });
        Engine.Run(3);
        attack.gameObject.SendMessage("OnPress", false);
        Assert.False(words.gameObject.activeSelf);
    }
}

// The hero's death shows its banner, which stays while its clip plays, and the revive countdown,
// whose buy button revives him at its price; the score board opens the detail panel, whose settings button opens the
// battle's settings, whose switches answer; its surrender button ends the battle, lost; the end panel's go-on takes
// the award and shows the score board's two totals, its return goes back to the hall, which keeps nothing of
// the battle: the next 1v1 starts clean.
public class JobsHudEndTests : JobsHudBase, IClassFixture<HallLogin>
{
    readonly GameObject m_keeper;

    public JobsHudEndTests(HallLogin login) : base(login)
    {
        // The start's level loader (on scene 0's keeper), which loads the hall's scene the return asks for.
        m_keeper = TestScene.LevelLoaderKeeper();
    }

    public override void Dispose()
    {
        UnityEngine.Object.DestroyImmediate(m_keeper);
        base.Dispose();
    }

    [Fact]
    public void DeathReviveBoughtSurrenderGoOnAndReturnLeadToAHallWhoseNextBattleStartsClean()
    {
        DynamicCharactor hero = m_hero, robot = m_robot;
        UserData user = TSingleton<UserData>.GetInstance();
        GameObject banner = Hud.Find("BattleNoticePanel/Notice/Root").gameObject;
        ReliveCDTimeDisplay relive = Hud.Find("StaticRoot/Relive").GetComponent<ReliveCDTimeDisplay>();
        hero.OnDamage(robot, 99999, default(EDamageSourceType));
        Engine.Run(10);
        Assert.True(banner.activeSelf);
        Assert.Equal(robot.staticData.Name + " > " + hero.staticData.Name, banner.transform.Find("Content").GetComponent<UILabel>().text);
        Assert.True(relive.gameObject.activeSelf);
        Assert.Equal(hero.ReliveCD.Value.ToString(), relive.Label_CDTime.text);
        int credit = user.charCredit;
        int price = int.Parse(relive.DiamondNum.text);
        Assert.Equal(TSingleton<CombatReporterDataManager>.GetInstance().Battle_Relive_Consume(hero.ReliveCD.Value), price);
        Click(relive.transform, "Diamond");
        Assert.True(HallLogin.RunUntil(() => hero.Alive.Value));
        Assert.False(relive.gameObject.activeSelf);
        Assert.True(HallLogin.RunUntil(() => user.charCredit == credit - price));
        // A kill's gold buys a sword, which fills the hero's bag.
        robot.OnDamage(hero, 99999, default(EDamageSourceType));
        Click(Hud, "BattleShopButton_5V5");
        Transform shop = UIManager.Instance.GetPanelWithType<BattleShopPanel>().transform;
        Click(shop, "Left/Menu/1");
        Click(shop, "scrollView/0/0/Item");
        Click(shop, "Right/Sale/BuyButton");
        var bag = TSingleton<BattlePlayerBagManager>.GetInstance().GetPlayerBag(hero.InstanceID, BattleBagType.HeroBattleBag);
        Assert.True(HallLogin.RunUntil(() => bag.getSlot(0).PropItem != null));
        Click(shop, "Right/CloseButton");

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

        // The hero falls again: the score board reads 1 to 2.
        hero.OnDamage(robot, 99999, default(EDamageSourceType));
        Assert.Equal(new[] { "1", "2" }, Scores(Hud, "StaticRoot/TeamScore_1/lbOurKillHeroNum", "StaticRoot/TeamScore_1/lbEnemyKillHeroNum"));
        Click(Hud, "StaticRoot/TeamScore_1/bg");
        Click(detail.transform, "Button_GiveUp");
        Assert.True(HallLogin.RunUntil(() => !Level.m_BattleStarted.Value));
        Assert.Equal(2, Level.WinTeam.Value);

        Assert.True(HallLogin.RunUntil(() => UIManager.Instance.GetPanelWithType<BattleEndPanel>() != null));
        Transform end = UIManager.Instance.GetPanelWithType<BattleEndPanel>().transform;
        Assert.True(end.Find("FailureFlag").gameObject.activeSelf);
        // Its go-on takes the award; its two totals, shown with it, are the score board's: mine left, the other team's right.
        Assert.Equal(new[] { "1", "2" }, EndScores(end));
        Click(end, "backButton");
        Assert.True(TestScene.BackInHall());
        Assert.True(end == null);

        // The next battle's hero (the same instance id) has no bag, gold or death of the first.
        DynamicCharactor next = TestScene.HallToOnlineOneVsOne(101);
        Assert.Equal(hero.InstanceID, next.InstanceID);
        Assert.NotSame(hero, next);
        Assert.Null(TSingleton<BattlePlayerBagManager>.GetInstance().GetPlayerBag(next.InstanceID, BattleBagType.HeroBattleBag).getSlot(0).PropItem);
        Assert.Equal(0, Gold(next));
        Assert.True(next.Alive.Value);
        Assert.Empty(Engine.Exceptions);
    }
}

// In a 3v3 room's battle (its maker on team 2) the clock reads the time run; the detail panel's give-up ends the
// battle, lost; its end panel shows the battle's time and the score board's two totals at the end, its return
// goes back to the hall, from which the next 1v1's give-up ends that battle too, with no kill 0 to 0 (nothing of the
// 3v3's panels and vote is reset between them but by the program).
public class JobsHudGiveUpTests : JobsHudBase, IClassFixture<HallLogin>
{
    readonly GameObject m_keeper;

    public JobsHudGiveUpTests(HallLogin login) : base(login)
    {
        m_keeper = TestScene.LevelLoaderKeeper();
    }

    public override void Dispose()
    {
        UnityEngine.Object.DestroyImmediate(m_keeper);
        base.Dispose();
    }

    protected override DynamicCharactor ToBattle()
    {
        // On the other team's seat: the battle's team 2.
        Transform room = MakeRoom("Button_3V3", "Three", string.Empty);
        room.Find("Animation/Seats/1_0").gameObject.SendMessage("OnClick");
        Assert.True(HallLogin.RunUntil(() => room.Find("Animation/Seats/1_0/HasPlayer").gameObject.activeSelf));
        room.Find("objStartGameBtn").gameObject.SendMessage("OnClick");
        PickInHeroSelect(102);
        return TestScene.ReadyToBattle();
    }

    /// <summary>The score board's detail panel, its give-up: the battle ends, lost; its end panel shows.</summary>
    internal static Transform GiveUp(DynamicCharactor hero)
    {
        Click(Hud, "StaticRoot/TeamScore_1/bg");
        Click(UIManager.Instance.GetPanelWithType<DetailInfoTipPanel>().transform, "Button_GiveUp");
        Assert.True(HallLogin.RunUntil(() => !Level.m_BattleStarted.Value));
        Assert.NotEqual(hero.TeamID, Level.WinTeam.Value);
        Assert.True(HallLogin.RunUntil(() => UIManager.Instance.GetPanelWithType<BattleEndPanel>() != null));
        return UIManager.Instance.GetPanelWithType<BattleEndPanel>().transform;
    }

    [Fact]
    public void GiveUpEndsTheThreeVsThreeAndTheNextOneVsOne()
    {
        Assert.Equal(6, Hud.parent.Find("MiniMap/Map/Role/Heros").childCount);
        // The clock reads the time run, 00:05 five seconds in; given up then, the end panel shows that time.
        UILabel clock = Hud.Find("StaticRoot/BattleTime/battleTime").GetComponent<UILabel>();
        Assert.True(TeachClicks.RunLongUntil(() => clock.text == "00:05"), clock.text);
        // A hero of each side falls to the other's (the robots fight too): the end panel's totals are the score board's at
        // the end, mine left.
        Transform board = Hud.Find("StaticRoot/TeamScore_1");
        List<DynamicCharactor> units = new List<DynamicCharactor>();
        DynamicCharactorMgr.GetInstance().GetAllCharactors(units);
        units = units.FindAll(u => u.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.EROLE_HERO && u.Alive.Value);
        DynamicCharactor enemy = units.First(u => u.TeamID != m_hero.TeamID), mate = units.First(u => u.TeamID == m_hero.TeamID);
        enemy.OnDamage(mate, 99999, default(EDamageSourceType));
        mate.OnDamage(enemy, 99999, default(EDamageSourceType));
        string[] atEnd = null;
        UnityAction<bool, bool> ended = (now, was) => atEnd = atEnd ?? (now ? null : Scores(board, "lbOurKillHeroNum", "lbEnemyKillHeroNum"));
        Level.m_BattleStarted.AddListener(ended);
        Transform end = GiveUp(m_hero);
        Level.m_BattleStarted.RemoveListener(ended);
        Engine.Run(5);
        Assert.Equal("00:05", end.Find("time").GetComponent<UILabel>().text);
        Assert.Equal(atEnd, EndScores(end));
        Click(end, "backButton");
        Assert.True(TestScene.BackInHall());

        // The next 1v1, with no kill, ends 0 to 0.
        Assert.Equal(new[] { "0", "0" }, EndScores(GiveUp(TestScene.HallToOnlineOneVsOne(101))));
        Assert.Empty(Engine.Exceptions);
    }
}

// A 1v1's end heard while its loading screen still shows (its last second: a give-up) shows its result with its
// award's lines, as an end after the loading does; its go-on takes the gold, its return goes back to the hall, from which
// the next 1v1's give-up ends it.
public class JobsHudEndInLoadingTests : JobsMatchBase, IClassFixture<HallLogin>
{
    readonly GameObject m_keeper;

    public JobsHudEndInLoadingTests(HallLogin login) : base(login)
    {
        m_keeper = TestScene.LevelLoaderKeeper();
    }

    public override void Dispose()
    {
        UnityEngine.Object.DestroyImmediate(m_keeper);
        base.Dispose();
        TSingleton<selneRo.GameLogic.Others.CapitulateSystem>.Destory();
    }

    [Fact]
    public void AnEndWhileTheLoadingShowsItsResultThenTheHall()
    {
        TestScene.HallPlay().Find("objModeCenter/Mode_1v1").gameObject.SendMessage("OnClick");
        TestScene.ClickBanPick(selneRo.GameLogic.GameHallLogic.SelectHero.BanGlobalState.InBan, heroes => heroes.Find(h => h != 101));
        TestScene.ClickBanPick(selneRo.GameLogic.GameHallLogic.SelectHero.BanGlobalState.InSelect, heroes => 101);
        TestScene.ReadyToBattle(loaded: false);
        GameObject.Find("BattleView").transform.Find("StaticRoot/TeamScore_1/bg").gameObject.SendMessage("OnClick");
        UIManager.Instance.GetPanelWithType<DetailInfoTipPanel>().transform.Find("Button_GiveUp").gameObject.SendMessage("OnClick");
        Assert.True(HallLogin.RunUntil(() => !TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted.Value));
        Assert.NotNull(BattleLoading.ObjInstance);
        Assert.True(HallLogin.RunUntil(() => UIManager.Instance.GetPanelWithType<BattleEndPanel>() != null));
        Assert.True(BattleLoading.ObjInstance == null);
        Engine.Run(5);
        Transform end = UIManager.Instance.GetPanelWithType<BattleEndPanel>().transform;
        Assert.Equal("+50", end.Find("rewardGold").GetComponent<UILabel>().text);
        int gold = TSingleton<UserData>.GetInstance().charGold;
        end.Find("nextButton").gameObject.SendMessage("OnClick");
        Assert.True(HallLogin.RunUntil(() => TSingleton<UserData>.GetInstance().charGold == gold + 50));
        end.Find("backButton").gameObject.SendMessage("OnClick");
        Assert.True(TestScene.BackInHall());

        JobsHudGiveUpTests.GiveUp(TestScene.HallToOnlineOneVsOne(101));
        Assert.Empty(Engine.Exceptions);
    }
}

// A 3v3 room's battle with a teammate (the room made by clicks; two other players at the stand-in join
// it, one on each side). The first long press on the attack button sends its word: it shows in the battle order and on
// the hero's minimap icon, and reaches the teammate; his word shows on his card and on his minimap icon. The alarm's drag
// shows the 3v3's big map with the towers, its release hides it.
public class JobsHudTeamTests : JobsHudBase, IClassFixture<HallLogin>
{
    readonly List<TeachPeer> m_peers = new List<TeachPeer>();
    TeachPeer m_mate;

    public JobsHudTeamTests(HallLogin login) : base(login)
    {
    }

    public override void Dispose()
    {
        base.Dispose();
        foreach (TeachPeer peer in m_peers) peer.Dispose();
    }

    /// <summary>The room made by clicks; Rival joins it (the other side), then Mate (mine); its start, my hero select;
    /// both log in at the combat server and are ready; my ready panel's ready. Mate's combat connection is kept.</summary>
    protected override DynamicCharactor ToBattle()
    {
        Transform room = MakeRoom("Button_3V3", "Blue", string.Empty);
        int roomId = TSingleton<selneRo.GameLogic.GameHallLogic.RoomSystem.RoomSystem>.GetInstance().CurrentRoom.RoomInfo.RoomID;
        int rival, mate;
        TeachPeer[] games = { Join("Rival", roomId, out rival), Join("Mate", roomId, out mate) };
        room.Find("objStartGameBtn").gameObject.SendMessage("OnClick");
        PickInHeroSelect(102);
        foreach (TeachPeer game in games)
        {
            LitJson.JsonData found = game.Wait(1802);
            m_mate = new TeachPeer(m_stand.Host, (int)found["port"]);
            m_peers.Add(m_mate);
            m_mate.Send(2011, "{\"sign\":" + (int)found["sign"] + ",\"gameid\":0}");
            m_mate.Wait(2101);
            m_mate.Send(2102, "{\"charID\":" + (game == games[0] ? rival : mate) + "}");
        }
        return TestScene.ReadyToBattle();
    }

    /// <summary>A player logs in at the stand-in and joins the room; his game connection and his char.</summary>
    TeachPeer Join(string name, int roomId, out int charId)
    {
        TeachPeer pub = new TeachPeer(m_stand.Host, m_stand.PublishPort);
        m_peers.Add(pub);
        pub.Send(1011, "{\"serverIndex\":0,\"strName\":\"" + name + "\",\"strPsw\":\"\",\"strVersion\":\"" + Device.getVersion() + "\"}");
        LitJson.JsonData login = pub.Wait(1012);
        charId = m_stand.World.FindAccount((int)login["accountId"]).CharId;
        TeachPeer game = new TeachPeer(m_stand.Host, m_stand.GamePort);
        m_peers.Add(game);
        game.Send(1013, "{\"accountId\":" + (int)login["accountId"] + ",\"sign\":\"" + (string)login["sign"] + "\"}");
        game.Wait(1014);
        game.Send(6704, "{\"roomID\":" + roomId + ",\"password\":\"\"}");
        Assert.Equal(0, (int)game.Wait(6704)["result"]);
        return game;
    }

    static bool SignShown(Transform signs, string name, int word)
    {
        return signs.Find(name + (word - 1)).gameObject.activeSelf;
    }

    [Fact]
    public void FirstLongPressesWordReachesTheTeammateWhoseWordShowsOnHisCardAndIconAndTheAlarmOpensTheBigMap()
    {
        List<DynamicCharactor> units = new List<DynamicCharactor>();
        DynamicCharactorMgr.GetInstance().GetAllCharactors(units);
        DynamicCharactor mate = units.Single(u => u.TeamID == m_hero.TeamID && u.staticData.RoleID == 101);
        FieldInfo signHero = typeof(MinMap_HeroSign).GetField("mactor", BindingFlags.Instance | BindingFlags.NonPublic);
        Func<DynamicCharactor, Transform> icon = hero => Hud.parent.Find("MiniMap/Map/Role/Heros").GetComponentsInChildren<MinMap_HeroSign>(true)
            .Single(s => signHero.GetValue(s) == hero).transform;

        JobsHudPanelsTests.SayUnderAttack();
        Transform sign = Hud.Find("BattleOrder/Sign");
        Assert.True(HallLogin.RunUntil(() => sign.gameObject.activeSelf));
        Assert.Equal(UIHelper.getString(4528), sign.Find("Content").GetComponent<UILabel>().text);
        Assert.True(SignShown(icon(m_hero), "Icon", 4));
        LitJson.JsonData heard = m_mate.Wait(3015);
        Assert.Equal(TSingleton<UserData>.GetInstance().charId, (int)heard["char"]);
        Assert.Equal(4, (int)heard["word"]);

        m_mate.Send(3015, "{\"word\":2}");
        Transform card = Hud.Find("StaticRoot/TeamScore_1/battleMateRoot").GetComponentInChildren<BattleMate>().transform;
        Assert.True(HallLogin.RunUntil(() => SignShown(card, "Sign", 2)));
        Assert.True(SignShown(icon(mate), "Icon", 2));
        // The battle order's other panel takes it while the first word is still up.
        Assert.True(HallLogin.RunUntil(() => Hud.Find("BattleOrder/SignClone/Content").GetComponent<UILabel>().text == UIHelper.getString(4526)));

        // The alarm's drag shows the big map, which places the towers; let go, it hides.
        Transform bigMap = Hud.Find("StaticRoot/BattleBigMapPanel/Center").GetChild(0);
        Assert.False(bigMap.gameObject.activeSelf);
        DragFrom(Hud.Find("StaticRoot/BattleAlarm"));
        Assert.True(bigMap.gameObject.activeSelf);
        Assert.Equal(2, bigMap.Find("Map/RoleRoot").GetComponentsInChildren<MiniMap_Tower>().Length);
        Drag("2", Vector3.forward, 0.3f);
        Assert.False(bigMap.gameObject.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }
}
