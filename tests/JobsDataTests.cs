// Jobs of a new player and of the hot update from the program's start, against the servers' stand-in: a player with no
// character yet goes from the server list through the create screen, where an empty name is refused with a message and
// a nationality is picked, and the newcomer's choice to the hall; a hot update the stand-in's update root serves is fetched at the login, and the
// hall shows the changed config's text.
using System;
using System.IO;
using System.Linq;
using System.IO.Compression;
using System.Reflection;
using System.Text;
using System.Threading;
using cybeZo;
using Assets.GameScripts.Others;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.UILogic.GameHallLogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.RemoteScript.DataMgr;
using selneRo.Project.Assets.Scripts.RemoteScript;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.GameStates;
using UnityEngine;
using Xunit;

public class JobsDataTests
{
    static readonly FieldInfo s_MenuLastClick = typeof(MenuPanel).GetField("_LastClickTime", BindingFlags.NonPublic | BindingFlags.Static);

    static bool RunUntil(Func<bool> done, int frames = 600)
    {
        for (int i = 0; i < frames && !done(); ++i)
        {
            Engine.Run(1);
            Thread.Sleep(5);
        }
        return done();
    }


    static T Shown<T>() where T : NGUIBasePanel
    {
        T panel = PlayerUIManager.UIManager.Instance.GetPanelWithType<T>();
        return panel != null && panel.gameObject.activeInHierarchy ? panel : null;
    }

    /// <summary>
    /// The start as JobsLoginTests makes it, the stand-in running (its update root in updateFolder when given), until the
    /// server list shows; the job is run, then everything the start made is dropped.
    /// </summary>
    static void FromTheServerList(string updateFolder, Action<GameServer.Server, SelectServerPanel> job)
    {
        Engine.Reset();
        typeof(SingletonMonoBehavior<CodeUpdateManager>).GetProperty("Instance").SetValue(null, null);
        TSingleton<RemoteManager>.GetInstance().Dispose();
        // A fresh connection, and the hall systems listening on it afresh (as the HallLogin fixture starts).
        TSingleton<RemoteManager>.Destory();
        foreach (string field in new[] { "m_handlers", "m_remoteListened" })
        {
            object set = typeof(HallRequest).GetField(field, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            set.GetType().GetMethod("Clear").Invoke(set, null);
        }
        DropHallSystems();
        // The systems InitGame makes, so that it makes them listening on the table just cleared (one kept from before
        // would stay deaf to it, for this test and the classes after).
        TestScene.EndLoginSystems();
        TSingleton<UserData>.Destory();
        TSingleton<ServerInfoManager>.Destory();
        TSingleton<GameManager>.Destory();
        TSingleton<GameStateManager>.Destory();
        LoadingLevelConfig.to_view = GameState.invalid;
        Assert.NotNull(PlayerUIManager.UIManager.Instance);
        TSingleton<UILogicManager>.Destory();
        TSingleton<RemoteDataMgr>.Destory();
        typeof(PlayerUIManager.UIManager).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, new PlayerUIManager.UIManager());
        TSingleton<GameManager>.GetInstance().InitGame();
        TestScene.CodeUpdateManager();
        UnityEngine.Object.DontDestroyOnLoad(Program.UiRoot());
        new GameObject("ThirdPtfMgr").AddComponent<XDataThirdPtfMgr>();
        Engine.Run(2);

        GameServer.Server stand = GameServer.Server.Start();
        try
        {
            if (updateFolder != null)
            {
                typeof(GameServer.Server).GetProperty("UpdateFolder").SetValue(stand, updateFolder);
            }
            UnityEngine.Object.DontDestroyOnLoad(new GameObject(GameServer.ChannelSdk.CallbackObject).AddComponent<ThirdPtfCallBack_Android>().gameObject);
            Application.LoadLevel("GameHallScene");
            Assert.True(RunUntil(() => Shown<SelectServerPanel>() != null));
            job(stand, Shown<SelectServerPanel>());
        }
        finally
        {
            stand.Stop();
            TSingleton<RemoteManager>.GetInstance().Dispose();
            Engine.Reset();
            TSingleton<selneRo.GameLogic.GameHallLogic.PreBattle.PreBattlePrepareSystem>.Destory();
            typeof(PlayerUIManager.UIManager).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, new PlayerUIManager.UIManager());
            TSingleton<UILogicManager>.Destory();
            TSingleton<RemoteDataMgr>.Destory();
            typeof(UIEventManager).GetField("m_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new UIEventManager());
            TSingleton<selneRo.GameLogic.Others.BroadcastSystem>.Destory();
            TSingleton<GameStateManager>.Destory();
            TSingleton<UserData>.Destory();
            ThirdPtfMgr.Instance = null;
            DropHallSystems();
            s_MenuLastClick.SetValue(null, 0f);
        }
    }

