/*
 * Mode-choice state for CHOSE_MODE_VIEW. Entry shows ModePanel from the "ModePrefab" key, and exit
 * runs the base exit hook before hiding that panel.
 */
using PlayerUIManager;
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;

namespace selneRo.Project.UIScript
{
    public class PVPModeView : GameBaseState
    {
        public override GameState StateType
        {
            get { return GameState.CHOSE_MODE_VIEW; }
        }

        public override void OnPreEnter(GameState lastState)
        {
            // The base pre-entry hook runs first, before any work specific to this state.
            base.OnPreEnter(lastState);
            if (lastState == GameState.HALL_VIEW)
            {
            }
        }

        public override void OnEnter(GameState lastState)
        {
			PlayerUIManager.UIManager.Instance.GetPanel<ModePanel>(UIPrefabManager.UIDefine["ModePrefab"], true).Show();
        }

        public override void OnExit(GameState nextState)
        {
            base.OnExit(nextState);
            if (nextState == GameState.HALL_VIEW)
            {
            }
            // The panel is hidden on every exit, whatever the next state is.
            PlayerUIManager.UIManager.Instance.GetPanel<ModePanel>(UIPrefabManager.UIDefine["ModePrefab"], true).Hide();
        }
    }
}
