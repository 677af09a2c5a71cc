/*
 * Game state for everydaytask. Entering shows the EverydayTaskPanel found under the "TaskPanel"
 * key of UIPrefabManager.UIDefine, and leaving hides that same panel.
 */
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.DataManager;

namespace Assets.GameScripts.UIScript.Common.GameStates
{
    public class EverydayTaskView : GameBaseState
    {
        public EverydayTaskView()
        {
        }

        public override GameState StateType
        {
            get
            {
                return GameState.everydaytask;
            }
        }

        //进入
        public override void OnEnter(GameState lastState)
        {
            PlayerUIManager.UIManager.Instance.GetPanel<EverydayTaskPanel>(UIPrefabManager.UIDefine["TaskPanel"], true).Show();
        }

        //退出
        public override void OnExit(GameState nextState)
        {
            base.OnExit(nextState);
            // The base OnExit runs first and is empty in GameBaseState, so hiding the panel is the
            // only effect of leaving.
            PlayerUIManager.UIManager.Instance.GetPanel<EverydayTaskPanel>(UIPrefabManager.UIDefine["TaskPanel"], true).Hide();
        }
    }
}
