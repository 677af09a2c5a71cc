/*
 * State for PVEVIEW that shows PVERoomPanel on entry and hides it on exit, after the base exit
 * hook. PVENewView reports the same state type with a different panel.
 */
namespace selneRo.Project.UIScript
{
    using PlayerUIManager;
    using selneRo.Project.Assets.Scripts.DataManager;
    using selneRo.Project.Assets.Scripts.GameStates;

    public class PVEView : GameBaseState
    {
        public override GameState StateType
        {
            get
            {
                return GameState.PVEVIEW;
            }
        }

        public override void OnEnter(GameState lastState)
        {
            // Entry does not call the base OnEnter; it only shows the panel.
            PlayerUIManager.UIManager.Instance.GetPanel<PVERoomPanel>(UIPrefabManager.UIDefine["PVERoomPrefab"], true).Show();
        }

        public override void OnExit(GameState nextState)
        {
            base.OnExit(nextState);
            PlayerUIManager.UIManager.Instance.GetPanel<PVERoomPanel>(UIPrefabManager.UIDefine["PVERoomPrefab"], true).Hide();
        }
	}
}
