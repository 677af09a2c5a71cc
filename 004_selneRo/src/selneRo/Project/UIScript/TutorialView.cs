namespace selneRo.Project.UIScript
{
    using PlayerUIManager;
    using selneRo.Project.Assets.Scripts.GameStates;
    using cybeZo;

    /// <summary>
    /// Tutorial state; both entry and exit do nothing.
    /// </summary>
    public class TutorialView : GameBaseState
    {

        public override GameState StateType
        {
            get { return GameState.TUTORIAL_VIEW; }
        }
        public override void OnEnter(GameState lastState)
        {

        }

        public override void OnExit(GameState nextState)
        {

        }

    }
}
