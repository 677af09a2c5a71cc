// The teach jobs: the base training from the mode page's training button (played by clicks
// to its battle's intro, and a second one after it; the normal and advanced trainings' first steps), watching a live
// match of the stand-in from the hall's ob button (a hero card focused; its GM log page), a record of the
// stand-in bought, downloaded and played from the video hall and its league page's matches, logged in at the servers'
// stand-in and reached by clicks on the shipped views; a hero's attack playing its clip and its key event's sound
// and a skill on a picked target, in the online 1v1 reached from the hall; a trigger table read from its .asset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using cybeZo;
using evvaRa.Charactor;
using evvaRa.TriggerEvent;
using galvaTra.Audio;
using galvaTra.TriggerEvent;
using LitJson;
using selneRo.GameLogic.BattleTeachSystem;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.OB;
using selneRo.Project.UIScript;
using UnityEngine;
using Xunit;

/// <summary>Another player at the stand-in (the game runs one client): a bare framed-socket client.</summary>
class TeachPeer : IDisposable
{
    private readonly TcpClient m_tcp;
    private readonly List<KeyValuePair<int, JsonData>> m_got = new List<KeyValuePair<int, JsonData>>();

    public TeachPeer(string host, int port)
    {
        m_tcp = new TcpClient(host, port);
        new Thread(_Read) { IsBackground = true }.Start();
    }

    public void Send(int id, string json)
    {
        byte[] body = Encoding.UTF8.GetBytes(json);
        byte[] frame = new byte[8 + body.Length];
        _Put(frame, 0, body.Length);
        _Put(frame, 4, id);
        Buffer.BlockCopy(body, 0, frame, 8, body.Length);
        m_tcp.GetStream().Write(frame, 0, frame.Length);
    }

    public JsonData Wait(int id)
    {
        for (int i = 0; i < 1000; ++i)
        {
            lock (m_got)
            {
                int at = m_got.FindIndex(p => p.Key == id);
                if (at >= 0)
                {
                    JsonData data = m_got[at].Value;
                    m_got.RemoveAt(at);
                    return data;
                }
            }
            Thread.Sleep(10);
        }
        return null;
    }

    private static void _Put(byte[] b, int o, int v)
    {
        b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v;
    }

    private void _Read()
    {
        try
        {
            NetworkStream stream = m_tcp.GetStream();
            byte[] head = new byte[8];
            while (_Fill(stream, head))
            {
                byte[] body = new byte[(head[0] << 24) | (head[1] << 16) | (head[2] << 8) | head[3]];
                if (!_Fill(stream, body))
                    return;
                lock (m_got) m_got.Add(new KeyValuePair<int, JsonData>((head[4] << 24) | (head[5] << 16) | (head[6] << 8) | head[7], JsonMapper.ToObject(Encoding.UTF8.GetString(body))));
            }
        }
        catch (Exception) { }
    }

    private static bool _Fill(NetworkStream stream, byte[] b)
    {
        for (int r = 0; r < b.Length;)
        {
            int n = stream.Read(b, r, b.Length - r);
            if (n <= 0)
                return false;
            r += n;
        }
        return true;
    }

    public void Dispose()
    {
        m_tcp.Close();
    }

    /// <summary>Rival (or the account of that name) logs in, queues for a 1v1, logs in at the combat server and is ready:
    /// the stand-in runs his match. Returns his combat connection.</summary>
    public static TeachPeer RivalInABattle(GameServer.Server stand, List<TeachPeer> peers, string name = "Rival")
    {
        TeachPeer pub = new TeachPeer(stand.Host, stand.PublishPort);
        peers.Add(pub);
        pub.Send(1011, "{\"serverIndex\":0,\"strName\":\"" + name + "\",\"strPsw\":\"\",\"strVersion\":\"" + Device.getVersion() + "\"}");
        JsonData login = pub.Wait(1012);
        TeachPeer game = new TeachPeer(stand.Host, stand.GamePort);
        peers.Add(game);
        game.Send(1013, "{\"accountId\":" + (int)login["accountId"] + ",\"sign\":\"" + (string)login["sign"] + "\"}");
        game.Wait(1014);
        game.Send(1801, "{\"mapMode\":" + (int)CombatMapMode.PVPMATCH1 + ",\"teamMode\":0,\"playerMode\":1}");
        JsonData found = game.Wait(1802);
        TeachPeer combat = new TeachPeer(stand.Host, (int)found["port"]);
        peers.Add(combat);
        combat.Send(2011, "{\"sign\":" + (int)found["sign"] + ",\"gameid\":0}");
        combat.Wait(2101);
        combat.Send(2102, "{\"charID\":" + stand.World.FindAccount((int)login["accountId"]).CharId + "}");
        Assert.NotNull(combat.Wait(2103));
        return combat;
    }
}

/// <summary>The hall's menu after the stand-in login, and clicks on shown views.</summary>
static class TeachClicks
{
    public static MenuPanel Hall()
    {
        FieldInfo step = typeof(LoginProcessController).GetField("curLoginProcess", BindingFlags.NonPublic | BindingFlags.Static);
        Assert.True(HallLogin.RunUntil(() => (LoginProcess)step.GetValue(null) == LoginProcess.LP_LASTFINISHED
            && TSingleton<GameStateManager>.GetInstance().CurrentState == GameState.hall && Shown<MenuPanel>() != null));
        Assert.True(HallLogin.RunUntil(() => Shown<MenuPanel>().transform.Find("Panel/Left/Button_Ob").GetComponent<UIEventListener>() != null));
        TestScene.ClearMenuClick();
        return Shown<MenuPanel>();
    }

    /// <summary>A battle's entry takes longer than a screen's: the map loads and the level is entered.</summary>
    public static bool RunLongUntil(Func<bool> done)
    {
        for (int i = 0; i < 4 && !done(); ++i)
            HallLogin.RunUntil(done);
        return done();
    }

