/*
 * Game state for MsgInvite, shown as the MsgInvitePanel under the "MsgInvitePrefab" key. Entering
 * shows the panel. Leaving runs the base OnExit and then hides it.
 */
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.Project.UIScript
{
    public class MsgInviteView : GameBaseState
    {
        public MsgInviteView()
        {
        }

        public override GameState StateType
        {
            get
            {
                return GameState.MsgInvite;
            }
        }

        public override void OnPreEnter(GameState lastState)
        {
            base.OnPreEnter(lastState);

            switch (lastState)
            {
                case GameState.hall:
                case GameState.honor:
                case GameState.store:
                case GameState.chat:
                case GameState.pvp:
                    break;
            }
        }

        //进入
        public override void OnEnter(GameState lastState)
        {
            // When coming from mail, MenuPanel.OnExitState is called here because neither
            // HallView's exit toward mail nor MessageView calls it. The menu panel is fetched with
            // an empty prefab name.
            if (lastState == GameState.mail)
            {
                PlayerUIManager.UIManager.Instance.GetPanel<MenuPanel>(string.Empty, true).OnExitState();
            }
            PlayerUIManager.UIManager.Instance.GetPanel<MsgInvitePanel>(UIPrefabManager.UIDefine["MsgInvitePrefab"], true).Show();
        }

        //退出
        public override void OnExit(GameState nextState)
        {
            base.OnExit(nextState);
            // The panel is hidden before the switch, for whichever state comes next.
            PlayerUIManager.UIManager.Instance.GetPanel<MsgInvitePanel>(UIPrefabManager.UIDefine["MsgInvitePrefab"], true).Hide();
            switch (nextState)
            {
                case GameState.hall:
                    break;
                case GameState.honor:
                    break;
            }
        }
    }
}
