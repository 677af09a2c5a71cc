/*
 * Custom-room state for CUSTOMROOM_VIEW. Entry shows CustomRoomPanel from its prefab key, and exit
 * looks the panel up by type and hides it.
 */
using PlayerUIManager;
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;

namespace selneRo.Project.UIScript
{
    public class CustomRoomView : GameBaseState
    {
        /// <summary>
        /// 状态类型
        /// </summary>
        public override GameState StateType
        {
            get { return GameState.CUSTOMROOM_VIEW; }
        }

        /// <summary>
        /// 进入状态之后
        /// </summary>
        /// <param name="lastState"></param>
        public override void OnEnter(GameState lastState)
        {
            PlayerUIManager.UIManager.Instance.GetPanel<CustomRoomPanel>(UIPrefabManager.UIDefine["CustomRoomPanelPrb"], true).Show();
        }

        /// <summary>
        /// 退出状态之后
        /// </summary>
        /// <param name="nextState"></param>
        public override void OnExit(GameState nextState)
        {
            // The lookup by type can return null, and a null result simply skips the hide.
            CustomRoomPanel Panel = PlayerUIManager.UIManager.Instance.GetPanelWithType<CustomRoomPanel>();
            if (Panel != null)
            {
                Panel.Hide();
            }
        }
    }
}
