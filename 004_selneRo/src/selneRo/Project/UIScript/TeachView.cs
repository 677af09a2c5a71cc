/*
 * State for TECH whose entry and exit both do nothing. Unlike most of these states, it does not
 * call the base hooks.
 */
using selneRo.Project.Assets.Scripts.GameStates;

namespace selneRo.Project.UIScript
{
    public class TeachView : GameBaseState
    {
        public override GameState StateType
        {
            get
            {
                return GameState.TECH;
            }
        }

        public override void OnEnter(GameState lastState)
        {

        }

        public override void OnExit(GameState nextState)
        {

        }

    }
}
