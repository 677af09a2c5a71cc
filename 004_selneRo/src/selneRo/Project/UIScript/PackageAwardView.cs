/*
 * Package state for PACKAGE_VIEW. Entry shows PackageMenuPanel. Exit runs the base hook and then
 * hides both the settings panel and the package panel.
 */
namespace selneRo.Project.UIScript
{
    using PlayerUIManager;
    using UnityEngine;
    using selneRo.Project.Assets.Scripts.DataManager;
    using selneRo.Project.Assets.Scripts.GameStates;

    public class PackageAwardView : GameBaseState
    {
        public override GameState StateType
        {
            get
            {
                return GameState.PACKAGE_VIEW;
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
			PlayerUIManager.UIManager.Instance.GetPanel<PackageMenuPanel>(UIPrefabManager.UIDefine["PackageMenuPanel"], true).Show();
        }

        public override void OnExit(GameState nextState)
        {
            base.OnExit(nextState);
            if (nextState == GameState.HALL_VIEW)
            {
            }
            else if (nextState == GameState.HERO_VIEW)
            {
            }
			// The settings panel uses the same "SettingMainPanel" key as SuggestView, so a
			// settings panel shown over the package screen closes with it.
			PlayerUIManager.UIManager.Instance.GetPanel<SettingMenuPanel>(UIPrefabManager.UIDefine["SettingMainPanel"], true).Hide();
            // Both hides run on every exit, whether the next state is HALL_VIEW, HERO_VIEW or any
            // other.
            PlayerUIManager.UIManager.Instance.GetPanel<PackageMenuPanel>(UIPrefabManager.UIDefine["PackageMenuPanel"], true).Hide();
        }
    }
}
