/*
 * Game state for league. Entering shows the LeaguePanel registered under the "LeagueMenuPanel"
 * key, and leaving hides it.
 */
using PlayerUIManager;
using UnityEngine;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using cybeZo;

public class LeagueView : GameBaseState
{
    public LeagueView()
    {
    }

    public override GameState StateType
    {
        get
        {
            return GameState.league;
        }
    }
    //进入
    public override void OnEnter(GameState lastState)
    {
        PlayerUIManager.UIManager.Instance.GetPanel<LeaguePanel>(UIPrefabManager.UIDefine["LeagueMenuPanel"], true).Show();
    }

    //退出
    public override void OnExit(GameState nextState)
    {
        // Unlike most views here, this does not call base.OnExit, which is empty in GameBaseState
        // anyway.
        PlayerUIManager.UIManager.Instance.GetPanel<LeaguePanel>(UIPrefabManager.UIDefine["LeagueMenuPanel"], true).Hide();
    }
}
