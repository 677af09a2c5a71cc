using PlayerUIManager;
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.UIScript;

/// <summary>
/// Spectating state: it shows ObMainPanel while OB_VIEW is active and hides it again on exit. The watched game's
/// battle, once its combat server announces it, is entered as a match's is.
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
        LevelInfoManager.GetInstance().InCombatSever.AddListener(_NotifyInCombatSever);
    }

    public override void OnExit(GameState nextState)
    {
        LevelInfoManager.GetInstance().InCombatSever.RemoveListener(_NotifyInCombatSever);
        // The exit fetches the panel with the same prefab key as the entry, so both calls reach
        // the same panel.
        PlayerUIManager.UIManager.Instance.GetPanel<ObMainPanel>(UIPrefabManager.UIDefine["ObPanelPrefab"], true).Hide();
    }

    private void _NotifyInCombatSever(bool cur, bool last)
    {
        if (cur)
        {
            GameStateManager.GetInstance().ChangeState(GameState.Hall);
            GameStateManager.GetInstance().ChangeState(GameState.Combat);
        }
    }
}
