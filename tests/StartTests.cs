// Scene 0 as the start builds it: CodeUpdateManager loads xGame from Resources while the player loop runs,
// placeholders that wake before that get their logic twins afterwards, and a scene load keeps what
// DontDestroyOnLoad marked.
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    public StartTests()
    {
        Engine.Reset();
        // Each test builds its own scene 0, with a first CodeUpdateManager.
        typeof(SingletonMonoBehavior<CodeUpdateManager>).GetProperty("Instance").SetValue(null, null);
    }

    static bool Has(GameObject go, string typeName)
    {
        return go.GetComponents<Component>().Any(c => c.GetType().Name == typeName);
    }

    [Fact]
    public void BindMadeBeforeTheCodeLoadsIsAppliedAfterIt()
    {
        new GameObject("CodeUpdateManager").AddComponent<CodeUpdateManager>();
        var keeper = new GameObject("XDataDontDestoryedOnLoad");
        keeper.AddComponent<XDataDontDestoryedOnLoad>();
        Assert.False(Has(keeper, "DontDestoryedOnLoad"));

        Assert.True(Engine.RunUntil(() => Has(keeper, "DontDestoryedOnLoad"), 10));
        // After loading, a bind is direct and adds no second twin.
        CodeUpdateManager.Instance.bind("XDataDontDestoryedOnLoad", keeper);
        Assert.Single(keeper.GetComponents<Component>(), c => c.GetType().Name == "DontDestoryedOnLoad");
    }

    [Fact]
    public void SceneLoadBuildsItsRootAndKeepsWhatScene0Kept()
    {
        new GameObject("CodeUpdateManager").AddComponent<CodeUpdateManager>();
        var keeper = new GameObject("XDataDontDestoryedOnLoad");
        keeper.AddComponent<XDataDontDestoryedOnLoad>();
        var other = new GameObject("Other");
        Engine.Run(3);

        Application.LoadLevel("GameHallScene");
        Engine.Run(1);

        Assert.NotNull(GameObject.Find("GameHallScene").GetComponent<XDataGameHallScene>());
        Assert.True(keeper != null);
        Assert.True(CodeUpdateManager.Instance != null);
        Assert.True(other == null);
    }
}