    public static T Shown<T>() where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(p => p.gameObject.activeInHierarchy);
    }

    public static void Click(Component root, string path, int frames = 10)
    {
        root.transform.Find(path).gameObject.SendMessage("OnClick");
        Engine.Run(frames);
    }

    /// <summary>What the watched or played battle left: its units, level, modes and playback; and a scene load another
    /// test asked for and nothing took (it would reload the hall under the battle), or the hall a back button left as the
    /// view to go to (the hall's scene would switch to it when the battle's map loads).</summary>
    public static void EndWatchedBattle()
    {
        LoadingLevelConfig.loadingLevel = string.Empty;
        LoadingLevelConfig.to_view = GameState.invalid;
        TSingleton<OBRecordSystem>.GetInstance().End();
        if (selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.GameStrategyPVE.GetInstance() != null)
            UnityEngine.Object.DestroyImmediate(selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.GameStrategyPVE.GetInstance().gameObject);
        BvEventProcess.Instance.Dispose();
        TestScene.EndBattle();
    }
}

public class JobsTeachTrainingTests : IClassFixture<HallLogin>, IDisposable
{
    private readonly HallLogin m_login;
    private readonly GameObject m_keeper;

    public JobsTeachTrainingTests(HallLogin login)
    {
        m_login = login;
        Assert.NotNull(login.Stand);
        TeachClicks.EndWatchedBattle();
        TSingleton<BattleTeachSys>.Destory();
        // The start's level loader (on scene 0's keeper), which loads the hall's scene the training's return asks for.
        m_keeper = TestScene.LevelLoaderKeeper();
    }

    public void Dispose()
    {
        UnityEngine.Object.DestroyImmediate(m_keeper);
        // The training's level goes first: its managers stop hearing the level they listen on.
        UnityEngine.Object.DestroyImmediate(GameObject.Find("Teaching"));
        TeachClicks.EndWatchedBattle();
        TSingleton<BattleTeachSys>.Destory();
        // The loading's target the training set (a later level load would lead to it again).
        LoadingLevelConfig.to_view = GameState.invalid;
    }

    // The mode page's training button, the base training, played by clicks: its level is entered and its welcome
    // shows; the welcome, the gesture page and the lit shop button (the arrow at it) move it on. The shop shows its items and
    // closes; the recommended item lit beside its button is bought from the hero's battle gold. The move stick walks the
    // hero off and to the base's mark; the attack button fights the first soldier; the lit level-up buttons learn the
    // skills, the first cast on the tapped soldier, the second aimed with the skill stick, the attack button ends the
    // soldiers; the second recommended item is bought and the second skill learnt again. The hero walks to the tower's
    // mark and fights its soldiers, learns the third skill, closes its show and walks to the battle's mark, where he
    // fights the enemy hero, to the battle's intro. Its skip button then ends it: its end is reported, kept by the
    // stand-in, and its reward (200 gold) paid on both sides and shown on its end panel, whose next button returns to
    // the hall, where the training's step is kept and no tip of its steps stays.
    [Fact]
    public void BaseTrainingIsPlayedByClicksToTheBattlesIntro_ItsSkipPaysTheReward()
    {
        bool autoBuy = DefaultSettingDefine.IsAutoBuyEquip;
        // The player's battle setting: the items are bought by his clicks (a new player's buys the lit ones itself).
        DefaultSettingDefine.IsAutoBuyEquip = false;
        try
        {
            BattleTeachBaseTipsManager training = _EnterBaseTraining();
            BattleTeachBaseOp op = (BattleTeachBaseOp)training.mBattleTeachSys;
            TeachClicks.Click(training, "GestruePanel/Label3");
            Assert.True(HallLogin.RunUntil(() => op.CurrentStep == BattleTeachBaseOp.TeachStep.OpenShop));
            Engine.Run(20);
            Transform shop = training.transform.Find("Animation/Clone/ShopButton");
            Assert.NotNull(shop);
            Assert.Equal(shop.position, training.transform.Find("Animation/Clone/ArrowPanel").position);
            _Lit(training, "Animation/Clone/ShopButton", BattleTeachBaseOp.TeachStep.ShowShop);
            DynamicCharactor hero = BvEventProcess.Instance.CurActiveHero;
            Assert.True(HallLogin.RunUntil(() => op.CurrentStep == BattleTeachBaseOp.TeachStep.BuyEquip));
            Engine.Run(40);
            int gold = _Gold(hero);
            _Lit(training, "Animation/Clone/Equipment1", BattleTeachBaseOp.TeachStep.Move);
            Assert.Equal(gold - 75, _Gold(hero));

            // The move stick, shown at the move step, walks the hero off his place, then to the base's mark.
            _Walk(hero, hero.transform.position + new Vector3(1.5f, 0f, 0f), BattleTeachBaseOp.TeachStep.MoveBase);
            _Walk(hero, _Mark(op), BattleTeachBaseOp.TeachStep.AttackSoldier);
            for (int i = 0; i < 30 && op.CurrentStep != BattleTeachBaseOp.TeachStep.BattleIntro; ++i)
            {
                BattleTeachBaseOp.TeachStep step = op.CurrentStep;
                string name = step.ToString();
                if (name.StartsWith("LevelUp"))
                    _Lit(training, "Animation/UI/Skill/SkillLevelUpBtns/" + (name.EndsWith("3") ? 2 : name.Contains("2") ? 1 : 0), step + 1);
                else if (step == BattleTeachBaseOp.TeachStep.UseSkill1)
                {
                    JobsHudBase.Tap(_Soldier());
                    JobsHudBase.Touch(training.transform.Find("Animation/UI/Skill/SkillRoot1/0"));
                }
                else if (step == BattleTeachBaseOp.TeachStep.UseSkill2)
                {
                    JobsHudBase.Tap(_Soldier());
                    Transform skill = training.transform.Find("Animation/UI/Skill/SkillRoot2/1");
                    skill.gameObject.SendMessage("OnPress", true);
                    JobsHudBase.Drag("1", _Soldier().transform.position - hero.transform.position, 0.5f);
                    skill.gameObject.SendMessage("OnPress", false);
                }
                else if (step == BattleTeachBaseOp.TeachStep.BuySecondEquip)
                {
                    Engine.Run(90);
                    gold = _Gold(hero);
                    _Lit(training, "Animation/Clone/Equipment1", step + 1);
                    Assert.Equal(gold - 50, _Gold(hero));
                }
                else if (step == BattleTeachBaseOp.TeachStep.ShowSkill3)
                {
                    BattleTeachTexturePanel show = null;
                    Assert.True(HallLogin.RunUntil(() => (show = TeachClicks.Shown<BattleTeachTexturePanel>()) != null
                        && show.transform.Find("objClickTips").gameObject.activeInHierarchy));
                    TeachClicks.Click(show, "objClickTips");
                }
                else if (step == BattleTeachBaseOp.TeachStep.MoveTower || step == BattleTeachBaseOp.TeachStep.MoveBattle)
                    _Walk(hero, _Mark(op), step + 1);
                // The soldiers' steps and the enemy hero's: the attack button, tapped again while one stands.
                for (int n = 0; n < 15 && op.CurrentStep == step && (name.Contains("Soldier") || step == BattleTeachBaseOp.TeachStep.KillHero); ++n)
                {
                    Assert.True(training.transform.Find("Animation/UI/Skill/NormalAttack").GetComponent<Collider>().enabled, "attack off at " + step);
                    TeachClicks.Click(training, "Animation/UI/Skill/NormalAttack", 40);
                }
                Assert.True(HallLogin.RunUntil(() => op.CurrentStep != step), "stopped at " + step);
            }
            Assert.Equal(BattleTeachBaseOp.TeachStep.BattleIntro, op.CurrentStep);
            Assert.Empty(Engine.Exceptions);

            GameServer.Account account = m_login.Stand.World.Accounts[0];
            gold = TSingleton<UserData>.GetInstance().charGold;
            TeachClicks.Click(training, "SkipButton");
            List<selneRo.Generic.Assets.Scripts.RemoteScript.Struct.UserDataRev.TeachRewardData> rewards = TSingleton<BattleTeachSys>.GetInstance().currStepArawdList;
            Assert.True(HallLogin.RunUntil(() => rewards.Count > 0 && TSingleton<UserData>.GetInstance().charGold != gold));
            Assert.Equal(200, rewards[0].ItemCount);
            Assert.Equal(gold + 200, TSingleton<UserData>.GetInstance().charGold);
            Assert.Equal(200, (int)account.Player["teachStep"]);
            Assert.Equal(gold + 200, (int)account.Player["charGold"]);
            BattleEndPanel end = null;
            Assert.True(HallLogin.RunUntil(() => (end = TeachClicks.Shown<BattleEndPanel>()) != null));
            Assert.Equal("+200", end.transform.Find("rewardGold").GetComponent<UILabel>().text);
            TeachClicks.Click(end, "nextButton");
            Assert.True(HallLogin.RunUntil(() => TSingleton<GameStateManager>.GetInstance().CurrentState == GameState.hall && TeachClicks.Shown<BattleEndPanel>() == null));
            Assert.Equal(200, TSingleton<selneRo.GameLogic.UILogic.GameHallLogic.NewComerSystem>.GetInstance().CurStep);
            Assert.Null(TeachClicks.Shown<BattleTeachTipsPanel>());
            Assert.Empty(Engine.Exceptions);
        }
        finally
        {
            DefaultSettingDefine.IsAutoBuyEquip = autoBuy;
        }
    }

