using UnityEngine;
using selneRo.Project.Assets.Scripts.Metadata;
using xGame.GameLogic.Others.PackageSystem;
using xGame.GameLogic.AuchenSys;
using xGame.GameLogic.Others.GemSystem;
using xGame.GameLogic.Others;
using xGame.GameLogic.Activity;
using cybeZo;
using xGame.GameLogic.UILogic;
using xGame.GameLogic.City;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.Project.UIScript
{
    public class TreasureBtn : MonoBehaviour
    {
        /// <summary>
        /// Click handler kept so the button has a target; the click has no effect.
        /// </summary>
        void OnClick()
        {
            OnClickTreasure();
        }

        void OnClickTreasure()
        {
        }
    }
}
