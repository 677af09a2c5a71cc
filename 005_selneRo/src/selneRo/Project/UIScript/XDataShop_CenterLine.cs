/*
 * Holds the transform that needs centering for the shop center line, bound in Awake.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
	public class XDataShop_CenterLine : MonoBehaviour {
		public Transform needCenteredTrans;
		// Use this for initialization
		void Start () {
		}
		
        void Awake()
        {
            CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
        }
	}
}