    // A second base training, after the first's return to the hall, starts as the first: its hero is made and its
    // welcome's click moves it on (the first's level stayed entered, and the second's steps began before its hero); its
    // lit recommended item is bought as the first's was (the first's shop went with its end).
    [Fact]
    public void SecondBaseTrainingStartsAsTheFirstAndBuysItsLitItem()
    {
        BattleTeachBaseTipsManager first = _EnterBaseTraining();
        _BuyLitItem(first);
        Assert.True(HallLogin.RunUntil(() => first.transform.Find("SkipButton").gameObject.activeInHierarchy));
        TeachClicks.Click(first, "SkipButton");
        BattleEndPanel end = null;
        Assert.True(HallLogin.RunUntil(() => (end = TeachClicks.Shown<BattleEndPanel>()) != null));
        TeachClicks.Click(end, "nextButton");
        Assert.True(HallLogin.RunUntil(() => TSingleton<GameStateManager>.GetInstance().CurrentState == GameState.hall && TeachClicks.Shown<MenuPanel>() != null));
        BattleTeachBaseTipsManager second = _EnterBaseTraining();
        Assert.NotSame(first, second);
        _BuyLitItem(second);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>From the gesture page: the lit shop button opens the shop; the lit recommended item is bought.</summary>
    private static void _BuyLitItem(BattleTeachBaseTipsManager training)
    {
        BattleTeachBaseOp op = (BattleTeachBaseOp)training.mBattleTeachSys;
        TeachClicks.Click(training, "GestruePanel/Label3");
        Assert.True(HallLogin.RunUntil(() => op.CurrentStep == BattleTeachBaseOp.TeachStep.OpenShop));
        Engine.Run(20);
        _Lit(training, "Animation/Clone/ShopButton", BattleTeachBaseOp.TeachStep.ShowShop);
        Assert.True(HallLogin.RunUntil(() => op.CurrentStep == BattleTeachBaseOp.TeachStep.BuyEquip));
        Engine.Run(40);
        _Lit(training, "Animation/Clone/Equipment1", BattleTeachBaseOp.TeachStep.Move);
    }

    /// <summary>The hall's play button, the mode page's training, the base training; its welcome clicked once the hero
    /// is there: the gesture page. Returns the training's interface.</summary>
    private static BattleTeachBaseTipsManager _EnterBaseTraining()
    {
        TeachClicks.Click(TeachClicks.Hall(), "Panel/Left/Button_Play", 30);
        TeachClicks.Click(TeachClicks.Shown<ModePanel>(), "LeftBottom/Button_OprShow", 20);
        TeachClicks.Click(TeachClicks.Shown<BattleTeachPopupPanel>(), "objBaseTeachButton", 20);
        BattleTeachWelcomePanel welcome = null;
        Assert.True(HallLogin.RunUntil(() => (welcome = TeachClicks.Shown<BattleTeachWelcomePanel>()) != null));
        Assert.Equal(GameState.tutorial, TSingleton<GameStateManager>.GetInstance().CurrentState);
        Assert.NotNull(GameObject.Find("Teaching"));
        BattleTeachBaseTipsManager training = TeachClicks.Shown<BattleTeachBaseTipsManager>();
        BattleTeachBaseOp op = (BattleTeachBaseOp)training.mBattleTeachSys;
        Assert.Equal(BattleTeachBaseOp.TeachStep.Welcome, op.CurrentStep);
        // The training's hero is the player's active hero.
        Assert.True(HallLogin.RunUntil(() => TSingleton<LevelInfoManager>.GetInstance().GetMainHeroID() != 0));
        Assert.True(HallLogin.RunUntil(() => welcome.transform.Find("objAnyClickButton").gameObject.activeInHierarchy));
        TeachClicks.Click(welcome, "objAnyClickButton");
        Assert.Equal(BattleTeachBaseOp.TeachStep.GestureOp, op.CurrentStep);
        Assert.True(HallLogin.RunUntil(() => training.transform.Find("GestruePanel/Label3").gameObject.activeInHierarchy));
        return training;
    }

    /// <summary>The control the step lights (its collider on) clicked; the step is then the one given.</summary>
    private static void _Lit(Component training, string path, BattleTeachBaseOp.TeachStep next, int frames = 10)
    {
        BattleTeachBaseOp op = (BattleTeachBaseOp)((BattleTeachManager)training).mBattleTeachSys;
        Assert.True(training.transform.Find(path).GetComponent<Collider>().enabled, path + " off at " + op.CurrentStep);
        TeachClicks.Click(training, path, frames);
        Assert.True(HallLogin.RunUntil(() => op.CurrentStep == next), path + ": at " + op.CurrentStep);
    }

    /// <summary>The move stick held toward the point until the hero stands there; the step is then the one given.</summary>
    private static void _Walk(DynamicCharactor hero, Vector3 to, BattleTeachBaseOp.TeachStep next)
    {
        BattleTeachBaseOp op = (BattleTeachBaseOp)BattleTeachBaseTipsManager.Instance.mBattleTeachSys;
        for (int i = 0; i < 200 && op.CurrentStep != next; ++i)
            JobsHudBase.Drag("0", to - hero.transform.position, 0.8f, 2);
        Assert.Equal(next, op.CurrentStep);
    }

    /// <summary>Where the step's arrow leads the hero (its mark).</summary>
    private static Vector3 _Mark(BattleTeachBaseOp op)
    {
        return (Vector3)typeof(BattleTeachBaseOp).GetField("mMarkPosition", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(op);
    }

    private static DynamicCharactor _Soldier()
    {
        List<DynamicCharactor> units = new List<DynamicCharactor>();
        DynamicCharactorMgr.GetInstance().GetAllCharactors(units);
        return units.First(u => u.Alive.Value && u.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.EROLE_SOLIDER);
    }

    private static int _Gold(DynamicCharactor hero)
    {
        int gold;
        hero.DynamicData.GetValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_BATTLE_MONEY, out gold);
        return gold;
    }
}

/// <summary>A training entered from the hall by clicks (the play button, the mode page's training button, then the
/// popup's button of the training), a class each with a login of its own (a training left on its way keeps the player
/// in it): its level is entered and its welcome shows, and is clicked once its click catcher shows.</summary>
public abstract class JobsTeachLevelTests : IDisposable
{
    private readonly string m_level;
    private readonly GameObject m_keeper;

