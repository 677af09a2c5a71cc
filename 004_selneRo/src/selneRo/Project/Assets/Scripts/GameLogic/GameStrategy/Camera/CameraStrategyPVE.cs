using UnityEngine;
using cybeZo;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;

namespace selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.Camera
{
    /// <summary>
    /// The camera of the test levels: the main camera keeps to the player's main hero, at the
    /// offset it had from the hero when the hero was first found.
    /// </summary>
    public class CameraStrategyPVE : MonoBehaviour
    {
        private bool m_bHasOffset = false;
        private Vector3 m_Offset = Vector3.zero;

        void LateUpdate()
        {
            UnityEngine.Camera cam = UnityEngine.Camera.main;
            if (cam == null)
                return;
            DynamicCharactor hero = DynamicCharactorMgr.Instance.FindCharactor(TSingleton<LevelInfoManager>.GetInstance().GetMainHeroID());
            if (hero == null || hero.transform == null)
                return;
            if (!m_bHasOffset)
            {
                m_Offset = cam.transform.position - hero.transform.position;
                m_bHasOffset = true;
            }
            cam.transform.position = hero.transform.position + m_Offset;
        }
    }
}
