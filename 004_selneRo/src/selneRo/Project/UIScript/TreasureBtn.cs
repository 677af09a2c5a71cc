/*
 * Button that, on NGUI's OnClick message, switches the game to the GACHA_VIEW state through
 * GameStateManager; OnClick only forwards to OnClickTreasure.
 */
using UnityEngine;
using selneRo.GameLogic.Others.PackageSystem;
using selneRo.GameLogic.Others.GemSystem;
using selneRo.GameLogic.Others;
using cybeZo;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;

namespace selneRo.Project.UIScript
{
    public class TreasureBtn : MonoBehaviour
    {
        /// <summary>
        /// Opens the treasure page.
        /// </summary>
        void OnClick()
        {
            OnClickTreasure();
        }

        void OnClickTreasure()
        {
            GameStateManager.GetInstance().ChangeState(GameState.GACHA_VIEW);
        }
    }
}
