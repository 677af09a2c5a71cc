/*
 * State for PVEVIEW that shows the PVEPanel prefab on entry and hides it on exit, after the base
 * exit hook. PVEView reports the same state type but uses the PVE room panel instead.
 */
namespace selneRo.Project.UIScript
{
    using PlayerUIManager;
    using selneRo.Project.Assets.Scripts.DataManager;
    using selneRo.Project.Assets.Scripts.GameStates;

    public class PVENewView : GameBaseState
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
            PlayerUIManager.UIManager.Instance.GetPanel<PVEPanel>(UIPrefabManager.UIDefine["PVEPrefab"], true).Show();
		}

        public override void OnExit(GameState nextState)
        {
            base.OnExit(nextState);
            PlayerUIManager.UIManager.Instance.GetPanel<PVEPanel>(UIPrefabManager.UIDefine["PVEPrefab"], true).Hide();
        }
	}
}
