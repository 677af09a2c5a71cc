using PlayerUIManager;
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.UIScript;

/// <summary>
/// Spectating state: it shows ObMainPanel while OB_VIEW is active and hides it again on exit.
/// </summary>
public class ObserverView : GameBaseState
{
    public override GameState StateType
    {
        get { return GameState.OB_VIEW; }
    }

    public override void OnEnter(GameState lastState)
    {
        PlayerUIManager.UIManager.Instance.GetPanel<ObMainPanel>(UIPrefabManager.UIDefine["ObPanelPrefab"], true).Show();
    }

    public override void OnExit(GameState nextState)
    {
        // The exit fetches the panel with the same prefab key as the entry, so both calls reach
        // the same panel.
        PlayerUIManager.UIManager.Instance.GetPanel<ObMainPanel>(UIPrefabManager.UIDefine["ObPanelPrefab"], true).Hide();
    }
}
