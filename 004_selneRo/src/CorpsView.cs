/*
 * Game state for the corps screen: entering shows the corps panel fetched from the UI manager by
 * its prefab key, and leaving hides it without calling the base exit.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.UIScript;
using PlayerUIManager;

public class CorpsView : GameBaseState
{
    public override GameState StateType
    {
        get { return GameState.Corps; }
    }

    public override void OnEnter(GameState lastState)
    {
        UIManager.Instance.GetPanel<CorpsPanel>(UIPrefabManager.UIDefine["CorpsPanelPrefab"], true).Show();
    }

    public override void OnExit(GameState nextState)
    {
        UIManager.Instance.GetPanel<CorpsPanel>(UIPrefabManager.UIDefine["CorpsPanelPrefab"], true).Hide();
    }
}
