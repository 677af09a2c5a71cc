/*
 * Game state for heroManage, shown as the HeroManagePanel. Entering from runestone or talent
 * switches the page state manager to the Rune or Talent page. Leaving always resets the page state
 * to Default before hiding the panel.
 */
using System.Text;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.DataManager;
using cybeZo;
using selneRo.GameLogic.UILogic;

namespace selneRo.Project.UIScript
{
    public class HeroManageView : GameBaseState
    {
        public HeroManageView()
        {
        }

        public override GameState StateType
        {
            get
            {
                return GameState.heroManage;
            }
        }

        //进入
        public override void OnEnter(GameState lastState)
        {
            PlayerUIManager.UIManager.Instance.GetPanel<HeroManagePanel>(UIPrefabManager.UIDefine["HeroManagePanel"], true).Show();

            // Any other previous state leaves the page state as the last OnExit set it, which is
            // Default.
            if(lastState == GameState.runestone)
            {
                TSingleton<HeroManagePageStateMgr>.GetInstance().ChangeState(HeroManagePageState.Rune);
            }
            else if (lastState == GameState.talent)
            {
                TSingleton<HeroManagePageStateMgr>.GetInstance().ChangeState(HeroManagePageState.Talent);
            }
        }

        //退出
        public override void OnExit(GameState nextState)
        {
            //默认进HallView的时候 不再进入hero助手模块
            TSingleton<HeroManagePageStateMgr>.GetInstance().ChangeState(HeroManagePageState.Default);

            // The reset to Default runs before the hide on every exit, whatever the next state.
            PlayerUIManager.UIManager.Instance.GetPanel<HeroManagePanel>(UIPrefabManager.UIDefine["HeroManagePanel"], true).Hide();
        }
    }
}
