/*
 * Talent screen state for TALENT_VIEW. Entry shows the TalentPanel prefab named by the
 * "TalentPanel" key. Exit runs the base exit hook first and then hides that same panel, so the
 * panel is visible only while this state is current.
 */
using PlayerUIManager;
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.UIScript;

public class TalentView : GameBaseState
{
    public override GameState StateType
    {
        get { return GameState.TALENT_VIEW; }
    }

    public override void OnPreEnter(GameState lastState)
    {
        base.OnPreEnter(lastState);
        if (lastState == GameState.HALL_VIEW)
        {
        }
    }

    public override void OnEnter(GameState lastState)
    {
        PlayerUIManager.UIManager.Instance.GetPanel<TalentPanel>(UIPrefabManager.UIDefine["TalentPanel"], true).Show();
    }

    public override void OnExit(GameState nextState)
    {
        base.OnExit(nextState);
        if (nextState == GameState.HALL_VIEW)
        {
        }
        // The panel is hidden after the base hook on every exit, whatever the next state is.
        PlayerUIManager.UIManager.Instance.GetPanel<TalentPanel>(UIPrefabManager.UIDefine["TalentPanel"], true).Hide();
    }
}
