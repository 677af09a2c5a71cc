// B4 (issue 6): the hall's screen states, switched by GameStateManager, each opening its panel through
// UIManager at the prefab table's path (blank placeholder prefabs), one state at a time.
using System;
using cybeZo;
using PlayerUIManager;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.UIScript;
using UnityEngine;
using Xunit;

public class HallStatesTests : IDisposable
{
    public HallStatesTests()
    {
        Engine.Reset();
        typeof(SingletonMonoBehavior<CodeUpdateManager>).GetProperty("Instance").SetValue(null, null);
        GameObject go = new GameObject("CodeUpdateManager");
        go.SetActive(false);
        go.AddComponent<CodeUpdateManager>().LocalCodeForDebug = true;
        go.SetActive(true);
        var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
        CodeUpdateManager mgr = SingletonMonoBehavior<CodeUpdateManager>.Instance;
        Assert.True(Engine.RunUntil(() => (bool)typeof(CodeUpdateManager).GetField("completed", flags).GetValue(mgr), 120));
        // Twins of the logic assembly this test sees (another test may have loaded a copy from bytes).
        var types = (System.Collections.Generic.Dictionary<string, Type>)typeof(CodeUpdateManager).GetField("typeList", flags).GetValue(mgr);
        types["MessagePanel"] = typeof(MessagePanel);
        // The scene's UI root, as the start makes it.
        GameObject root = new GameObject("UI Root (2D)");
        GameObject camera = new GameObject("Camera");
        camera.transform.parent = root.transform;
        new GameObject("Anchor").transform.parent = camera.transform;
        root.AddComponent<NGUISize>();
        new GameObject("ThirdPtfMgr").AddComponent<ThirdPtfMgr>();
    }

    public void Dispose()
    {
        TSingleton<GameStateManager>.Destory();
        // UIManager (made once, on first use) listens on these: later tests get fresh ones without it.
        TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.Destory();
        TSingleton<selneRo.RemoteScript.DataMgr.RemoteDataMgr>.Destory();
        Engine.Reset();
    }

    [Fact]
    public void StateSwitchShowsTheNewScreensPanelAndHidesTheOld()
    {
        GameStateManager states = TSingleton<GameStateManager>.GetInstance();
        Assert.True(states.ChangeState(GameState.mail));
        MessagePanel mail = UIManager.Instance.GetPanel<MessagePanel>(UIPrefabManager.UIDefine["MessagePrefab"], false);
        Assert.True(mail.gameObject.activeInHierarchy);
        Assert.Equal(GameState.mail, states.CurrentStateNotifier.Value);

        Assert.True(states.ChangeState(GameState.playDepot));
        Assert.False(mail.gameObject.activeInHierarchy);
        Assert.True(UIManager.Instance.GetPanel<PlayerDepotPanel>(UIPrefabManager.UIDefine["PlayerDepotPrefab"], false).gameObject.activeInHierarchy);
        // The bag state under another of its spellings is the state shown: refused.
        Assert.False(states.ChangeState(GameState.DEPOT));

        // Panels are kept by name: going back shows the same mail panel again.
        Assert.True(states.ChangeState(GameState.mail));
        Assert.Same(mail, UIManager.Instance.GetPanel<MessagePanel>(UIPrefabManager.UIDefine["MessagePrefab"], false));
        Assert.True(mail.gameObject.activeInHierarchy);
    }
}
