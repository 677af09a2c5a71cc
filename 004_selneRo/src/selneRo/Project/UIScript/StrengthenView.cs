/*
 * State for STRENGTHEN_VIEW that shows no panel and does no work on entry.
 */
namespace selneRo.Project.UIScript
{
    using selneRo.Project.Assets.Scripts.GameStates;
    using cybeZo;

    public class StrengthenView : GameBaseState
    {
        public override GameState StateType
        {
            get { return GameState.STRENGTHEN_VIEW; }
        }

        public override void OnEnter(GameState lastState)
        {

        }
    }
}
