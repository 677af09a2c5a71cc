// A scene load after scene 0: the new scene's root is built with its placeholder, and what scene 0 marked
// DontDestroyOnLoad stays, with the start's LevelLoader that loads the scene a later scene's back button asks for.
// (Binding before and after the code loads: PlaceholderStartPanelAndEffectScriptTests.)
using System;
using System.Linq;
using selneRo.Project.Assets.Scripts.GameStates;
using UnityEngine;
using Xunit;

public class StartTests : IDisposable
{
    public StartTests()
    {
        Engine.Reset();
        // Each test builds its own scene 0, with a first CodeUpdateManager.
        typeof(SingletonMonoBehavior<CodeUpdateManager>).GetProperty("Instance").SetValue(null, null);
    }

    public void Dispose()
    {
        // The hall the back button left as the view to go to (a later battle's map load would switch to it).
        LoadingLevelConfig.to_view = GameState.invalid;
    }

    [Fact]
    public void SceneLoadBuildsItsRootAndKeepsWhatScene0Kept()
    {
        new GameObject("CodeUpdateManager").AddComponent<CodeUpdateManager>();
        var keeper = new GameObject("XDataDontDestoryedOnLoad");
        keeper.AddComponent<XDataDontDestoryedOnLoad>();
        Program.LevelLoader(keeper);
        var other = new GameObject("Other");
        Engine.Run(3);

        Application.LoadLevel("GameHallScene");
        Engine.Run(1);

        Assert.NotNull(GameObject.Find("GameHallScene").GetComponent<XDataGameHallScene>());
        Assert.True(keeper != null);
        Assert.True(CodeUpdateManager.Instance != null);
        Assert.True(other == null);

        // A later scene's back button: the loader scene 0 kept loads the hall in its stead.
        Application.LoadLevel("Map1");
        Engine.Run(1);
        TestScene.View("UIPrefab/BackHall").SendMessage("OnClick");
        Engine.Run(2);
        Assert.Equal("GameHallScene", Application.loadedLevelName);
        Assert.Null(GameObject.Find("Map1"));
    }
}