    /// <summary>The hall systems that listen for the game server's messages (HallRequest) and the request sender.</summary>
    static void DropHallSystems()
    {
        TSingleton<selneRo.Project.Assets.Scripts.GameLogic.FriendSystem.FriendSystem>.Destory();
        TSingleton<selneRo.GameLogic.Others.CorpsSystem.CorpsSystem>.Destory();
        TSingleton<selneRo.Project.Assets.Scripts.OB.OBGameSystem>.Destory();
        TSingleton<selneRo.GameLogic.Others.PackageSystem.PackageSystem>.Destory();
        TSingleton<selneRo.GameLogic.Others.GemSystem.GemSystem>.Destory();
        TSingleton<selneRo.GameLogic.Others.HonorSystem.PlayerHonorSystem>.Destory();
        TSingleton<selneRo.GameLogic.Others.Rank.PlayerFightSystem>.Destory();
        TSingleton<NewComerSystem>.Destory();
        HallRequest.Sender = null;
    }

    [Fact]
    public void NewPlayerIsRefusedAnEmptyNameThenCreatedAndGoesToTheHall()
    {
        FromTheServerList(null, (stand, servers) =>
        {
            // The stand-in's account of this device holds no character yet.
            GameServer.Account account = stand.World.Accounts[0];
            account.Player["charId"] = 0;
            account.Player["charName"] = "";
            account.Player["charHead"] = 0;
            // The head a new program sends (an earlier test's player left his saved head in this static).
            selneRo.Project.Assets.Scripts.CreatMasterScript.CreateManager.iconIndex = 1;
            servers.transform.Find("btnSelect").gameObject.SendMessage("OnClick");
            Assert.True(RunUntil(() => Shown<CreateNewComerPanel>() != null));
            CreateNewComerPanel create = Shown<CreateNewComerPanel>();
            UIInput name = create.transform.Find("nameInput").GetComponent<UIInput>();
            UILabel tip = create.transform.Find("tip").GetComponent<UILabel>();

            // An empty name (over the name the stand-in suggests first) is refused by the stand-in, and the screen says so.
            Assert.True(RunUntil(() => name.value != string.Empty));
            name.value = "";
            create.transform.Find("ensureButton").gameObject.SendMessage("OnClick");
            Assert.True(RunUntil(() => tip.text != string.Empty, 200));
            Assert.Equal("[ff0000]" + UIStringHelper.GetUIStringInfo(3475), tip.text);
            Assert.NotEqual("[ff0000]", tip.text);
            Assert.NotNull(Shown<CreateNewComerPanel>());
            Assert.Equal("", (string)account.Player["charName"]);

            // The country row (the stand-in's player data turns the feature on) opens the nationality list; a pick
            // confirmed shows on the row.
            UISprite flag = create.transform.Find("Move/Country/CountryIcon").GetComponent<UISprite>();
            Assert.True(flag.gameObject.activeInHierarchy);
            create.transform.Find("Move/Country/Button_Change").gameObject.SendMessage("OnClick");
            SelectNationalityPanel nationalities = Shown<SelectNationalityPanel>();
            Engine.Run(5);
            NationalityItem picked = nationalities.GetComponentsInChildren<NationalityItem>().First(r => r.ID != TSingleton<UserData>.GetInstance().charCountry);
            picked.gameObject.SendMessage("OnClick");
            nationalities.GetComponent<XDataSelectNationalityPanel>().returnBtn.SendMessage("OnClick");
            Engine.Run(3);
            Shown<MessageCheckPanel>().transform.Find("OkButton").gameObject.SendMessage("OnClick");
            Engine.Run(3);
            Assert.Equal(selneRo.DataManager.Nationality.NationalityManager.GetInstance().GetDataListByID(picked.ID).flagName, flag.spriteName);

            // A name is taken: the character gets its id and the country, and the newcomer's choice leads to the hall.
            name.value = "Falcon7";
            create.transform.Find("ensureButton").gameObject.SendMessage("OnClick");
            Assert.True(RunUntil(() => Shown<PlayerChoiceNewComerPanel>() != null));
            Shown<PlayerChoiceNewComerPanel>().transform.Find("buttonFrame").gameObject.SendMessage("OnClick");
            Assert.True(RunUntil(() => Shown<MenuPanel>() != null));
            Assert.NotEqual(0, account.CharId);
            Assert.Equal(account.CharId, TSingleton<UserData>.GetInstance().charId);
            Assert.Equal("Falcon7", TSingleton<UserData>.GetInstance().charName);
            Assert.Equal(picked.ID, TSingleton<UserData>.GetInstance().charCountry);
            Assert.Equal(picked.ID, (int)account.Player["charCountry"]);

            // The profile's head opens the head page with the head the character was created with picked.
            SocialClicks.Click(SocialClicks.Hall(), "Panel/Left/Button_UserInfo", 20);
            SocialClicks.Click(Shown<CharInfoMainPanel>(), "Left/Button_Data");
            SocialClicks.Click(Shown<CharInfoDataPanel>(), "Right/Content/Top/BaseInfo/Texture_Icon");
            CreateMasterItem[] heads = Shown<ChangeHeadPanel>().GetComponentsInChildren<CreateMasterItem>();
            Assert.Equal(new[] { (int)account.Player["charHead"] }, heads.Where(h => h.highLight.activeSelf).Select(h => h.HeadIconID));
        });
    }

