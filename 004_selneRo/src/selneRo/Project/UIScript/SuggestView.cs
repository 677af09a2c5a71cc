/*
 * Settings state for SETUP_VIEW. Entry shows SettingMenuPanel from the "SettingMainPanel" key;
 * exit runs the base hook and hides it again. PackageAwardView hides the same panel when it exits.
 */
namespace selneRo.Project.UIScript
{
    using PlayerUIManager;
    using selneRo.Project.Assets.Scripts.DataManager;
    using selneRo.Project.Assets.Scripts.GameStates;

    public class SuggestView : GameBaseState
    {
        public override GameState StateType
        {
            get
            {
                return GameState.SETUP_VIEW;
            }
        }

        public override void OnPreEnter(GameState lastState)
        {
            base.OnPreEnter(lastState);
            if (lastState == GameState.HALL_VIEW)
            {
                
            }
        }

        public override void OnEnter(GameState lastState)
        {
			PlayerUIManager.UIManager.Instance.GetPanel<SettingMenuPanel>(UIPrefabManager.UIDefine["SettingMainPanel"], true).Show();
        }

        public override void OnExit(GameState nextState)
        {
            base.OnExit(nextState);
            if (nextState == GameState.HALL_VIEW)
            {

            }
			// The panel is hidden on every exit, whatever the next state is.
			PlayerUIManager.UIManager.Instance.GetPanel<SettingMenuPanel>(UIPrefabManager.UIDefine["SettingMainPanel"], true).Hide();
        }
    }
}
