/*
 * Room list state for ROOMLIST_VIEW. Entry shows RoomListPanel. Exit hides the room list and also
 * any InputPanel that exists.
 */
using PlayerUIManager;
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;

namespace selneRo.Project.UIScript
{
    public class RoomListView : GameBaseState
    {
        /// <summary>
        /// 状态类型
        /// </summary>
        public override GameState StateType
        {
            get { return GameState.ROOMLIST_VIEW; }
        }

        /// <summary>
        /// 进入状态之后
        /// </summary>
        /// <param name="lastState"></param>
        public override void OnEnter(GameState lastState)
        {
            PlayerUIManager.UIManager.Instance.GetPanel<RoomListPanel>(UIPrefabManager.UIDefine["RoomListPanelPrb"], true).Show();
        }

        /// <summary>
        /// 退出状态之后
        /// </summary>
        /// <param name="nextState"></param>
        public override void OnExit(GameState nextState)
        {
            // Both lookups are by type and may return null. The variable is typed as NGUIBasePanel
            // so it can hold each panel in turn.
            NGUIBasePanel Panel = PlayerUIManager.UIManager.Instance.GetPanelWithType<RoomListPanel>();
            if (Panel != null)
            {
                Panel.Hide();
            }
            // Any InputPanel that exists is hidden too, so it is not left on screen after the list
            // closes.
            Panel = PlayerUIManager.UIManager.Instance.GetPanelWithType<InputPanel>();
            if (Panel != null)
            {
                Panel.Hide();
            }
        }
    }
}
