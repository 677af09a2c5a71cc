// Part 004 core data (issue 7): the scene switch the back buttons ask for, made by the
// LevelLoader that LevelLoaderDelegate ticks each frame.
using UnityEngine;
using selneRo.Project.Assets.Scripts.GameStates;
using Xunit;

public class CoreDataTests
{
    public CoreDataTests()
    {
        Engine.Reset();
        typeof(SingletonMonoBehavior<CodeUpdateManager>).GetProperty("Instance").SetValue(null, null);
    }

    [Fact]
    public void BackHallLoadsTheHallSceneOnTheLoadersNextTick()
    {
        new GameObject("CodeUpdateManager").AddComponent<CodeUpdateManager>();
        new GameObject("LevelLoader").AddComponent<LevelLoaderDelegate>();
        GameObject back = new GameObject("BackHall");
        back.AddComponent<BackHall>();
        Engine.Run(1);

        back.SendMessage("OnClick");
        Engine.Run(2);

        Assert.Equal("GameHallScene", Application.loadedLevelName);
        Assert.NotNull(GameObject.Find("GameHallScene"));
        Assert.Equal(GameState.HALL, LoadingLevelConfig.to_view);
        Assert.Equal(string.Empty, LoadingLevelConfig.loadingLevel);
    }
}
