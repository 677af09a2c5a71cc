using UnityEngine;
using selneRo.Project.Assets.Scripts.GameStates;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// The state during level loading. It has no panels; the hall checks clock drift when entered
    /// from here.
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
    }
}
