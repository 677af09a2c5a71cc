/*
 * Copies its enabled flag from an optional XDataLanMode component before base initialization, and
 * switches the game state to the main interface when clicked.
 */
using selneRo.Project.Assets.Scripts.GameStates;
using UnityEngine;
using selneRo.Project.UIScript;
using cybeZo;
using selneRo.GameLogic;

public class LanMode : NGUIBasePanel
{
    void Awake()
    {
        var xData = GetComponent<XDataLanMode>();
        if (null != xData)
        {
            this.enabled = xData.enabled;
        }
        base.Awake();
    }

    void OnClick()
    {
        TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.MainInterface);
    }
}
