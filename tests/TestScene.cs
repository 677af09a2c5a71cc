// What a test's scene holds before its own objects: scene 0's CodeUpdateManager, binding the placeholders to the
// logic classes this test sees, and the hall scene's UI root, as the start makes them.
using System;
using System.Collections.Generic;
using System.Reflection;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.Combat;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using UnityEngine;
using Xunit;

static class TestScene
{
    /// <summary>A first CodeUpdateManager, loaded; the twins of every logic class are the ones of the assembly this
    /// test sees (another test may have loaded a copy from bytes).</summary>
    public static void CodeUpdateManager()
    {
        typeof(SingletonMonoBehavior<CodeUpdateManager>).GetProperty("Instance").SetValue(null, null);
        GameObject go = new GameObject("CodeUpdateManager");
        go.SetActive(false);
        go.AddComponent<CodeUpdateManager>().LocalCodeForDebug = true;
        go.SetActive(true);
        var flags = BindingFlags.Instance | BindingFlags.NonPublic;
        CodeUpdateManager mgr = SingletonMonoBehavior<CodeUpdateManager>.Instance;
        Assert.True(Engine.RunUntil(() => (bool)typeof(CodeUpdateManager).GetField("completed", flags).GetValue(mgr), 120));
        var types = (Dictionary<string, Type>)typeof(CodeUpdateManager).GetField("typeList", flags).GetValue(mgr);
        foreach (Type t in typeof(GameHallScene).Assembly.GetExportedTypes())
        {
            types[t.Name] = t;
        }
    }

    /// <summary>The UI root UIManager puts its panels under (Camera/Anchor), as the start makes it; UIManager holds none
    /// of the panels of a scene before.</summary>
    public static void UiRoot()
    {
        ((System.Collections.IDictionary)typeof(PlayerUIManager.UIManager).GetField("_panelDicts", BindingFlags.Instance | BindingFlags.NonPublic)
            .GetValue(PlayerUIManager.UIManager.Instance)).Clear();
        Program.UiRoot();
    }

    /// <summary>A hall panel's scene: the loaded CodeUpdateManager, the UI root, and scene 0's platform manager (ThirdPtfMgr,
    /// which the panels ask for the channel and the back key).</summary>
    public static void Hall()
    {
        CodeUpdateManager();
        UiRoot();
        new GameObject("ThirdPtfMgr").AddComponent<ThirdPtfMgr>();
    }