    protected JobsTeachLevelTests(HallLogin login, string level)
    {
        Assert.NotNull(login.Stand);
        m_level = level;
        TeachClicks.EndWatchedBattle();
        TSingleton<BattleTeachSys>.Destory();
        // The start's level loader, which loads the hall's scene a training's return asks for.
        m_keeper = TestScene.LevelLoaderKeeper();
    }

    public void Dispose()
    {
        UnityEngine.Object.DestroyImmediate(m_keeper);
        // The training's level goes first: its managers stop hearing the level they listen on.
        UnityEngine.Object.DestroyImmediate(GameObject.Find(m_level));
        TeachClicks.EndWatchedBattle();
        TSingleton<BattleTeachSys>.Destory();
        LoadingLevelConfig.to_view = GameState.invalid;
    }

    protected T Enter<T>(string button) where T : BattleTeachManager
    {
        TeachClicks.Click(TeachClicks.Hall(), "Panel/Left/Button_Play", 30);
        TeachClicks.Click(TeachClicks.Shown<ModePanel>(), "LeftBottom/Button_OprShow", 20);
        TeachClicks.Click(TeachClicks.Shown<BattleTeachPopupPanel>(), button, 20);
        BattleTeachWelcomePanel welcome = null;
        Assert.True(HallLogin.RunUntil(() => (welcome = TeachClicks.Shown<BattleTeachWelcomePanel>()) != null));
        Assert.Equal(GameState.tutorial, TSingleton<GameStateManager>.GetInstance().CurrentState);
        Assert.NotNull(GameObject.Find(m_level));
        T training = TeachClicks.Shown<T>();
        Assert.Equal(1, training.mBattleTeachSys.GetCurrentStep());
        Assert.True(HallLogin.RunUntil(() => welcome.transform.Find("objAnyClickButton").gameObject.activeInHierarchy));
        TeachClicks.Click(welcome, "objAnyClickButton");
        return training;
    }
}

public class JobsTeachNormalTrainingTests : JobsTeachLevelTests, IClassFixture<HallLogin>
{
    public JobsTeachNormalTrainingTests(HallLogin login) : base(login, GlobalDefine.LEVEL_TEACH_NORAML)
    {
    }

