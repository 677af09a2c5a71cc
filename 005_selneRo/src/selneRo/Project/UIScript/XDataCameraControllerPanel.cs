/*
 * Holds the on and off labels for a camera control panel; Awake registers its class name.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class XDataCameraControllerPanel : MonoBehaviour {
	
        public UILabel label_on;
        public UILabel label_off;


        private void Awake()
        {
            CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
        }
	}
}
