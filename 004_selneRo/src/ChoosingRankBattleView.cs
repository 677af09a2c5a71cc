using UnityEngine;
using selneRo.Project.Assets.Scripts;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.UIScript;

public class ChoosingRankBattleView : GameBaseState
{
    public override GameState StateType
    {
        // Reports PlayerAmulet, the same state type as AmuletView, and enter and exit do nothing.
        get { return GameState.PlayerAmulet; }
    }

    public override void OnEnter(GameState lastState)
    {
    }

    public override void OnExit(GameState nextState)
    {
    }
}
