/*
 * Holds three line objects for shop item lines, binding by runtime type name in Awake.
 */
using UnityEngine;

namespace selneRo.Project.UIScript {
	public class XDataShopItemDrawLineCtrl : MonoBehaviour {
		public GameObject line0;
		public GameObject line1;
		public GameObject line2;

		// Use this for initialization
		void Start() {
		}

        void Awake()
        {
            CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
        }
	}
}
