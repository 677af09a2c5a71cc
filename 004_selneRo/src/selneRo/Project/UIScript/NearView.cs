/*
 * Game state for lan. Entering shows the LanMainPanel under the "LocalPrefab" key, and leaving
 * hides it.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.Project.UIScript
{
    public class NearView : GameBaseState
    {
        public NearView()
        {
        }

        public override GameState StateType
        {
            get
            {
                return GameState.lan;
            }
        }

        //进入
        public override void OnEnter(GameState lastState)
        {
            PlayerUIManager.UIManager.Instance.GetPanel<LanMainPanel>(UIPrefabManager.UIDefine["LocalPrefab"], true).Show();
        }

        //退出
        public override void OnExit(GameState nextState)
        {
            base.OnExit(nextState);
            // On exit, the same panel type is fetched with an empty prefab name instead of the
            // UIDefine key used on entry.
            PlayerUIManager.UIManager.Instance.GetPanel<LanMainPanel>(string.Empty, true).Hide();
        }
    }
}
