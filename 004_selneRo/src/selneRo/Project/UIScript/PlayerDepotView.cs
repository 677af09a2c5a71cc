/*
 * Depot state for PLAYER_DEPOT_VIEW. Entry shows PlayerDepotPanel from the "PlayerDepotPrefab"
 * key; exit runs the base exit hook and then hides the panel.
 */
namespace selneRo.Project.UIScript
{
    using selneRo.Project.Assets.Scripts.GameStates;
    using PlayerUIManager;
    using selneRo.Project.Assets.Scripts.DataManager;
    using selneRo;
    using cybeZo;
    public class PlayerDepotView : GameBaseState
    {
        public override GameState StateType
        {
            get { return GameState.PLAYER_DEPOT_VIEW; }
        }

        public override void OnEnter(GameState lastState)
        {
            PlayerUIManager.UIManager.Instance.GetPanel<PlayerDepotPanel>(UIPrefabManager.UIDefine["PlayerDepotPrefab"], true).Show();
        }

        public override void OnExit(GameState nextState)
        {
            base.OnExit(nextState);
            // The panel is hidden after the base hook, whatever the next state is.
            PlayerUIManager.UIManager.Instance.GetPanel<PlayerDepotPanel>(UIPrefabManager.UIDefine["PlayerDepotPrefab"], true).Hide();
        }
    }
}
