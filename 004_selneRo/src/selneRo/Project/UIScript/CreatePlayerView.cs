/*
 * Game state for player creation: entering shows the newcomer creation panel, and leaving runs the
 * base exit and hides that panel only when it exists and is showing.
 */
using UnityEngine;

using selneRo.Project.Assets.Scripts;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.DataManager;
using PlayerUIManager;

namespace selneRo.Project.UIScript
{
    public class CreatePlayerView : GameBaseState
    {
        public override GameState StateType
        {
            get { return GameState.Create_Player; }
        }

        public override void OnEnter(GameState lastState)
        {
            UIManager.Instance.GetPanel<CreateNewComerPanel>(UIPrefabManager.UIDefine["CreateNewComerPanel"], true).Show();
		}

        public override void OnExit(GameState nextState)
        {
            base.OnExit(nextState);
            CreateNewComerPanel panel = UIManager.Instance.GetPanel<CreateNewComerPanel>(UIPrefabManager.UIDefine["CreateNewComerPanel"], true);
            // Hide is skipped when the lookup gave null or the panel is already hidden.
            if (panel != null && panel.IsShow)
            {
                panel.Hide();
            }
        }
    }
}
