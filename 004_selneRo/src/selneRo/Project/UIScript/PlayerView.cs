/*
 * Player info state for PLAYER_INFO_VIEW. Entry shows PlayerInfoPanel from the "PlayerInfoPanel"
 * key; exit runs the base exit hook and then hides it.
 */
namespace selneRo.Project.UIScript
{
    using selneRo.Project.Assets.Scripts.GameStates;
    using PlayerUIManager;
    using selneRo.Project.Assets.Scripts.DataManager;
    using selneRo;
    using cybeZo;
    public class PlayerView : GameBaseState
    {
        public override GameState StateType
        {
            get { return GameState.PLAYER_INFO_VIEW; }
        }

        public override void OnEnter(GameState lastState)
        {
            PlayerUIManager.UIManager.Instance.GetPanel<PlayerInfoPanel>(UIPrefabManager.UIDefine["PlayerInfoPanel"], true).Show();
        }

        public override void OnExit(GameState nextState)
        {
            base.OnExit(nextState);
            // The panel is hidden after the base hook, whatever the next state is.
            PlayerUIManager.UIManager.Instance.GetPanel<PlayerInfoPanel>(UIPrefabManager.UIDefine["PlayerInfoPanel"], true).Hide();
        }
    }
}
