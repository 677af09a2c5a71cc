/*
 * Friends state for FRIEND_VIEW. Entry shows FriendsPanel. Exit runs the base hook, closes a
 * GroupModePanel when the next state is HERO_VIEW, and hides FriendsPanel in every case.
 */
namespace selneRo.Project.UIScript
{
    using PlayerUIManager;
    using UnityEngine;
    using selneRo.Project.Assets.Scripts.DataManager;
    using selneRo.Project.Assets.Scripts.GameStates;

    public class SocialView : GameBaseState
    {
        public override GameState StateType
        {
            get { return GameState.FRIEND_VIEW; }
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
			PlayerUIManager.UIManager.Instance.GetPanel<FriendsPanel>(UIPrefabManager.UIDefine["FriendsPrefab"], true).Show();
		}

        public override void OnExit(GameState nextState)
        {
            base.OnExit(nextState);
            if (nextState == GameState.HALL_VIEW)
            {
            }
            else if (nextState == GameState.GROUP_VIEW)
            {
            }
            else if(nextState == GameState.HERO_VIEW)
            {
                // Only the HERO_VIEW branch touches GroupModePanel; it is looked up by type and
                // hidden if found.
                GroupModePanel panel = PlayerUIManager.UIManager.Instance.GetPanelWithType<GroupModePanel>();
                if (panel)
                    panel.Hide();
            }
			// FriendsPanel is hidden after the branch, whatever the next state is.
			PlayerUIManager.UIManager.Instance.GetPanel<FriendsPanel>(UIPrefabManager.UIDefine["FriendsPrefab"], true).Hide();
		}
    }
}
