/*
 * Holds two float thresholds, a minimum angle and a minimum distance for the first skill move, and
 * registers its class name on Awake.
 */
using UnityEngine;
namespace selneRo.Project.UIScript
{
    public class XDataJoystickListener : MonoBehaviour
    {
        public float SkillMoveFirstMinAngle;
        public float SkillMoveFirstMinDist;
        /// <summary>
        /// 监听广播
        /// </summary>
        private void Awake()
        {
            CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
        }
        void Start () {
        }
    }
}
