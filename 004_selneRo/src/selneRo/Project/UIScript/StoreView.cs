/*
 * Store state for STORE_VIEW. Entry shows StoreMenuPanel. When pre-entry comes from anywhere but
 * the hall, an existing MenuPanel is told to leave its state. Exit hides the store menu and any
 * StoreAvatarPanel that is showing.
 */
namespace selneRo.Project.UIScript
{
    using PlayerUIManager;
    using UnityEngine;
    using selneRo.Project.Assets.Scripts.DataManager;
    using selneRo.Project.Assets.Scripts.GameStates;

    public class StoreView : GameBaseState
    {
        public override GameState StateType
        {
            get
            {
                return GameState.STORE_VIEW;
            }
        }

        public override void OnPreEnter(GameState lastState)
        {
            base.OnPreEnter(lastState);
            if (lastState == GameState.HALL_VIEW)
            {
            }
            else if(PlayerUIManager.UIManager.Instance.GetPanelWithType<MenuPanel>() != null)
            {
                PlayerUIManager.UIManager.Instance.GetPanel<MenuPanel>().OnExitState();
            }
        }

        public override void OnEnter(GameState lastState)
        {
			PlayerUIManager.UIManager.Instance.GetPanel<StoreMenuPanel>(UIPrefabManager.UIDefine["StoreMainPanel"], true).Show();
        }

        public override void OnExit(GameState nextState)
        {
            base.OnExit(nextState);
            if (nextState == GameState.HALL_VIEW)
            {
            }
			PlayerUIManager.UIManager.Instance.GetPanel<StoreMenuPanel>(UIPrefabManager.UIDefine["StoreMainPanel"], true).Hide();
            StoreAvatarPanel panel = PlayerUIManager.UIManager.Instance.GetPanelWithType<StoreAvatarPanel>();
            // The avatar panel is hidden only when it exists and is shown.
            if (panel && panel.IsShow)
            {
                panel.Hide();
            }
		}
	}
}
