using UnityEngine;

namespace selneRo.Project.Assets.Scripts.Utility
{
    /// <summary>
    /// Sits on the camera root and, while enabled, keeps it on BindRoot: the transform of the hero the
    /// player controls. Reset binds to the current hero again and puts the root on it at once.
    /// </summary>
    public class BindController : MonoBehaviour
    {
        public Transform BindRoot = null;

        public void Reset()
        {
            BindRoot = null;
            BvEventProcess process = BvEventProcess.Instance;
            if (process != null && process.CurActiveHero != null)
            {
                BindRoot = process.CurActiveHero.transform;
            }
            if (BindRoot != null)
            {
                transform.position = BindRoot.position;
            }
        }

        void LateUpdate()
        {
            if (BindRoot == null)
            {
                Reset();
                return;
            }
            transform.position = BindRoot.position;
        }
    }
}
