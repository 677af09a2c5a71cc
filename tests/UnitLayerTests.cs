// Tests of the client's unit layer: units made as the tutorial and the test panels make them
// (CharactorHelper.AddRole in a level entered with ChangeCurrentLevel and GameStrategyPVP), driven by
// the game's own entry points (the joystick's events, NormalAttackButton's click,
// UseHeroSkillHelper.RequestUseSkill) and the engine's frames.
using System;
using System.Collections.Generic;
using cybeZo;
using evvaRa.Charactor;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.Combat;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag.ConcreateBag;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy;
using selneRo.Project.Assets.Scripts.LevelScript.Actor.Actor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.UIScript;
using UnityEngine;
using Xunit;

public class UnitLayerTests : IDisposable
{
    // From configs/DynamicCharactorData: hero 101 (2000 life, attack 120, reach 2, speed 4, revives
    // after 5 s, skill 10101 first), creep 31001 (400 life, armor 5), tower 41001 (reach 7).
    const int HERO = 101, CREEP = 31001, TOWER = 41001, SKILL = 10101;
    GameObject m_Controller;
    DynamicCharactor.DynamicCharactorData m_Hero;
    CharactorDataDefine.EACTORROLETYPE m_ShowRole;

    public UnitLayerTests()
    {
        // Every frame-count below is in tenths of a second, since Reset comes first and the step
        // is then set to 0.1 s: Engine.Run(10) is one second of game time, Run(61) is 6.1 s.
        Engine.Reset();
        // From no level: one left by another class may carry a screen's listener (the watch screen's leaves the battle).
        TestScene.EndBattle();
        Engine.DeltaTime = 0.1f;
        // The rule is reset both here and in Dispose, so no test starts with move or attack state
        // left over by another.
        MoveAttackRule.Reset();
        // The 1v1 map's scene and its battle view; its game controller entered as the level as TestSkillPanel._InitLevel
        // enters it (heroes at SpawnPoint1 and 2, revived at 3 and 4).
        TestScene.CodeUpdateManager();
        new GameObject("ThirdPtfMgr").AddComponent<ThirdPtfMgr>();
        Application.LoadLevel("Map1");
        m_Controller = GameObject.FindGameObjectWithTag("GameController");
        // Level 1 is entered with the scene's GameController object, which must exist once Map1 is
        // loaded; a false return fails the constructor before any test runs.
        Assert.True(TSingleton<LevelInfoManager>.GetInstance().ChangeCurrentLevel(1, m_Controller));
        m_Controller.AddComponent<GameStrategyPVP>();
        // Resets the actor creator after the level and strategy are in place, so AddRole in each
        // test starts from a fresh creator.
        CharactorHelper.RestActorCreator();
    }

    public void Dispose()
    {
        // _PlayerHero changes ShowRoleType on the hero's staticData object itself. Writing back
        // the value it saved keeps later tests that share that data from seeing a monster role.
        // Nothing is restored when no player hero was made.
        if (m_Hero != null)
            m_Hero.ShowRoleType = m_ShowRole;
        // Teardown roughly mirrors setup: the controller, then the event process that _PlayerHero
        // initialised, then the battle, the rule and the engine.
        UnityEngine.Object.DestroyImmediate(m_Controller);
        BvEventProcess.Instance.Dispose();
        TestScene.EndBattle();
        MoveAttackRule.Reset();
        Engine.Reset();
    }

    /// <summary>Where the map's spawn point stands.</summary>
    static Vector3 _Point(int id)
    {
        GameObject point = null;
        // The lookup fills point through ref. An id with no spawn object fails the assert here,
        // not with a null reference on the next line.
        Assert.True(TSingleton<LevelInfoManager>.GetInstance().GetSpawnObject(id, ref point));
        return point.transform.position;
    }

