/*
 * Room-creation state for CREATEROOM_VIEW. On entry it shows CreateRoomPanel and asks the friend
 * system for a fresh friend list. On exit it hides the panel if one is found.
 */
using PlayerUIManager;
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameLogic.FriendSystem;
using selneRo.Project.Assets.Scripts.GameStates;

namespace selneRo.Project.UIScript
{
    public class CreateRoomView : GameBaseState
    {
        /// <summary>
        /// 状态类型
        /// </summary>
        public override GameState StateType
        {
            get { return GameState.CREATEROOM_VIEW; }
        }

        /// <summary>
        /// 进入状态之后
        /// </summary>
        /// <param name="lastState"></param>
        public override void OnEnter(GameState lastState)
        {
            PlayerUIManager.UIManager.Instance.GetPanel<CreateRoomPanel>(UIPrefabManager.UIDefine["CreateRoomPanelPrb"], true).Show();
            // The friend list is requested again each time this state is entered.
            FriendSystem.Instance.RequestNewFriendDataList();//刷新好友列表
        }

        /// <summary>
        /// 退出状态之后
        /// </summary>
        /// <param name="nextState"></param>
        public override void OnExit(GameState nextState)
        {
            // GetPanelWithType only looks up a panel by type, so the result can be null; in that
            // case exit hides nothing.
            CreateRoomPanel Panel = PlayerUIManager.UIManager.Instance.GetPanelWithType<CreateRoomPanel>();
            if (Panel != null)
            {
                Panel.Hide();
            }
        }
    }
}
