using UnityEngine;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.RemoteScript;
using cybeZo;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// The state during level loading. It has no panels; the hall checks clock drift when entered
    /// from here. A return to the hall (or, offline, to the room a battle started from) asks
    /// LevelLoader for the hall's scene, which switches to LoadingLevelConfig.to_view once loaded
    /// (else to the hall); a training goes on to the tutorial state.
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

        private bool m_bTraining = false;

        public override void OnEnter(GameState lastState)
        {
            GameState view = LoadingLevelConfig.to_view;
            if (view == GameState.hall || view == GameState.GS_PREPARE)
            {
                LoadingLevelConfig.loadingLevel = RemoteManager.GetInstance().OffLine ? GlobalDefine.LEVEL_HALL_OFFLINE : GlobalDefine.LEVEL_HALL;
            }
            // A training (the teach popup's base, challenge and advance buttons) runs in the tutorial
            // state, which loads its teach level.
            m_bTraining = view == GameState.TeachTrainBase || view == GameState.TeachTrainChallenge || view == GameState.TeachTrainAdvance;
        }

        public override void Update()
        {
            if (m_bTraining)
            {
                m_bTraining = false;
                TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.TEACH);
            }
        }
    }
}
