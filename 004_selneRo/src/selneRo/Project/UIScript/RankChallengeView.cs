/*
 * State for RANK_CHALLENGE_VIEW that shows no panel: entry does nothing, and exit only runs the
 * base exit hook.
 */
using PlayerUIManager;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;

namespace selneRo.Project.UIScript
{
    public class RankChallengeView : GameBaseState
    {
        public override GameState StateType
        {
            get { return GameState.RANK_CHALLENGE_VIEW; }
        }

        public override void OnEnter(GameState lastState)
        {
        }

        public override void OnExit(GameState nextState)
        {
            base.OnExit(nextState);
        }
    }
}
