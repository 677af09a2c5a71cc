using UnityEngine;
using selneRo.Project.Assets.Scripts.Metadata;
using selneRo.GameLogic.Others.PackageSystem;
using selneRo.GameLogic.AuchenSys;
using selneRo.GameLogic.Others.GemSystem;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.Activity;
using cybeZo;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.City;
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
