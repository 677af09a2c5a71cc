using selneRo.Project.Assets.Scripts.GameStates;
using UnityEngine;
using selneRo.Project.UIScript;
using selneRoService.Account;
using evvaRa.UI;
using galvaTra.Game;
using cybeZo;
using selneRo.GameLogic;
using selneRo.GameLogic.Hero.UnitAM.SkillAM;
using selneRo.GameLogic.Hero.UnitAM.BuffAM;
using selneRo.GameLogic.Hero.UnitAM.ProAdjustAM;
using selneRo.GameLogic.Hero.UnitAM;
using selneRo.GameLogic.Hero.VehicleAM;
using selneRo.GameLogic.Hero.UnitAM.EventAM;
using selneRo.GameLogic.Include;
using selneRo.GameLogic.Hero;

/// <summary>
/// Button that leaves LAN mode and returns to the main interface state.
/// </summary>
public class LanMode : NGUIBasePanel
{
    void Awake()
    {
        var xData = GetComponent<XDataLanMode>();
        if (null != xData)
        {
            this.enabled = xData.enabled;
        }
        // Unlike the other panels, the enabled flag is applied before base.Awake runs.
        base.Awake();
    }

    void OnClick()
    {
        TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.MainInterface);
    }
}
