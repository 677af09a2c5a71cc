using UnityEngine;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.RemoteScript;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// The state during level loading. It has no panels; the hall checks clock drift when entered
    /// from here. A return to the hall (or, offline, to the room a battle started from) asks
    /// LevelLoader for the hall's scene, which switches to LoadingLevelConfig.to_view once loaded.
    /// </summary>
    public class LoadingLevelView : GameBaseState
    {
        public LoadingLevelView()
        {
        }

        public override GameState StateType
        {
            get
            {
                return GameState.loadingLevel;
            }
        }

        public override void OnEnter(GameState lastState)
        {
            GameState view = LoadingLevelConfig.to_view;
            if (view == GameState.hall || view == GameState.GS_PREPARE)
            {
                LoadingLevelConfig.loadingLevel = RemoteManager.GetInstance().OffLine ? GlobalDefine.LEVEL_HALL_OFFLINE : GlobalDefine.LEVEL_HALL;
            }
        }
    }
}
