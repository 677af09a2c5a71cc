/*
 * Game state for missionReward. Entering does nothing, and leaving only calls the base OnExit,
 * which is empty, so no panel is touched.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.GameStates;

namespace selneRo.Project.UIScript
{
    public class MissionRewardView : GameBaseState
    {
        public MissionRewardView()
        {
        }

        public override GameState StateType
        {
            get
            {
                return GameState.missionReward;
            }
        }

        //进入
        public override void OnEnter(GameState lastState)
        {
        }

        //退出
        public override void OnExit(GameState nextState)
        {
            base.OnExit(nextState);
        }
    }
}
