/*
 * Game state for matchWait. OnEnter and OnExit are overridden as empty, so the transition itself
 * shows or hides no panel.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.GameStates;

namespace selneRo.Project.UIScript
{
    public class MatchWaitView : GameBaseState
    {
        public MatchWaitView()
        {
        }

        public override GameState StateType
        {
            get
            {
                return GameState.matchWait;
            }
        }

        //进入
        public override void OnEnter(GameState lastState)
        {
        }

        //退出
        public override void OnExit(GameState nextState)
        {
        }
    }
}
