/*
 * Game state for groupInvite. Entering shows the GroupInvitePanel under the "GroupInvitePrefab"
 * key. Leaving runs the empty base OnExit and then hides that panel.
 */
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.Project.UIScript
{
    public class GroupInviteView : GameBaseState
    {
        public GroupInviteView()
        {
        }

        public override GameState StateType
        {
            get
            {
                return GameState.groupInvite;
            }
        }

        //进入
        public override void OnEnter(GameState lastState)
        {
            // The panel is shown whichever state came before.
            PlayerUIManager.UIManager.Instance.GetPanel<GroupInvitePanel>(UIPrefabManager.UIDefine["GroupInvitePrefab"], true).Show();
        }

        //退出
        public override void OnExit(GameState nextState)
        {
            base.OnExit(nextState);
            PlayerUIManager.UIManager.Instance.GetPanel<GroupInvitePanel>(UIPrefabManager.UIDefine["GroupInvitePrefab"], true).Hide();
        }
    }
}