    /// <summary>The TSingleton&lt;T&gt; classes of the game's assemblies that hold an instance.</summary>
    public static HashSet<Type> Singletons()
    {
        var made = new HashSet<Type>();
        foreach (var asm in new[] { typeof(CodeUpdateManager).Assembly, typeof(GameHallScene).Assembly })
            foreach (Type t in asm.GetTypes())
            {
                if (t.IsAbstract || t.ContainsGenericParameters || !typeof(IDisposable).IsAssignableFrom(t) || t.GetConstructor(Type.EmptyTypes) == null) continue;
                Type s = typeof(TSingleton<>).MakeGenericType(t);
                if (s.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null) != null) made.Add(s);
            }
        return made;
    }

    /// <summary>Ends the TSingletons made since before was taken; a system's Dispose may ask for one already gone
    /// (GainWarnManager for UserItemOwnStateMgr), so again until none is new.</summary>
    public static void EndSingletonsSince(HashSet<Type> before)
    {
        for (int pass = 0; pass < 5; ++pass)
        {
            List<Type> made = new List<Type>(Singletons());
            made.RemoveAll(before.Contains);
            if (made.Count == 0) break;
            foreach (Type t in made) t.GetMethod("Destory").Invoke(null, null);
        }
    }

    /// <summary>Ends the systems GameManager.InitGame makes for the game login's notices, so that the next InitGame makes
    /// them listen on the connection and the HallRequest table of then.</summary>
    public static void EndLoginSystems()
    {
        TSingleton<selneRo.GameLogic.Others.InscriptionSystem.InscriptionSystem>.Destory();
        TSingleton<selneRo.GameLogic.Others.GemSystem.GemSystem>.Destory();
        TSingleton<selneRo.GameLogic.Others.TalentSystem.TalentSystem>.Destory();
        TSingleton<selneRo.GameLogic.Store.UserItemOwnStateMgr>.Destory();
        TSingleton<selneRo.GameLogic.Store.TimeLimitItemMgr>.Destory();
        TSingleton<selneRo.GameLogic.GameHallLogic.Chip.ChipSystem>.Destory();
        TSingleton<selneRo.GameLogic.Others.ChargeSystem.ChargeSystem>.Destory();
        TSingleton<selneRo.GameLogic.Others.MonthCardSystem.MonthCardSystem>.Destory();
        TSingleton<selneRo.GameLogic.Others.AmuletSystem.AmuletSystemMgr>.Destory();
        TSingleton<selneRo.GameLogic.Others.CorpsSystem.CorpsSystem>.Destory();
        TSingleton<selneRo.GameLogic.Others.MailSystem>.Destory();
        TSingleton<selneRo.GameLogic.Others.LeagueSystem.LeagueSystem>.Destory();
        TSingleton<selneRo.GameLogic.Store.StoreSystem>.Destory();
        TSingleton<selneRo.GameLogic.Others.ShapeFrameSystem.ShapeFrameSystem>.Destory();
        TSingleton<selneRo.GameLogic.GameHallLogic.SelectHero.BanSelHeroSystem>.Destory();
        TSingleton<selneRo.GameLogic.GameHallLogic.SelectHero.BanSelHeroModel>.Destory();
        TSingleton<selneRo.Project.Assets.Scripts.DataManager.Friend.MsgInviteDataMgr>.Destory();
        TSingleton<selneRo.GameLogic.UILogic.GameHallLogic.NewComerSystem>.Destory();
        TSingleton<selneRo.DataManager.WeaponData.WeaponeDataManager>.Destory();
    }

    /// <summary>Scene 0's keeper as the start makes it, with the level loader that loads the scene a return asks for.</summary>
    public static GameObject LevelLoaderKeeper()
    {
        GameObject keeper = new GameObject("XDataDontDestoryedOnLoad");
        UnityEngine.Object.DontDestroyOnLoad(keeper);
        Program.LevelLoader(keeper);
        return keeper;
    }

    /// <summary>The view at that path under Resources, made as the program makes it: loaded, instantiated and woken
    /// (its XData binds its logic class once CodeUpdateManager has loaded).</summary>
    public static GameObject View(string path)
    {
        return UnityEngine.Object.Instantiate(Resources.Load<GameObject>(path));
    }

    /// <summary>The offline room as its prefab holds it, shown; its 1v1 button clicked.</summary>
    public static void ClickOfflineOneVsOne()
    {
        GameObject room = View("UIPrefab/OffLinePVERoomPanel");
        room.GetComponent<selneRo.Project.UIScript.OffLinePVERoomPanel>().Show();
        Engine.Run(2);
        room.transform.Find("Animation/Center/Button_1V1").gameObject.SendMessage("OnClick");
    }

    /// <summary>Ends what a battle test made: its units, the level and its events, the combat strategy and modes.</summary>
    public static void EndBattle()
    {
        DynamicCharactorMgr.GetInstance().Dispose();
        TSingleton<LevelInfoManager>.Destory();
        TSingleton<LevelEventManager>.Destory();
        TSingleton<CombatStrategy>.Destory();
        TSingleton<CombatDataRemoteManager>.Destory();
    }

    /// <summary>From the logged-in hall (its MenuPanel shown, the HallLogin fixture's stand-in running) to a running online
    /// 1v1 battle by clicks on the shipped views: the menu's play, the play screen's 1v1 mode button; once the match is
    /// found, the ban-pick screen's rows (on the player's ban turn another hero and the confirm button, then that hero and
    /// the confirm button); the ready panel's ready. Returns the player's hero in the battle.</summary>
    public static DynamicCharactor HallToOnlineOneVsOne(int hero)
    {
        HallPlay().Find("objModeCenter/Mode_1v1").gameObject.SendMessage("OnClick");
        ClickBanPick(selneRo.GameLogic.GameHallLogic.SelectHero.BanGlobalState.InBan, heroes => heroes.Find(h => h != hero));
        ClickBanPick(selneRo.GameLogic.GameHallLogic.SelectHero.BanGlobalState.InSelect, heroes => hero);
        return ReadyToBattle();
    }

    /// <summary>On the ban-pick screen, once it is the player's turn in that phase (ban or pick): the row of the hero
    /// chosen from those listed, then (unless not to lock it) the confirm button.</summary>
    public static void ClickBanPick(selneRo.GameLogic.GameHallLogic.SelectHero.BanGlobalState phase, Func<List<int>, int> choose, bool confirm = true)
    {
        var ui = PlayerUIManager.UIManager.Instance;
        var model = TSingleton<selneRo.GameLogic.GameHallLogic.SelectHero.BanSelHeroModel>.GetInstance().GetStateMgr();
        // The rows are named by their place in the list of heroes to pick from. The turn (OP) can come before this
        // match's screen holds its rows (seen on the next match after a battle's return to the hall).
        Transform panel = null, item = null;
        Assert.True(HallLogin.RunUntil(() =>
        {
            if (model.CurrentGlobalState != phase || model.CurrentSelfState != selneRo.GameLogic.GameHallLogic.SelectHero.BanSelfState.OP) return false;
            var shown = ui.GetPanelWithType<selneRo.Project.UIScript.BanSelHeroPanel>();
            if (shown == null) return false;
            List<int> heroes = TSingleton<selneRo.GameLogic.GameHallLogic.SelectHero.SelectHeroSystem>.GetInstance().HeroListView.SelectHeroList;
            panel = shown.transform;
            item = panel.Find("objHeroListHideNode/ScrollView/heroItemRoot/" + heroes.IndexOf(choose(heroes)).ToString("D6"));
            return item != null;
        }), "no row to pick in " + phase + ": heroes " + string.Join(",", TSingleton<selneRo.GameLogic.GameHallLogic.SelectHero.SelectHeroSystem>.GetInstance().HeroListView.SelectHeroList)
            + "; state " + TSingleton<selneRo.Project.UIScript.GameStateManager>.GetInstance().CurrentState + " self " + model.CurrentSelfState + " global " + model.CurrentGlobalState
            + "; panel " + (panel != null) + " rows " + (panel == null ? -1 : panel.Find("objHeroListHideNode/ScrollView/heroItemRoot").childCount)
            + "; ban panels " + UnityEngine.Object.FindObjectsOfType<selneRo.Project.UIScript.BanSelHeroPanel>().Length
            + "; exceptions " + string.Join(" | ", Engine.Exceptions.ConvertAll(e => e.GetType().Name + ": " + e.Message + " " + (e.StackTrace ?? "").Split('\n')[0])));
        item.gameObject.SendMessage("OnClick");
        if (confirm) panel.Find("BanTips/ConfirmBtn").gameObject.SendMessage("OnClick");
    }

    /// <summary>The hall menu takes one click in 0.3 s of its last one's time, which an earlier test's clock may have left
    /// far ahead: it is cleared.</summary>
    public static void ClearMenuClick()
    {
        typeof(selneRo.Project.UIScript.MenuPanel).GetField("_LastClickTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, -1f);
    }

    /// <summary>The hall menu's play, clicked till taken (the menu takes one click in 0.3 s of its last one's time, which an
    /// earlier test's clock may have left far ahead: it is cleared): the play screen (ModePanel) shown, its enter clip played.</summary>
    public static Transform HallPlay()
    {
        var ui = PlayerUIManager.UIManager.Instance;
        ClearMenuClick();
        GameObject play = ui.GetPanelWithType<selneRo.Project.UIScript.MenuPanel>().transform.Find("Panel/Left/Button_Play").gameObject;
        Assert.True(HallLogin.RunUntil(() =>
        {
            if (ui.GetPanelWithType<selneRo.Project.UIScript.ModePanel>() != null && ui.GetPanelWithType<selneRo.Project.UIScript.ModePanel>().IsShow) return true;
            play.SendMessage("OnClick");
            return false;
        }));
        Engine.Run(10);
        return ui.GetPanelWithType<selneRo.Project.UIScript.ModePanel>().transform;
    }

    /// <summary>A hall menu button (its path under MenuPanel) clicked, once the login's last step is done, till the screen
    /// T shows (the menu takes one click in 0.3 s of its last one's time, which an earlier test's clock may have left far
    /// ahead: it is cleared); a screen an earlier test left open is left by going back to the hall first, as its return does.</summary>
    public static T HallOpen<T>(string button) where T : NGUIBasePanel
    {
        var ui = PlayerUIManager.UIManager.Instance;
        var states = TSingleton<selneRo.Project.UIScript.GameStateManager>.GetInstance();
        FieldInfo step = typeof(selneRo.Project.UIScript.LoginProcessController).GetField("curLoginProcess", BindingFlags.NonPublic | BindingFlags.Static);
        Assert.True(HallLogin.RunUntil(() => step.GetValue(null).ToString() == "LP_LASTFINISHED" && ui.GetPanelWithType<selneRo.Project.UIScript.MenuPanel>() != null
            && states.CurrentState != selneRo.Project.Assets.Scripts.GameStates.GameState.invalid));
        if (states.CurrentState != selneRo.Project.Assets.Scripts.GameStates.GameState.hall) states.ChangeState(selneRo.Project.Assets.Scripts.GameStates.GameState.hall);
        GameObject go = ui.GetPanelWithType<selneRo.Project.UIScript.MenuPanel>().transform.Find(button).gameObject;
        ClearMenuClick();
        Assert.True(HallLogin.RunUntil(() =>
        {
            T shown = ui.GetPanelWithType<T>();
            if (shown != null && shown.gameObject.activeInHierarchy) return true;
            go.SendMessage("OnClick");
            return false;
        }));
        return ui.GetPanelWithType<T>();
    }

    /// <summary>Back in the hall, as a battle's return leaves the player: its scene loaded, its state entered, its menu
    /// shown.</summary>
    public static bool BackInHall()
    {
        return HallLogin.RunUntil(() => Application.loadedLevelName == "GameHallScene"
            && TSingleton<selneRo.Project.UIScript.GameStateManager>.GetInstance().CurrentState == selneRo.Project.Assets.Scripts.GameStates.GameState.hall
            && PlayerUIManager.UIManager.Instance.GetPanelWithType<selneRo.Project.UIScript.MenuPanel>() != null);
    }

    /// <summary>The ready panel, once it shows, clicked ready; the battle the combat server then begins (its loading
    /// screen, still up as it starts, handed to the caller's checks), once its loading screen is gone (unless not loaded:
    /// as it begins, the loading screen up). Returns the player's hero in it.</summary>
    public static DynamicCharactor ReadyToBattle(Action<Transform> loading = null, bool loaded = true)
    {
        var ui = PlayerUIManager.UIManager.Instance;
        Assert.True(HallLogin.RunUntil(() => ui.GetPanelWithType<selneRo.Project.UIScript.PreBattlePreparePanel>() != null
            && ui.GetPanelWithType<selneRo.Project.UIScript.PreBattlePreparePanel>().IsShow));
        ui.GetPanelWithType<selneRo.Project.UIScript.PreBattlePreparePanel>().transform.Find("readyBtn").gameObject.SendMessage("OnClick");
        LevelInfoManager level = TSingleton<LevelInfoManager>.GetInstance();
        Assert.True(HallLogin.RunUntil(() => level.m_BattleStarted.Value), "no battle; state " + TSingleton<selneRo.Project.UIScript.GameStateManager>.GetInstance().CurrentState);
        // The loading screen, in front of the HUD, is up as the battle starts and goes a second later (BattleLoading
        // .Finish): the HUD is the player's from then. A battle's end heard while it is up goes through level loading
        // (its OnCombatEndReport).
        Assert.NotNull(selneRo.Project.UIScript.BattleLoading.ObjInstance);
        loading?.Invoke(selneRo.Project.UIScript.BattleLoading.ObjInstance.transform);
        Assert.True(!loaded || HallLogin.RunUntil(() => selneRo.Project.UIScript.BattleLoading.ObjInstance == null));
        return DynamicCharactorMgr.GetInstance().FindCharactor(level.GetMainHeroID());
    }

    /// <summary>An offline battle's end for the next test: its events, its game controller, the battle, and the hall's
    /// state, player, connection and UI events.</summary>
    public static void EndOfflineBattle()
    {
        BvEventProcess.Instance.Dispose();
        if (GameStrategyPVE.GetInstance() != null)
            UnityEngine.Object.DestroyImmediate(GameStrategyPVE.GetInstance().gameObject);
        EndBattle();
        TSingleton<selneRo.Project.UIScript.GameStateManager>.Destory();
        TSingleton<selneRo.Project.Assets.Scripts.DataManager.UserData>.Destory();
        TSingleton<selneRo.Project.Assets.Scripts.RemoteScript.RemoteManager>.Destory();
        TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.Destory();
        Engine.Reset();
    }
}

/// <summary>The game state machine's step each frame, as the hall scene takes it (OffLineHallScene.FixedUpdate).</summary>
class HallFrame : MonoBehaviour
{
    void FixedUpdate()
    {
        TSingleton<selneRo.Project.UIScript.GameStateManager>.GetInstance().Update();
    }
}