    // The normal training (3v3Teach): its hero is the player's active hero; the welcome clicked, the map's introduction
    // shows, and its button clicked, the buy step shows its tip and lights the first recommended item with the arrow,
    // whose click buys it from the hero's battle gold (the step ends on its timer: its end on the bag's change waits for
    // the battle's start, its notice 10029). The level-up step lights the first level-up button, whose click learns the
    // skill; the move stick walks the hero off his base and on toward the enemy's first tower, past the walking steps.
    // Its skip returns to the hall, where the battle's start is the level's own to hear (none of the training's or its
    // HUD's): the next 1v1 starts with no exception, its start heard.
    [Fact]
    public void NormalTrainingLoadsItsLevelAndItsFirstStepsGoOnWithTheClicks()
    {
        BattleTeachNormalTipsManager training = Enter<BattleTeachNormalTipsManager>("objNormalTeachButton");
        BattleTeachNormalOp op = (BattleTeachNormalOp)training.mBattleTeachSys;
        Assert.Equal(BattleTeachNormalOp.TeachStep.MapIntroduce, op.CurrentStep);
        Assert.True(HallLogin.RunUntil(() => TSingleton<LevelInfoManager>.GetInstance().GetMainHeroID() != 0));
        BattleTeachTexturePanel intro = TeachClicks.Shown<BattleTeachTexturePanel>();
        Assert.True(HallLogin.RunUntil(() => intro.transform.Find("objButton").gameObject.activeInHierarchy));
        TeachClicks.Click(intro, "objButton", 20);
        Assert.Equal(BattleTeachNormalOp.TeachStep.BuyEquip, op.CurrentStep);
        Assert.True(training.transform.Find("BuyEquipTips").gameObject.activeInHierarchy);
        Transform arrow = training.transform.Find("Clone/ArrowPanel");
        Assert.True(arrow.gameObject.activeInHierarchy);
        Assert.Equal(training.transform.Find("BattleShopButton/RecommendEquipment/Equipment1").position, arrow.position);
        DynamicCharactor hero = BvEventProcess.Instance.CurActiveHero;
        Assert.Equal(TSingleton<LevelInfoManager>.GetInstance().GetMainHeroID(), hero.InstanceID);
        UISprite icon = training.transform.Find("BattleShopButton/RecommendEquipment/Equipment1/Icon").GetComponent<UISprite>();
        Assert.True(HallLogin.RunUntil(() => !string.IsNullOrEmpty(icon.spriteName)));
        int gold = JobsHudBase.Gold(hero);
        TeachClicks.Click(training, "BattleShopButton/RecommendEquipment/Equipment1");
        Assert.True(JobsHudBase.Gold(hero) < gold);
        Assert.True(TeachClicks.RunLongUntil(() => op.CurrentStep == BattleTeachNormalOp.TeachStep.LevelUpSkill1));

        Transform levelUp = training.transform.Find("Skill/Skills/SkillLevelUpBtns/0");
        Assert.True(HallLogin.RunUntil(() => arrow.position == levelUp.position && levelUp.gameObject.activeInHierarchy));
        Assert.True(levelUp.GetComponent<Collider>().enabled);
        int level = hero.GetSkillModelByIndex(0).level.Value;
        TeachClicks.Click(training, "Skill/Skills/SkillLevelUpBtns/0");
        Assert.Equal(level + 1, hero.GetSkillModelByIndex(0).level.Value);
        foreach (BattleTeachNormalOp.TeachStep next in new[] { BattleTeachNormalOp.TeachStep.MoveTower, BattleTeachNormalOp.TeachStep.RemindDestroyTower })
        {
            for (int i = 0; i < 100 && op.CurrentStep != next; ++i)
                JobsHudBase.Drag("0", Vector3.right, 0.8f, 5);
            Assert.Equal(next, op.CurrentStep);
        }
        // On to the enemy tower the level holds (it has no art): the attack takes it as the target, its HP bar and the
        // training's target tip on its feet.
        DynamicCharactor tower = DynamicCharactorMgr.GetInstance().FindCharactor(3);
        for (int i = 0; i < 100 && Vector3.Distance(hero.transform.position, tower.transform.position) > 5; ++i)
            JobsHudBase.Drag("0", Vector3.right, 0.8f, 5);
        TeachClicks.Click(training, "Skill/Attack", 20);
        Assert.Equal(tower, hero.CurrentEnemy);
        TeachClicks.Click(training, "SkipButton");
        BattleEndPanel end = null;
        Assert.True(HallLogin.RunUntil(() => (end = TeachClicks.Shown<BattleEndPanel>()) != null));
        TeachClicks.Click(end, "nextButton");
        Assert.True(TestScene.BackInHall());
        Assert.Single(((Delegate)typeof(TSimpleNotifier<bool>).GetField("m_listeners", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted)).GetInvocationList());
        int starts = 0;
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.BATTLE_START, (sender, args) => ++starts);
        TestScene.HallToOnlineOneVsOne(101);
        Assert.Equal(1, starts);
        Assert.Empty(Engine.Exceptions);
    }
}

public class JobsTeachAdvancedTrainingTests : JobsTeachLevelTests, IClassFixture<HallLogin>
{
    public JobsTeachAdvancedTrainingTests(HallLogin login) : base(login, GlobalDefine.LEVEL_TEACH_ADVANCE)
    {
    }

    // The advanced training (TeachAdvance): the welcome clicked, the rules' introduction shows its tip, and once told,
    // the first lesson shows the guide's card, the finger showing the move and the skip button. Its skip shows the end
    // panel, whose next returns to the hall on the hall's own level: the training's root and view are gone, and the
    // battle's start is the level's own to hear (the training's own listener, its battle never started, went).
    [Fact]
    public void AdvancedTrainingLoadsItsLevelAndItsFirstStepsGoOnWithTheClicks()
    {
        BattleTeachAdvanceTipsManager training = Enter<BattleTeachAdvanceTipsManager>("objAdvanceTeachButton");
        BattleTeachAdvanceOp op = (BattleTeachAdvanceOp)training.mBattleTeachSys;
        Assert.Equal(BattleTeachAdvanceOp.TeachStep.IntroBg, op.CurrentStep);
        Assert.NotNull(TeachClicks.Shown<BattleTeachTipsPanel>());
        Assert.True(HallLogin.RunUntil(() => op.CurrentStep == BattleTeachAdvanceOp.TeachStep.StartTeach));
        Engine.Run(5);
        Assert.True(training.transform.Find("TeachGuide").gameObject.activeInHierarchy);
        Assert.True(training.transform.Find("MoveDown").gameObject.activeInHierarchy);
        Assert.True(training.transform.Find("SkipButton").gameObject.activeInHierarchy);
        TeachClicks.Click(training, "SkipButton");
        BattleEndPanel end = null;
        Assert.True(HallLogin.RunUntil(() => (end = TeachClicks.Shown<BattleEndPanel>()) != null));
        TeachClicks.Click(end, "nextButton");
        Assert.True(HallLogin.RunUntil(() => Application.loadedLevelName == GlobalDefine.LEVEL_HALL));
        Assert.Equal(GameState.hall, TSingleton<GameStateManager>.GetInstance().CurrentState);
        Assert.Null(GameObject.Find(GlobalDefine.LEVEL_TEACH_ADVANCE));
        Assert.Null(UnityEngine.Object.FindObjectOfType<BattleTeachAdvanceTipsManager>());
        Assert.Single(((Delegate)typeof(TSimpleNotifier<bool>).GetField("m_listeners", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted)).GetInvocationList());
        Assert.Empty(Engine.Exceptions);
    }
}