    // The newcomer guide of a player whose kept tutorial step is the one given: from the hall its hints lead screen
    // by screen, each on the button its step names (the guide's arrow, its text tip, or at step 800 the button's own
    // arrow) and moving on when clicked. After the advanced training (300): the play button, the mode page's training and
    // the normal training, which starts. After the normal training (400): the ability choice, the play button and the 3v3
    // mode, whose match, cancelled, starts the 3v3 part again. After the 3v3 (600): the gem button, the gem page's equip,
    // the gem list's group, the page list and the return, which ends the gem part (700). After the player info (800): the
    // play button and the 5v5 mode, whose page stays hidden.
    [Theory]
    [InlineData(300, "Button_Play,Button_OprShow,objNormalTeachButton")]
    [InlineData(400, "buttonFrame,Button_Play,Mode_3v3")]
    [InlineData(600, "Button_Hero,Button_Equip,OpenBoth,Grid,Button_Return")]
    [InlineData(800, "Button_Play,Mode_5v5")]
    public void NewcomerGuideHintsLeadScreenByScreen(int step, string buttons)
    {
        FromTheServerList(null, (stand, servers) =>
        {
            stand.World.Accounts[0].Player["teachStep"] = step;
            servers.transform.Find("btnSelect").gameObject.SendMessage("OnClick");
            Assert.True(RunUntil(() => Shown<MenuPanel>() != null));
            NewComerTeachPanel guide = PlayerUIManager.UIManager.Instance.GetPanelWithType<NewComerTeachPanel>();
            NewComerSystem newComer = TSingleton<NewComerSystem>.GetInstance();
            Transform arrow = guide.transform.Find("Arrow"), tip = guide.transform.Find("Tips");
            GameObject last = null;
            foreach (string button in buttons.Split(','))
            {
                if (button == "buttonFrame")
                {
                    Assert.True(RunUntil(() => Shown<PlayerChoicePanel>() != null));
                    Shown<PlayerChoicePanel>().transform.Find(button).gameObject.SendMessage("OnClick");
                    continue;
                }
                Assert.True(RunUntil(() => guide.TargetButton != null && guide.TargetButton != last && guide.TargetButton.name == button
                    && (arrow.gameObject.activeInHierarchy || tip.gameObject.activeInHierarchy || guide.TargetButton.transform.Find("Arrow").gameObject.activeInHierarchy)),
                    "no hint at " + button + "; at " + (guide.TargetButton == null ? "nothing" : guide.TargetButton.name));
                last = guide.TargetButton;
                if (arrow.gameObject.activeInHierarchy)
                {
                    Assert.Equal(guide.TargetButton.transform.position, arrow.position);
                    Assert.NotEqual(string.Empty, guide.transform.Find("ButLabel").GetComponent<UILabel>().text);
                }
                TestScene.ClearMenuClick();
                (arrow.gameObject.activeInHierarchy ? arrow.gameObject : tip.gameObject.activeInHierarchy ? tip.gameObject : guide.TargetButton).SendMessage("OnClick");
            }
            switch (step)
            {
                case 300:
                    Assert.True(RunUntil(() => TSingleton<selneRo.GameLogic.BattleTeachSystem.BattleTeachSys>.GetInstance().CurBattleTeachState.Value
                        == selneRo.GameLogic.BattleTeachSystem.BattleTeachSys.BattleTeachType.NormalCombat));
                    Assert.Equal(GameState.TeachTrainChallenge, LoadingLevelConfig.to_view);
                    break;
                case 400:
                    MatchWaitButton wait = Shown<MenuPanel>().transform.Find("Panel/Left/Button_Wait").GetComponent<MatchWaitButton>();
                    Assert.True(RunUntil(() => wait.IsShowing));
                    Assert.Equal(selneRo.Project.Assets.Scripts.DataManager.Combat.CombatPlayerNumberMode.THREE_VS_THREE,
                        TSingleton<selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager>.GetInstance().PlayerNumberMode);
                    wait.transform.Find("Bg/Cancel_Button").gameObject.SendMessage("OnClick");
                    Assert.True(RunUntil(() => guide.TargetButton != null && guide.TargetButton.name == "Button_Play" && arrow.gameObject.activeInHierarchy));
                    break;
                case 600:
                    Assert.True(RunUntil(() => newComer.CurStep == 700));
                    break;
                case 800:
                    // What the player sees: the mode screen, whose 5v5 page stays hidden (the game's clip that
                    // shows it is blank), where the guide ends.
                    ModePanel mode = Shown<ModePanel>();
                    Engine.Run(30);
                    Assert.Equal(GameState.CHOSE_MODE_VIEW, TSingleton<GameStateManager>.GetInstance().CurrentState);
                    Assert.True(mode.gameObject.activeInHierarchy);
                    Assert.False(mode.transform.Find("objChoosing5v5").gameObject.activeInHierarchy);
                    break;
            }
            Assert.Empty(Engine.Exceptions);
        });
        TSingleton<selneRo.GameLogic.BattleTeachSystem.BattleTeachSys>.Destory();
        LoadingLevelConfig.to_view = GameState.invalid;
        LoadingLevelConfig.loadingLevel = string.Empty;
    }

