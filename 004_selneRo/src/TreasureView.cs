using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.UIScript;
using cybeZo;

/// <summary>
/// Gacha state: it shows the treasure page (TreasurePanel, whose return goes back to the hall).
/// </summary>
public class TreasureView : GameBaseState
{
    private TreasurePanel mPanel;

    public override GameState StateType
    {
        get { return GameState.GACHA_VIEW; }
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
        // The page is no NGUIBasePanel: it is made once under the UI root's anchor.
        if (mPanel == null)
        {
            GameObject anchor = GameObject.Find("UI Root (2D)/Camera/Anchor");
            mPanel = NGUITools.AddChild(anchor, (GameObject)FS.LoadUI(UIPrefabManager.UIDefine["TreasurePrefab"], typeof(GameObject))).GetComponent<TreasurePanel>();
        }
        mPanel.Show();
    }

    public override void OnExit(GameState nextState)
    {
        base.OnExit(nextState);
        if (mPanel != null)
        {
            mPanel.HideImmediately();
        }
        if (nextState == GameState.HALL_VIEW)
        {
        }
    }
}
