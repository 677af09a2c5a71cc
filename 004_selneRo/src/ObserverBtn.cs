/*
 * Switches the global game state to GS_PRESENTATION when NGUI sends OnClick to this object. Awake
 * copies only the enabled flag from XDataObserverBtn.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.UIScript;

public class ObserverBtn : MonoBehaviour
{
    private void Awake()
    {
        XDataObserverBtn bind = GetComponent<XDataObserverBtn>();
        if (bind != null)
        {
            this.enabled = bind.enabled;
        }
        Init();
    }

    private void Init()
    {
    }

    private void OnClick()
    {
        cybeZo.TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.GS_PRESENTATION);
    }
}