public class JobsTeachWatchTests : IClassFixture<HallLogin>, IDisposable
{
    private readonly HallLogin m_login;
    private readonly List<TeachPeer> m_peers = new List<TeachPeer>();
    private readonly GameObject m_keeper = TestScene.LevelLoaderKeeper();

    public JobsTeachWatchTests(HallLogin login)
    {
        m_login = login;
        TeachClicks.EndWatchedBattle();
    }

    public void Dispose()
    {
        UnityEngine.Object.DestroyImmediate(m_keeper);
        foreach (TeachPeer peer in m_peers) peer.Dispose();
        TeachClicks.EndWatchedBattle();
    }

    /// <summary>The hall's ob button, its video hall's live games: the rows, once another rival's game (Player3's) is
    /// listed.</summary>
    private static ObMatchItem[] LiveRows()
    {
        TeachClicks.Click(TeachClicks.Hall(), "Panel/Left/Button_Ob", 20);
        TeachClicks.Click(TeachClicks.Shown<VideoHallMenuPanel>(), "ObserverBtn", 20);
        ObMatchItem[] rows = null;
        Assert.True(HallLogin.RunUntil(() => (rows = UnityEngine.Object.FindObjectsOfType<ObMatchItem>().Where(r => r.currentInfo != null).ToArray()).Any(r => Lists(r, "Player3"))));
        return rows;
    }

    private static bool Lists(ObMatchItem row, string player)
    {
        return row.currentInfo.m_ObTeamInfo.Any(t => t.mLstPlayerInfos.Any(p => p.PlayerName == player));
    }

    // Another player's match is listed on the live games page (the ob button's video hall, its live games button),
    // and watching it shows its battle, watched; the battle's GM button (three taps and a hold) opens the GM panel,
    // whose log page lists the log. The match ended (its player quits), the end panel's return goes to the hall; the
    // live games list another match still running, not the ended one, nor the player's own 1v1 once given up.
    [Fact]
    public void ObButtonListsALiveMatchAndWatchingItShowsItsBattle_WhoseGmLogPageListsTheLog()
    {
        MenuPanel menu = TeachClicks.Hall();
        TeachPeer rival = TeachPeer.RivalInABattle(m_login.Stand, m_peers);
        TeachClicks.Click(menu, "Panel/Left/Button_Ob", 20);
        Assert.Equal(GameState.observerList, TSingleton<GameStateManager>.GetInstance().CurrentState);
        TeachClicks.Click(TeachClicks.Shown<VideoHallMenuPanel>(), "ObserverBtn", 20);
        ObMatchItem row = null;
        Assert.True(HallLogin.RunUntil(() => (row = UnityEngine.Object.FindObjectsOfType<ObMatchItem>()
            .FirstOrDefault(r => r.currentInfo != null && Lists(r, "Player2"))) != null));
        // A row takes one watch click each two seconds.
        Assert.True(HallLogin.RunUntil(() => Time.time > 2.5f));
        TeachClicks.Click(row, "Button OB");
        LevelInfoManager level = TSingleton<LevelInfoManager>.GetInstance();
        Assert.True(TeachClicks.RunLongUntil(() => level.m_BattleStarted.Value));
        Assert.True(level.m_bObserverMode);
        Assert.True(TeachClicks.RunLongUntil(() => TeachClicks.Shown<GMButton>() != null));
        // A hero's card clicked: the camera keeps to him and his card (BattleActiveHero) shows.
        BattleHeroItem card = UnityEngine.Object.FindObjectsOfType<BattleHeroItem>().First(c => c.m_actor != null);
        card.gameObject.SendMessage("OnClick");
        Engine.Run(5);
        Assert.NotNull(TeachClicks.Shown<BattleActiveHero>());
        // Its hero under 15% health: the card flashes its low health.
        card.m_actor.OnDamage(null, (int)(card.m_actor.Life - card.m_actor.MaxLife / 10), default(EDamageSourceType));
        Engine.Run(5);
        // Team 1's hero kills team 2's: the watcher's board shows it as the end panel's sides, team 1's "ours".
        List<DynamicCharactor> units = new List<DynamicCharactor>();
        DynamicCharactorMgr.GetInstance().GetAllCharactors(units);
        units = units.FindAll(u => u.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.EROLE_HERO && u.Alive.Value);
        units.First(u => u.TeamID == 2).OnDamage(units.First(u => u.TeamID == 1), 99999, default(EDamageSourceType));
        Transform board = GameObject.Find("BattleView").transform.Find("ObTeamScore");
        Func<string[]> kills = () => new[] { board.Find("lab_OurKillHeroNum").GetComponent<UILabel>().text, board.Find("lab_EnemyKillHeroNum").GetComponent<UILabel>().text };
        Assert.Equal(new[] { "1", "0" }, kills());
        // Team 2's tower falls to team 1: the board shows one tower destroyed by team 1, "ours".
        List<DynamicCharactor> towers = new List<DynamicCharactor>();
        DynamicCharactorMgr.GetInstance().getAliveTypeActorByFilter_Team(2, CharactorDataDefine.EACTORROLETYPE.EROLE_TOWER, towers);
        towers[0].OnDamage(units.First(u => u.TeamID == 1), 99999, default(EDamageSourceType));
        Assert.Equal(new[] { "1", "0" }, new[] { board.Find("lab_OurTowerNum").GetComponent<UILabel>().text, board.Find("lab_EnemyTowerNum").GetComponent<UILabel>().text });
        // Its gold on the same sides: each team's players' gold earned, in thousands, the kill's bounty team 1's.
        Func<int, string> earned = t => (TSingleton<CombatDataRemoteManager>.GetInstance().GetTeamInfo(t, out CombatTeamInfo info)
            ? info.teamCharList.Sum(c => level.GetPlayerStatics(c.charId).TotalGold.Value) * 0.001 : 0).ToString("0.0") + "k";
        Assert.NotEqual("0.0k", earned(1));
        Assert.Equal(new[] { earned(1), earned(2) }, new[] { board.Find("lab_OurMoneyNum").GetComponent<UILabel>().text, board.Find("lab_EnemyMoneyNum").GetComponent<UILabel>().text });
        // The shown card's (K) total is its player's gold earned at each change.
        Assert.EndsWith("(" + (level.GetPlayerStatics(card.m_actor.InstanceID).TotalGold.Value / 1000f).ToString("0.0") + "K)",
            TeachClicks.Shown<BattleActiveHero>().transform.Find("moneyLabel").GetComponent<UILabel>().text);

        GMButton gm = TeachClicks.Shown<GMButton>();
        for (int i = 0; i < 3; ++i)
            TeachClicks.Click(gm, "btn2", 1);
        gm.transform.Find("btn").gameObject.SendMessage("OnPress", true);
        Assert.True(HallLogin.RunUntil(() => TeachClicks.Shown<GMMainPanel>() != null));
        gm.transform.Find("btn").gameObject.SendMessage("OnPress", false);
        Debug.Log("a line for the GM log");
        TeachClicks.Click(TeachClicks.Shown<GMMainPanel>(), "menus/2", 5);
        Assert.Contains("a line for the GM log", TeachClicks.Shown<GM_LogPanel>().transform.Find("ScrollView/Log").GetComponent<UILabel>().text);

        // At the end the end panel's totals are the board's there.
        string[] atEnd = null;
        UnityEngine.Events.UnityAction<bool, bool> ended = (now, was) => atEnd = atEnd ?? (now ? null : kills());
        level.m_BattleStarted.AddListener(ended);
        rival.Send(3013, "{\"actor\":0}");
        Assert.True(TeachClicks.RunLongUntil(() => PlayerUIManager.UIManager.Instance.GetPanelWithType<BattleEndPanel>() != null));
        level.m_BattleStarted.RemoveListener(ended);
        Engine.Run(5);
        Transform end = PlayerUIManager.UIManager.Instance.GetPanelWithType<BattleEndPanel>().transform;
        Assert.Equal(atEnd, new[] { end.Find("blueScore").GetComponent<UILabel>().text, end.Find("redScore").GetComponent<UILabel>().text });
        TeachClicks.Click(end.GetComponent<BattleEndPanel>(), "backButton");
        Assert.True(TestScene.BackInHall());
        TeachPeer.RivalInABattle(m_login.Stand, m_peers, "Rival2");
        Assert.DoesNotContain(LiveRows(), r => Lists(r, "Player2"));
        // The player's next battle, a 1v1 from the hall, is his (its score board's give-up ends it), not a watcher's.
        TeachClicks.Click(JobsHudGiveUpTests.GiveUp(TestScene.HallToOnlineOneVsOne(101)), "backButton");
        Assert.True(TestScene.BackInHall());
        Assert.DoesNotContain(LiveRows(), r => Lists(r, TSingleton<UserData>.GetInstance().charName));
        Assert.Empty(Engine.Exceptions);
    }
}