    [Fact]
    public void HotUpdateTheStandInServesChangesTheTextTheHallShows()
    {
        string folder = Path.Combine(Path.GetTempPath(), "data-update-" + Guid.NewGuid().ToString("N"));
        string persistent = folder + "-persistent";
        string update = Path.Combine(folder, "Update");
        // The update root's list names the English UIString table with the fight ranking's rule notice (4266) changed.
        string table = File.ReadAllText(Path.Combine(Application.dataPath, "Resources/configs/L_En/UIString.xml"))
            .Replace("the highest battle value.", "the highest battle value (updated).");
        byte[] config = Encoding.UTF8.GetBytes(table);
        MemoryStream zip = new MemoryStream();
        using (ZipArchive archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
        using (Stream entry = archive.CreateEntry("UIString.xml").Open())
        {
            entry.Write(config, 0, config.Length);
        }
        Directory.CreateDirectory(Path.Combine(update, "configs/L_En"));
        File.WriteAllBytes(Path.Combine(update, "configs/L_En/UIString.xml.zip"), zip.ToArray());
        File.WriteAllText(Path.Combine(update, "Update_9.9.9.9"), "configs/L_En/UIString.xml.zip,"
            + SevenZip.CRC.CalculateDigest(config, 0, (uint)config.Length).ToString("X") + ",0," + zip.Length + "\n");
        File.WriteAllText(Path.Combine(update, "updatefest.txt"), "Update_9.9.9.9\n");
        File.WriteAllText(Path.Combine(update, "updatetech.txt"), "");
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_PATH", persistent);
        try
        {
            FromTheServerList(update, (stand, servers) =>
            {
                // The publish login told the list's version (9.9.9.9: 99); the login's dynamic update fetches it.
                Assert.Equal(99, PlayerPrefs.GetInt(GlobalDefine.GAME_UPDATELIST_VER));
                servers.transform.Find("btnSelect").gameObject.SendMessage("OnClick");
                Assert.True(RunUntil(() => Shown<MenuPanel>() != null && PlayerPrefs.GetInt(GameUpdateSystem.GAME_UPDATELIST_VER_OLD) == 99));
                Engine.Run(15);

                // The news screen's fight ranking tells its rule from the updated table (the menu's debounce time is static).
                s_MenuLastClick.SetValue(null, 0f);
                Shown<MenuPanel>().transform.Find("Panel/Left/Button_News").gameObject.SendMessage("OnClick");
                Assert.True(RunUntil(() => Shown<RankMainPanel>() != null && Shown<RankMainPanel>().transform.Find("Center/FightRankPanel").gameObject.activeInHierarchy, 60));
                Shown<RankMainPanel>().transform.Find("Center/FightRankPanel/HeroBottomItem/Buttton").gameObject.SendMessage("OnClick");
                Assert.True(RunUntil(() => Shown<MessageOKPanel>() != null, 60));
                Assert.Contains(Shown<MessageOKPanel>().GetComponentsInChildren<UILabel>(), l => l.text.EndsWith("battle value (updated)."));
            });
        }
        finally
        {
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_PATH", null);
            foreach (string key in new[] { GlobalDefine.GAME_UPDATELIST_VER, GameUpdateSystem.GAME_UPDATELIST_VER_OLD, GameExtractSystem.PREF_RES_KEY })
            {
                PlayerPrefs.DeleteKey(key);
            }
            TSingleton<selneRo.DataManager.UIString.UIStringDataManager>.GetInstance().ReInit();
            // The update system is static: a later login's update would find the configs updated and drop the sign-in,
            // tasks and activities its game login had just received.
            typeof(GameUpdateSystem).GetField("m_isConfigUpdated", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Singleton<GameUpdateSystem>.GetInstance(), false);
            Directory.Delete(folder, true);
            if (Directory.Exists(persistent))
            {
                Directory.Delete(persistent, true);
            }
        }
    }
}
