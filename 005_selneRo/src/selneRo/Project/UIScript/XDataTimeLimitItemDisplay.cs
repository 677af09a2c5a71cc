/*
 * Holds a root object to hide and a remaining-time label, and binds to CodeUpdateManager by type
 * name on Awake.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class XDataTimeLimitItemDisplay : MonoBehaviour 
	{
		public GameObject objHideRoot;
		public UILabel lbCurRemainTime;
		
        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
		} 	
	}
}
