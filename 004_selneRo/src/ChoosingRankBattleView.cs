/*
 * Game state reporting GameState.choosingRankBattle; it shows no panel and does not call the base
 * hooks.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.UIScript;

public class ChoosingRankBattleView : GameBaseState
{
    public override GameState StateType
    {
        // Enter and exit do nothing.
        get { return GameState.choosingRankBattle; }
    }

    public override void OnEnter(GameState lastState)
    {
    }

    public override void OnExit(GameState nextState)
    {
    }
}
