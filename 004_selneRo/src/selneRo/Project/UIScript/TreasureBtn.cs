using UnityEngine;
using selneRo.GameLogic.Others.PackageSystem;
using selneRo.GameLogic.Others.GemSystem;
using selneRo.GameLogic.Others;
using cybeZo;
using selneRo.GameLogic.UILogic;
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
