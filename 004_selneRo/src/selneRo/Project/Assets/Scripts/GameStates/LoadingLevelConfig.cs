using UnityEngine;

namespace selneRo.Project.Assets.Scripts.GameStates
{
    /// <summary>
    /// What the next level load leads to: the scene to load, the state to switch to once it has
    /// loaded, and the enter animation the loading screen plays.
    /// </summary>
    public static class LoadingLevelConfig
    {
        public static GameState to_view = GameState.invalid;
        public static string loadingLevel = string.Empty;
        public static Animation loadingAnim = null;
    }
}
