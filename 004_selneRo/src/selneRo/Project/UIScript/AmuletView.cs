/*
 * Game state for the amulet screen: entering shows the amulet panel fetched from the UI manager by
 * its prefab key, and leaving runs the base exit first and then hides that panel.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.UIScript;
using PlayerUIManager;
namespace selneRo.Project.UIScript
{
    public class AmuletView : GameBaseState
    {
        public override GameState StateType
        {
            get { return GameState.PlayerAmulet; }
        }

        public override void OnEnter(GameState lastState)
        {
            PlayerUIManager.UIManager.Instance.GetPanel<AmuletPanel>(UIPrefabManager.UIDefine["AmuletPanelPrefab"], true).Show();
        }

        public override void OnExit(GameState nextState)
        {
            base.OnExit(nextState);
            PlayerUIManager.UIManager.Instance.GetPanel<AmuletPanel>(UIPrefabManager.UIDefine["AmuletPanelPrefab"], true).Hide();
        }
    }
}
