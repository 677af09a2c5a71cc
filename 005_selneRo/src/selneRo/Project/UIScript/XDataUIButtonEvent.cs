/*
 * Button event component with no fields; it only binds its type name and GameObject in Awake.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
	public class XDataUIButtonEvent : MonoBehaviour {
		public XDataUIButtonEvent() {}
		// Use this for initialization
		void Start () {
		}
		
        void Awake()
        {
            CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
        }
	}
}
