/*
 * Stores a target object and two method names as strings for drag over and drag out.
 */
using UnityEngine;

namespace selneRo.Project.UIScript {
	public class XDataDragOverListener : MonoBehaviour {
		public	GameObject dragOverEventTarget;
		public	string	dragOverFunc;
		public	string	dragOutFunc;
		// Use this for initialization
		void Start () {
		}
		
		void Awake()
		{
			CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
		}
	}
}
