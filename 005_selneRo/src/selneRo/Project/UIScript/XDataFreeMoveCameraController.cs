/*
 * Holds inspector tuning values for a free-moving camera: drag strength and dead range, reverse
 * force, and attach radius and speed.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class XDataFreeMoveCameraController : MonoBehaviour {

        /// <summary>
        /// The defaults 0.02, 2, 500, 5 and 5 apply until the inspector sets other values.
        /// </summary>
        public float dragStrength = 0.02f;
        public float dragDeadRange = 2.0f;
        public float reverseForce = 500f;
        public float attachRadius = 5f;
        public float attachSpeed = 5f;
        private void Awake()
        {
            CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
        }
        void Start () {
	
        }
	
	
    }
}
