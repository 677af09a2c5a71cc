/*
 * Game state for the chip store: entering fetches the chip exchange panel through the UI manager
 * extension and shows it, and leaving runs the base exit and then hides the same panel.
 */
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.UIScript;

namespace Assets.GameScripts.UIScript.Common.GameStates
{
    public class ChipStoreView : GameBaseState
    {
        public override selneRo.Project.Assets.Scripts.GameStates.GameState StateType
        {
            get { return GameState.ChipStore; }
        }

        public override void OnEnter(selneRo.Project.Assets.Scripts.GameStates.GameState lastState)
        {
            // Exit fetches the panel with the same key and arguments as this call.
            PlayerUIManager.UIManagerFuncExtensions.GetPanel<ChipExchangePanel>(PlayerUIManager.UIManager.Instance, UIPrefabManager.UIDefine["ChipExchangePanel"], true).Show();
        }

        public override void OnExit(GameState nextState)
        {
            base.OnExit(nextState);
            PlayerUIManager.UIManagerFuncExtensions.GetPanel<ChipExchangePanel>(PlayerUIManager.UIManager.Instance, UIPrefabManager.UIDefine["ChipExchangePanel"], true).Hide();
        }
    }//ChipStoreView
}