    /// <summary>
    /// Sets the transform and the logic position to the same point, since tests compare the two and
    /// a unit moved only by its transform would keep its old logic position.
    /// </summary>
    static void _Place(DynamicCharactor unit, Vector3 pos)
    {
        unit.transform.position = pos;
        unit.SetLogicPosition(pos);
    }

    /// <summary>The player's hero as TeachController._CreateHero makes it, made the active one
    /// (BvEventProcess takes a team's active hero only when it shows as EACTORROLETYPE_MONSTER).</summary>
    DynamicCharactor _PlayerHero()
    {
        // Team 1 is the player's team; the last argument is null, as opposed to the "Robot" string
        // the robot test passes.
        DynamicCharactor hero = CharactorHelper.AddRole(HERO, 3, 1, 1, 1, null);
        // The role is saved before it is overwritten, so Dispose can put it back.
        m_ShowRole = hero.staticData.ShowRoleType;
        hero.staticData.ShowRoleType = CharactorDataDefine.EACTORROLETYPE.EACTORROLETYPE_MONSTER;
        m_Hero = hero.staticData;
        // The active hero id is set before BvEventProcess.Init, and the PlayerChangeHero event is
        // raised after it, so the event finds a hero that already shows as a monster.
        TSingleton<LevelInfoManager>.GetInstance().SetTeamActiveHeroID(1, hero.InstanceID);
        BvEventProcess.Instance.Init();
        ActiveActorChangeArgs args = new ActiveActorChangeArgs();
        args.TeamID = 1;
        args.ActorInstID = hero.InstanceID;
        TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.PlayerChangeHero, null, args);
        return hero;
    }

    [Fact]
    public void Joystick_MovesThePlayerHeroAlongItsAngleUntilReleased()
    {
        DynamicCharactor hero = _PlayerHero();
        Vector3 start = hero.transform.position;
        JoystickMoveArgs move = new JoystickMoveArgs();
        // An angle of 90 moves the hero along +x with z unchanged, as the asserts below check.
        move.angle = 90f;
        TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.EVENT_JOYSTICKMOVESTART, null, move);
        Engine.Run(10);
        Vector3 logic;
        hero.GetLogicPosition(out logic);
        // At speed 4 for 10 frames of 0.1 s, the most the hero can cover is 4 units; the lower
        // bound 3.2 allows for frames spent starting the move.
        Assert.InRange(hero.transform.position.x - start.x, 3.2f, 4f);
        Assert.Equal(start.z, hero.transform.position.z, 3);
        // The move updates the logic position as well as the transform, so both must match after
        // walking.
        Assert.Equal(hero.transform.position, logic);

        TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.EVENT_JOYSTICKMOVEEND, null, new JoystickMoveArgs());
        // Two frames let the stop take effect before x is read; the five frames after it must then
        // leave x unchanged.
        Engine.Run(2);
        float x = hero.transform.position.x;
        Engine.Run(5);
        Assert.Equal(x, hero.transform.position.x);
    }

    [Fact]
    public void GroundTap_WalksTheHeroToThePointAndStopsThere()
    {
        DynamicCharactor hero = _PlayerHero();
        Vector3 point = hero.transform.position + new Vector3(0f, 0f, 2f);
        // The tap is raised with the hero as sender and FreeScreenClick as its source, as a tap on
        // open ground would be.
        ChangeActionArgs tap = TEventArgs<ChangeActionArgs>.AutoCreate();
        tap.vDesPos = point;
        tap.operationt_changesource = selneRo.Project.Assets.Scripts.LevelScript.Actor.ActionFSM.OperationTypeSource.FreeScreenClick;
        TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.ChangeAction, hero, tap);
        // Two units at speed 4 take 0.5 s, or 5 frames; running 12 leaves margin, and the 0.45
        // tolerance covers where the walk stops short of the point.
        Engine.Run(12);
        Assert.True(Vector3.Distance(hero.transform.position, point) < 0.45f);
        Vector3 stop = hero.transform.position;
        // Three further frames must not move the hero, so arrival ends the walk rather than
        // overshooting the point.
        Engine.Run(3);
        Assert.Equal(stop, hero.transform.position);
    }

    [Fact]
    public void AttackButton_HitsTheEnemyInRangeAndRaisesDamage()
    {
        DynamicCharactor hero = _PlayerHero();
        DynamicCharactor creep = CharactorHelper.AddRole(CREEP, 2, 2, 2);
        // The creep stands 1.5 units away, inside the hero's reach of 2, so the attack needs no
        // approach.
        _Place(creep, hero.transform.position + new Vector3(1.5f, 0f, 0f));
        List<DamageInfo> hits = new List<DamageInfo>();
        object underAttackBy = null;
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.Skill_Damage, (s, e) =>
        {
            // Only hits the hero deals are kept, so damage from any other unit does not count.
            if (s == hero)
                hits.Add((DamageInfo)e);
        });
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.CHARACTER_ATTACT_HIT, (s, e) =>
        {
            if (s == hero)
                underAttackBy = s;
        });
        // The battle view's sticks and its skill panel's normal attack button, as the battle view loads them.
        Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<NormalAttackButton>() != null, 20));
        GameObject button = UnityEngine.Object.FindObjectOfType<NormalAttackButton>().gameObject;
        // One frame after the button appears lets the panel pick up the active hero before the
        // click.
        Engine.Frame();
        Assert.Same(hero, BvEventProcess.Instance.CurActiveHero);

        // The click is sent the way the button's OnClick message would arrive. It picks the creep
        // as the current enemy at once, but the damage arrives on later frames.
        button.SendMessage("OnClick");
        Assert.Same(creep, hero.CurrentEnemy);
        Assert.True(Engine.RunUntil(() => hits.Count > 0, 20));
        Assert.Equal(creep.InstanceID, hits[0].iDefencerID);
        Assert.Equal(EActorType.ACTORTYPE_HERO, hits[0].eAttackerType);
        // Attack 120 against armor 5 is 120 * 100 / 105 = 12000 / 105, which integer division
        // truncates to 114; the creep's life then drops from 400 to 286.
        Assert.Equal(120 * 100 / 105, hits[0].iDamage);
        Assert.Equal(400 - hits[0].iDamage, (int)creep.Life);
        Assert.Same(hero, underAttackBy);
    }

    [Fact]
    public void Skill_HitsTheTargetPaysAndStartsItsCooldown()
    {
        DynamicCharactor hero = _PlayerHero();
        DynamicCharactor creep = CharactorHelper.AddRole(CREEP, 2, 2, 2);
        _Place(creep, hero.transform.position + new Vector3(1.5f, 0f, 0f));
        // The creep's normal attack state is switched off before the skill is used.
        creep.SetState((int)CharactorDataDefine.EACTORDATA.STATE_NORMAL_ATTACK, false);
        Assert.True(SelectTargetHelper.ChangeTarget(hero, creep));
        HeroSkillModel skill = hero.GetSkillModelByIndex(0);
        float shown = -1f;
        // The listener's callback records the total cooldown it is given; -1 stays only if the
        // callback is never called.
        SkillCDListener cd = new SkillCDListener(hero, skill, (left, total) => shown = total);
        SkillParam param = new SkillParam();
        param.raiser = hero;
        // The param lists the hero itself as target, yet the life check below shows the hit
        // landing on the creep chosen by ChangeTarget.
        param.listTarget.Add(hero);

        Assert.True(UseHeroSkillHelper.RequestUseSkill(hero.TeamID, SKILL, param));
        Assert.Equal(6f, shown);
        // The skill adds 100 to attack 120: 220 * 100 / 105 = 22000 / 105, truncated to 209,
        // leaving the creep 400 - 209 = 191 life.
        Assert.Equal(400 - (100 + 120) * 100 / 105, (int)creep.Life);
        int mp;
        hero.DynamicData.GetValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_MP, out mp);
        Assert.Equal(460, mp);
        // Right after use the check reports NOT_CD, and the second request is refused.
        Assert.Equal(UseHeroSkillHelper.UseSkillCheck.NOT_CD, UseHeroSkillHelper.CheckCanUseSkill(SKILL, hero, true, true));
        Assert.False(UseHeroSkillHelper.RequestUseSkill(hero.TeamID, SKILL, param));
        // 61 frames are 6.1 s, just past the 6 s total the listener reported, so the skill becomes
        // usable again.
        Engine.Run(61);
        Assert.Equal(UseHeroSkillHelper.UseSkillCheck.SUCCESS, UseHeroSkillHelper.CheckCanUseSkill(SKILL, hero, true, true));
        cd.Dispose();
    }

    [Fact]
    public void SkillLevelUp_OfflineSpendsAPointUpToTheHighestLevel()
    {
        DynamicCharactor hero = _PlayerHero();
        HeroSkillModel skill = hero.GetSkillModelByIndex(0);
        // Three points are given; two level-ups take skill 10101 from level 1 to 3 and leave one
        // point, because the third request is refused at the highest level.
        hero.SkillPoint.Value = 3;
        Assert.True(UseHeroSkillHelper.RequestLevelSkill(SKILL, hero));
        Assert.True(UseHeroSkillHelper.RequestLevelSkill(SKILL, hero));
        Assert.Equal(3, skill.level.Value);
        Assert.Equal(5000, skill.LevelModel.CDTime);
        Assert.False(UseHeroSkillHelper.RequestLevelSkill(SKILL, hero));
        Assert.Equal(1, hero.SkillPoint.Value);
    }

    /// <summary>The hero's battle gold as the combat server's data notice sets it.</summary>
    static int _Gold(DynamicCharactor hero, int set = -1)
    {
        int gold;
        // A negative set, the default, only reads the gold; 0 or more is sent first as an
        // ActorData notice, as the server would send it.
        if (set >= 0)
        {
            LitJson.JsonData data = CombatStrategy.Body(hero);
            data["key"] = (int)CharactorDataDefine.EACTORDATA.HERO_CURR_BATTLE_MONEY;
            data["value"] = set;
            TSingleton<CombatStrategy>.GetInstance().Handle(CombatStrategy.CombatNotify.ActorData, data);
        }
        hero.DynamicData.GetValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_BATTLE_MONEY, out gold);
        return gold;
    }

    [Fact]
    public void Shop_BuyingPaysAndFillsTheBagSellingRefundsTheFullPriceOnlyWithin10s()
    {
        // From configs/BattleShopItemData: 1001 costs 300 (sells for 180), 1002 250, 1030 900.
        DynamicCharactor hero = _PlayerHero();
        // Disposing the bag manager first gives the test empty bags whatever earlier tests bought.
        TSingleton<BattlePlayerBagManager>.GetInstance().Dispose();
        CombatStrategy.CombatEventProcesser shop = TSingleton<CombatStrategy>.GetInstance().EventProcesser;
        List<int> changed = new List<int>();
        TSingleton<BattlePlayerBagManager>.GetInstance().AddBattleBagSlotChangeListener(hero.InstanceID, changed.Add);
        // The bag as the shop panel reads it (its hero's master's).
        var bag = TSingleton<BattlePlayerBagManager>.GetInstance().GetPlayerBag(hero.OwnerID, BattleBagType.HeroBattleBag);
        // Gold is set to 1000 before buying.
        _Gold(hero, 1000);

        Assert.True(shop.RequestBuyBattleShopItem(hero, 1001));
        Assert.True(shop.RequestBuyBattleShopItem(hero, 1002));
        // 1000 - 300 for item 1001 - 250 for item 1002 = 450. The listener saw slots 0 then 1
        // change, so purchases fill the first free slots in order.
        Assert.Equal(450, _Gold(hero));
        Assert.Equal(1001, bag.getSlot(0).PropItem.ID);
        Assert.Equal(1002, bag.getSlot(1).PropItem.ID);
        Assert.Equal(new List<int> { 0, 1 }, changed);
        // Item 1030 costs 900, more than the 450 left; the purchase is refused and the gold stays
        // at 450.
        Assert.False(shop.RequestBuyBattleShopItem(hero, 1030));
        Assert.Equal(450, _Gold(hero));

        // 110 frames are 11 s, past the 10 s full-refund window, so selling 1001 pays its sell
        // price of 180: 450 + 180 = 630.
        Engine.Run(110);
        Assert.True(shop.RequestSellBattleShopItem(hero, 0));
        Assert.Equal(630, _Gold(hero));
        Assert.Null(bag.getSlot(0).PropItem);
        // Slot 0 is empty now, so selling it again is refused.
        Assert.False(shop.RequestSellBattleShopItem(hero, 0));
        // The rebuy costs 300 (630 → 330) and is sold at once, inside the window, so the full 300
        // comes back and the gold is 630 again.
        Assert.True(shop.RequestBuyBattleShopItem(hero, 1001));
        Assert.Equal(1001, bag.getSlot(0).PropItem.ID);
        Assert.True(shop.RequestSellBattleShopItem(hero, 0));
        Assert.Equal(630, _Gold(hero));
    }

    // A kill pays the killer the dead unit's bounty (configs/ActorLevelData: a creep 30), as battle gold.
    [Fact]
    public void Kill_PaysTheKillerTheDeadUnitsBounty()
    {
        DynamicCharactor hero = _PlayerHero();
        DynamicCharactor creep = CharactorHelper.AddRole(CREEP, 2, 2, 2);
        int gold = _Gold(hero);
        // The blow of 99999 is far above the creep's 400 life, so one call kills it with the hero
        // as killer.
        creep.OnDamage(hero, 99999, default(EDamageSourceType));
        Assert.Equal(gold + 30, _Gold(hero));
    }

    // A hero kill's experience (configs/ActorLevelData: DeadExp 200, hero level 1 ends at EXP 200) levels the
    // killer up; its level row (CombateData) follows, and the level-2 row's skill point shows BvSkillLevelUp's button.
    [Fact]
    public void HeroKill_LevelsTheKillerUpAndItsSkillPointShowsTheLevelUpButton()
    {
        // The first selected hero is set to 101 before the player hero is made.
        TSingleton<selneRo.Project.Assets.Scripts.DataManager.UserData>.GetInstance().selectedheroList[0] = HERO;
        DynamicCharactor hero = _PlayerHero();
        DynamicCharactor enemy = CharactorHelper.AddRole(102, 2, 2, 2);
        Assert.Equal(1, hero.CombateData.Level);
        // The skill panel's level-up buttons, as the battle view loads the panel.
        Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<BvSkillLevelUp>() != null, 20));
        BvSkillLevelUp levelUp = UnityEngine.Object.FindObjectOfType<BvSkillLevelUp>();
        Engine.Frame();
        // The battle is marked as started before the kill.
        TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted.Value = true;

        enemy.OnDamage(hero, 99999, default(EDamageSourceType));
        int level, exp;
        hero.DynamicData.GetValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_LEVEL, out level);
        hero.DynamicData.GetValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_EXP, out exp);
        Assert.Equal(2, level);
        Assert.Equal(200, exp);
        Assert.Equal(2, hero.CombateData.Level);
        // Level 1 ends at 200 EXP, so the 200 DeadExp lands exactly on level 2. The hero's current
        // EXP reads 200, while CombateData now holds the level-2 row, whose EXP is 500.
        Assert.Equal(500, hero.CombateData.EXP);
        Assert.Equal(1, hero.SkillPoint.Value);
        // The level-2 row grants one skill point, and the first skill's level-up button shows it.
        Assert.True(levelUp.levelUpButtons[0].activeSelf);
    }

    [Fact]
    public void ItemUse_StartsTheItemsCooldownAndUsesUpAPotionNotEquipment()
    {
        // Potion 1003 (50 gold) uses skill 10003 (10 s cooldown); sword 1001 has no use.
        DynamicCharactor hero = _PlayerHero();
        TSingleton<BattlePlayerBagManager>.GetInstance().Dispose();
        CombatStrategy.CombatEventProcesser items = TSingleton<CombatStrategy>.GetInstance().EventProcesser;
        // This bag is looked up by the hero's InstanceID, where the shop test used OwnerID.
        var bag = TSingleton<BattlePlayerBagManager>.GetInstance().GetPlayerBag(hero.InstanceID, BattleBagType.HeroBattleBag);
        _Gold(hero, 1000);
        Assert.True(items.RequestBuyBattleShopItem(hero, 1003));
        Assert.True(items.RequestBuyBattleShopItem(hero, 1003));
        // 2 × 50 + 300 is 400 of the 1000 gold. The buys fill slot 0 and slot 1 with potions and
        // slot 2 with the sword.
        Assert.True(items.RequestBuyBattleShopItem(hero, 1001));

        // Using slot 0 consumes that potion and starts the 10 s cooldown of skill 10003.
        Assert.True(items.RequestUseItem(hero, 2, 0));
        Assert.Null(bag.getSlot(0).PropItem);
        Assert.Equal(10f, hero.BEffectData[0].MaxCD);
        // The second potion shares the same cooldown, so it is refused; the sword in slot 2 is
        // refused because it has no use.
        Assert.False(items.RequestUseItem(hero, 2, 1));
        Assert.False(items.RequestUseItem(hero, 2, 2));
        // 101 frames are 10.1 s, past the 10 s cooldown, so the potion in slot 1 can now be used
        // and is used up.
        Engine.Run(101);
        Assert.True(items.RequestUseItem(hero, 2, 1));
        Assert.Null(bag.getSlot(1).PropItem);
    }

    [Fact]
    public void Flash_TakesTheHeroAheadAtMostItsReachAndStartsItsCooldown()
    {
        DynamicCharactor hero = _PlayerHero();
        Vector3 start = hero.transform.position;
        // The first flash has no Targetloc, so it goes straight ahead along the hero's facing, set
        // here to +x.
        hero.transform.forward = Vector3.right;
        List<object> flashes = new List<object>();
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.FlashReverse, (s, e) => flashes.Add(((FlashRevArgs)e).intanceid));
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.COMBAT_FLASH_CD, (s, e) => flashes.Add(e.GetType()));
        SkillParam param = SkillParam.AutoCreate();
        param.raiser = hero;
        param.listTarget.Add(hero);

        Assert.True(UseHeroSkillHelper.RequestUseSummonerEffect(1, 1501, param));
        Vector3 logic;
        hero.GetLogicPosition(out logic);
        // The flash moves the hero its full reach of 4 along +x, and the logic position follows.
        Assert.Equal(start.x + 4f, hero.transform.position.x, 3);
        Assert.Equal(hero.transform.position, logic);
        Assert.Contains(hero.InstanceID, flashes);
        Assert.Contains(typeof(TimeArgs), flashes);
        // The target lies 10 units along z from where the hero now stands, farther than the reach
        // of 4. The hero therefore stops 4 units toward it, at start.x + 4, start.z + 4.
        param.Targetloc = start + new Vector3(4f, 0f, 10f);
        Assert.True(UseHeroSkillHelper.RequestUseSummonerEffect(1, 1501, param));
        Assert.Equal(start.x + 4f, hero.transform.position.x, 3);
        Assert.Equal(start.z + 4f, hero.transform.position.z, 3);
    }

    [Fact]
    public void Tower_HitsTheEnemyInItsRangeOnly()
    {
        DynamicCharactor tower = CharactorHelper.AddRole(TOWER, 4, 4, 2);
        DynamicCharactor far = CharactorHelper.AddRole(CREEP, 1, 1, 1);
        // Turning off the move state keeps the creep where it was made, so the tower's range alone
        // decides whether it is hit.
        far.SetState((int)CharactorDataDefine.EACTORDATA.STATE_MOVE, false);
        Engine.Run(20);
        // Two seconds pass with only the far creep present; it must keep its full 400 life.
        Assert.Equal(400f, far.Life);

        DynamicCharactor near = CharactorHelper.AddRole(CREEP, 1, 1, 1);
        near.SetState((int)CharactorDataDefine.EACTORDATA.STATE_MOVE, false);
        // The near creep stands 4 units from the tower, inside the tower's reach of 7.
        _Place(near, tower.transform.position - new Vector3(4f, 0f, 0f));
        DamageInfo hit = null;
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.DAMAGE, (s, e) =>
        {
            if (s == tower)
                hit = (DamageInfo)e;
        });
        Assert.True(Engine.RunUntil(() => hit != null, 30));
        Assert.Equal(near.InstanceID, hit.iDefencerID);
        Assert.True(near.Life < 400);
        Assert.Equal(400f, far.Life);
    }

    [Fact]
    public void Robot_FightsThePlayersHeroWithSkillsAndCreepsWalkTheLane()
    {
        DynamicCharactor hero = _PlayerHero();
        Vector3 start = hero.transform.position;
        // The robot is a hero-101-type enemy on team 2 with the "Robot" string, placed 1.5 units
        // from the player's hero.
        DynamicCharactor robot = CharactorHelper.AddRole(102, 2, 2, 2, 2, "Robot");
        _Place(robot, start + new Vector3(1.5f, 0f, 0f));
        CharactorHelper.AddRole(TOWER, 4, 4, 2);
        DynamicCharactor creep = CharactorHelper.AddRole(CREEP, 3, 3, 1);
        int robotHits = 0;
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.DAMAGE, (s, e) =>
        {
            if (s == robot && ((DamageInfo)e).iDefencerID == hero.InstanceID)
                robotHits++;
        });
        Engine.Run(15);
        // In 1.5 s the robot must land at least two blows on the player's hero and have a skill
        // cooling down.
        Assert.True(robotHits >= 2);
        Assert.True(robot.GetSkillModelByIndex(0).cdTime > 0f);
        // No input is given to the player's hero, so it must stay where it was made.
        Assert.Equal(start, hero.transform.position);
        // The team-1 creep must have walked more than 2 units along +x past spawn point 3.
        Assert.True(creep.transform.position.x > _Point(3).x + 2f);
    }

    [Fact]
    public void Death_RaisesActorDeadAndTheHeroRevivesWhole()
    {
        DynamicCharactor hero = _PlayerHero();
        DynamicCharactor creep = CharactorHelper.AddRole(CREEP, 2, 2, 2);
        _Place(hero, creep.transform.position + new Vector3(1.5f, 0f, 0f));
        DeadEventArgs dead = null;
        bool respawned = false;
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.ACTOR_DEAD, (s, e) => dead = (DeadEventArgs)e);
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.ACTOR_RESPAWN, (s, e) => respawned = s == hero);

        // 1999 damage leaves the hero 1 of its 2000 life, so it is still alive and the creep's
        // attacks must finish it.
        hero.OnDamage(creep, 1999, default(EDamageSourceType));
        Assert.True(hero.Alive.Value);
        Assert.True(Engine.RunUntil(() => dead != null, 40));
        Assert.Equal(hero.InstanceID, dead.iDeadActorID);
        Assert.Equal(creep.InstanceID, dead.iAttackActorID);
        Assert.False(hero.Alive.Value);

        // The hero revives after 5 s; 60 frames give 6 s for it. It comes back with its full 2000
        // life, at spawn point 3, its revive point.
        Assert.True(Engine.RunUntil(() => respawned, 60));
        Assert.True(hero.Alive.Value);
        Assert.Equal(2000f, hero.Life);
        Assert.Equal(_Point(3), hero.transform.position);
    }
}
