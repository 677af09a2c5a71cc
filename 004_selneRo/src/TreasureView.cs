using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.UIScript;
using cybeZo;

/// <summary>
/// Gacha state; it opens no panel and only runs the base hooks.
/// </summary>
public class TreasureView : GameBaseState
{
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

    }

    public override void OnExit(GameState nextState)
    {
        base.OnExit(nextState);
        if (nextState == GameState.HALL_VIEW)
        {
        }
    }
}