public class JobsTeachRecordTests : IClassFixture<HallLogin>, IDisposable
{
    private readonly HallLogin m_login;
    private readonly List<TeachPeer> m_peers = new List<TeachPeer>();
    private readonly GameObject m_keeper = TestScene.LevelLoaderKeeper();

    public JobsTeachRecordTests(HallLogin login)
    {
        m_login = login;
        TeachClicks.EndWatchedBattle();
        // Its answers are heard on this login's connection; its records are read for this client's version, as the
        // login tells it.
        TSingleton<OBRecordSystem>.Destory();
        TSingleton<OBRecordSystem>.GetInstance().SetClientVersion(Device.getVersion());
    }

    public void Dispose()
    {
        UnityEngine.Object.DestroyImmediate(m_keeper);
        foreach (TeachPeer peer in m_peers) peer.Dispose();
        TeachClicks.EndWatchedBattle();
        string dir = OBRecordSystem.RecordDir;
        if (Directory.Exists(dir))
            Directory.Delete(dir, true);
    }

    // Another player's battle, once over, is a record of the video hall's list; bought (its cost paid), it
    // downloads, and played it shows its battle, which a pause holds, its bar the time played against its length, and at
    // its end the end panel.
    [Fact]
    public void RecordOfTheStandInBoughtDownloadsAndPlays_APauseHoldsIt()
    {
        MenuPanel menu = TeachClicks.Hall();
        TeachPeer rival = TeachPeer.RivalInABattle(m_login.Stand, m_peers);
        Thread.Sleep(2500);
        rival.Send(3013, "{\"actor\":0}");
        Assert.NotNull(rival.Wait(3113));
        TeachClicks.Click(menu, "Panel/Left/Button_Ob", 20);
        TeachClicks.Click(TeachClicks.Shown<VideoHallMenuPanel>(), "grid_VideoHallMenuButtonRoot/HightLevelVideo", 20);
        VideoItem item = null;
        Assert.True(HallLogin.RunUntil(() => (item = TeachClicks.Shown<VideoItem>()) != null));
        int credit = TSingleton<UserData>.GetInstance().charCredit;
        TeachClicks.Click(item, "m_ButtonList/PayMoneyDownLoad");
        TeachClicks.Click(TeachClicks.Shown<MessageCheckPanel>(), "OkButton");
        Assert.True(HallLogin.RunUntil(() => item.transform.Find("m_ButtonList/PlayVideo").gameObject.activeSelf));
        Assert.Equal(credit - 10, TSingleton<UserData>.GetInstance().charCredit);

        TeachClicks.Click(item, "m_ButtonList/PlayVideo");
        LevelInfoManager level = TSingleton<LevelInfoManager>.GetInstance();
        Assert.True(TeachClicks.RunLongUntil(() => level.m_BattleStarted.Value));
        Assert.True(DynamicCharactorMgr.GetInstance().FindCharactor(1) != null);
        SchedulePanel bar = null;
        Assert.True(TeachClicks.RunLongUntil(() => (bar = TeachClicks.Shown<SchedulePanel>()) != null));
        TeachClicks.Click(bar, "Pause", 1);
        int time = level.m_BattleTime.ValueInt;
        Engine.Run(40);
        Assert.True(TSingleton<OBRecordSystem>.GetInstance().Paused());
        Assert.Equal(time, level.m_BattleTime.ValueInt);
        TeachClicks.Click(bar, "Pause", 40);
        // The notice counts down from 7200; the bar reads the time played (1 s) against the record's length, its slider
        // as far along.
        Assert.True(level.m_BattleTime.ValueInt < time);
        UILabel played = bar.transform.Find("CurrentTime").GetComponent<UILabel>();
        Assert.True(HallLogin.RunUntil(() => played.text == "1/"), played.text);
        Assert.Equal(1000f / TSingleton<OBRecordSystem>.GetInstance().TotalBattleTimeLength(), bar.m_progress.value, 2);
        // Played to its end, the record shows its end panel, whose return goes to the hall; from there the player's 1v1
        // is his (its score board's give-up ends it), not a watcher's.
        Assert.True(TeachClicks.RunLongUntil(() => PlayerUIManager.UIManager.Instance.GetPanelWithType<BattleEndPanel>() != null));
        TeachClicks.Click(PlayerUIManager.UIManager.Instance.GetPanelWithType<BattleEndPanel>(), "backButton");
        Assert.True(TestScene.BackInHall());
        JobsHudGiveUpTests.GiveUp(TestScene.HallToOnlineOneVsOne(101));
        Assert.Empty(Engine.Exceptions);
    }
}

