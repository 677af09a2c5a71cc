/*
 * Game state for honor. Entering shows the RankMainPanel under the "RankMainPrefab" key, and
 * leaving always hides it. When the next state is MsgInvite, leaving also hides a HonorPanel if
 * one is found.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.DataManager;
using cybeZo;

namespace selneRo.Project.UIScript
{
    public class HonorView : GameBaseState
    {
        public HonorView()
        {

        }

        public override GameState StateType
        {
            get
            {
                return GameState.honor;
            }
        }

        public override void OnPreEnter(GameState lastState)
        {
            base.OnPreEnter(lastState);

            switch (lastState)
            {
                case GameState.hall:
                    break;
            }
        }

        //进入
        public override void OnEnter(GameState lastState)
        {
			PlayerUIManager.UIManager.Instance.GetPanel<RankMainPanel>(UIPrefabManager.UIDefine["RankMainPrefab"], true).Show();
        }

        //退出
        public override void OnExit(GameState nextState)
        {
            base.OnExit(nextState);

            switch (nextState)
            {
                case GameState.hall:
                    break;
                case GameState.MsgInvite:
                    // The HonorPanel is fetched by type rather than by a prefab key, and it is
                    // hidden only when the lookup returns a panel.
                    HonorPanel panel = PlayerUIManager.UIManager.Instance.GetPanelWithType<HonorPanel>();
                    if (panel)
                    {
                        panel.Hide();
                    }
                    break;
                
            }
			// Runs after the switch for every next state, MsgInvite included.
			PlayerUIManager.UIManager.Instance.GetPanel<RankMainPanel>(UIPrefabManager.UIDefine["RankMainPrefab"], true).Hide();
        }
    }
}
