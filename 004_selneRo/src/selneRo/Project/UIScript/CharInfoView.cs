/*
 * Game state for the character info screen: entering shows the main info panel. Leaving hides any
 * chat or nationality selection panel the UI manager returns by type, then hides the main panel.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using PlayerUIManager;

namespace selneRo.Project.UIScript
{
    public class CharInfoView : GameBaseState
    {
        public override GameState StateType
        {
            get { return GameState.CharInfo; }
        }

        public override void OnEnter(GameState lastState)
        {
            UIManager.Instance.GetPanel<CharInfoMainPanel>(UIPrefabManager.UIDefine["CharInfoMainPrefab"], true).Show();
        }

        public override void OnExit(GameState nextState)
        {
            
            // A null result from the lookup is skipped, and the main panel is hidden last.
            NGUIBasePanel panel = UIManager.Instance.GetPanelWithType<ChatPanel>();
            if(panel)
            {
                panel.Hide();
            }
            panel = UIManager.Instance.GetPanelWithType<SelectNationalityPanel>();
            if (panel)
            {
                panel.Hide();
            }
            UIManager.Instance.GetPanel<CharInfoMainPanel>(UIPrefabManager.UIDefine["CharInfoMainPrefab"], true).Hide();
        }
    }
}