public class JobsTeachLeagueTests : IClassFixture<HallLogin>
{
    public JobsTeachLeagueTests(HallLogin login)
    {
        Assert.NotNull(login.Stand);
        // Its answers are heard on this login's connection.
        TSingleton<selneRo.GameLogic.OB.OBTourment>.Destory();
    }

    // The video hall opens on its league page, which lists the stand-in's stages and the matches of the last one
    // over, each with its teams, score and records.
    [Fact]
    public void VideoHallsLeaguePageListsTheStandInsMatches()
    {
        TeachClicks.Click(TeachClicks.Hall(), "Panel/Left/Button_Ob", 20);
        VideoLeaguePanel league = TeachClicks.Shown<VideoLeaguePanel>();
        Assert.NotNull(league);
        Assert.True(HallLogin.RunUntil(() => league.GetComponentsInChildren<VideoLeagueItem>().Length == 2));
        Assert.Equal(2, league.GetComponentsInChildren<TourmentStepItem>().Length);
        VideoLeagueItem match = league.GetComponentsInChildren<VideoLeagueItem>()[0];
        Assert.Equal("North Wolves", match.BlueName.text);
        Assert.Equal("South Bears", match.RedName.text);
        Assert.Single(match.m_videoList);
        Assert.Empty(Engine.Exceptions);
    }
}

// A hero's attack and a skill on a picked target, in the online 1v1 reached from the hall by clicks
// (TestScene.HallToOnlineOneVsOne, JobsHudBase), a class a battle.
public class JobsTeachBattleTests : JobsHudBase, IClassFixture<HallLogin>
{
    private readonly GameObject m_sound;

    public JobsTeachBattleTests(HallLogin login) : base(login)
    {
        // Scene 0's sound sources, as the start makes them, which a fresh audio controller plays on.
        m_sound = Program.SoundController(null);
        TSingleton<AudioController>.Destory();
    }

    public override void Dispose()
    {
        UnityEngine.Object.DestroyImmediate(m_sound);
        TSingleton<AudioController>.Destory();
        base.Dispose();
    }

    // The hero's model (a placeholder) has the animation controller; the attack button's swing at the tapped robot
    // plays the attack's clip, whose audio key plays its sound (SoundData 1131); the looping clip's state loops.
    [Fact]
    public void HeroAttackPlaysItsClipAndItsKeyEventsSound()
    {
        DynamicCharactor hero = m_hero, robot = m_robot;
        Assert.NotNull(hero.animation);
        Assert.True(hero.animation.IsLoop("stand"));
        Place(hero, new Vector3(0f, 0f, 10f));
        Place(robot, new Vector3(1.5f, 0f, 10f));
        Engine.Run(40);
        Tap(robot);
        Click(Hud, "Skill/Attack");
        Assert.True(HallLogin.RunUntil(() => hero.animation.IsPlaying("attack")));
        AudioController audio = TSingleton<AudioController>.GetInstance();
        int[] ids = (int[])typeof(AudioController).GetField("_idArray", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(audio);
        Assert.True(HallLogin.RunUntil(() => ids.Contains(1131)));
        Assert.Empty(Engine.Exceptions);
    }
}

public class JobsTeachSkillTests : JobsHudBase, IClassFixture<HallLogin>
{
    public JobsTeachSkillTests(HallLogin login) : base(login)
    {
    }

    // A skill aimed at a unit, cast with a picked target that is not the hero's target, hits the picked one (the
    // request goes through the combat server's relay).
    [Fact]
    public void SkillCastWithAPickedTargetHitsIt()
    {
        DynamicCharactor hero = m_hero, robot = m_robot;
        Place(hero, new Vector3(0f, 0f, 10f));
        Place(robot, new Vector3(1.5f, 0f, 10f));
        Engine.Run(2);
        Assert.Null(hero.CurrentEnemy);
        float life = robot.Life;
        SkillParam param = new SkillParam();
        param.raiser = hero;
        param.listTarget.Add(hero);
        param.listTarget.Add(robot);
        Assert.True(UseHeroSkillHelper.RequestUseSkill(hero.TeamID, 10101, param));
        Assert.True(HallLogin.RunUntil(() => robot.Life < life));
        Assert.Empty(Engine.Exceptions);
    }
}

public class JobsTeachTriggerTests
{
    // A level's trigger table (configs/<level>_TriggerDataObject.asset) holds its triggers in the private fields
    // Unity serializes, and the trigger manager finds them by id.
    [Fact]
    public void LevelTriggerTableReadsItsPrivateSerializedTriggers()
    {
        string file = Path.Combine(Application.dataPath, "Resources", "configs", "TeachJob_TriggerDataObject.asset");
        File.WriteAllText(file, "evvaRa.TriggerEvent.TriggerDataObject\n{\"m_listDatas\": [{\"m_iID\": 701, \"m_bInfinite\": true, \"m_fLastedTime\": 5, \"m_strDes\": \"a level's trigger\", \"m_listParams\": [3]}]}");
        try
        {
            EventTriggerDataManager triggers = new EventTriggerDataManager();
            triggers.LoadExData("TeachJob");
            TriggerData data = triggers.GetData(701);
            Assert.NotNull(data);
            Assert.Equal("a level's trigger", data.Description);
            Assert.Equal(new List<int> { 3 }, data.Params);
            Assert.Null(triggers.GetData(702));
        }
        finally
        {
            File.Delete(file);
        }
    }
}
