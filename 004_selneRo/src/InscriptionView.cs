/*
 * Game state for runestone, shown as the GemMainPanel. GameStateManager calls OnPreEnter after the
 * previous state's OnExit and before OnEnter, which shows the panel. OnExit hides the panel
 * whatever state follows.
 */
using UnityEngine;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.DataManager;

public class InscriptionView : GameBaseState
{
    public InscriptionView()
    {
    }

    public override GameState StateType
    {
        get
        {
            return GameState.runestone;
        }
    }

    public override void OnPreEnter(GameState lastState)
    {
        base.OnPreEnter(lastState);
        // Coming from the hall, HallView.OnExit has already called MenuPanel.OnExitState, so the
        // call is skipped here. From any other state it is called, but only if a MenuPanel exists.
        switch (lastState)
        {
            case GameState.hall:
                break;
            default:
                if (null != PlayerUIManager.UIManager.Instance.GetPanelWithType<MenuPanel>())
                {
                    PlayerUIManager.UIManager.Instance.GetPanel<MenuPanel>().OnExitState();
                }
                break;
        }
    }
    //进入
    public override void OnEnter(GameState lastState)
    {
        PlayerUIManager.UIManager.Instance.GetPanel<GemMainPanel>(UIPrefabManager.UIDefine["GemMainPanel"], true).Show();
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
                break;
            default:
                break;
        }
        PlayerUIManager.UIManager.Instance.GetPanel<GemMainPanel>(UIPrefabManager.UIDefine["GemMainPanel"], true).Hide();
    }
}
