// The hall's screen states, switched by GameStateManager, each opening its panel through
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
        TestScene.Hall();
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
