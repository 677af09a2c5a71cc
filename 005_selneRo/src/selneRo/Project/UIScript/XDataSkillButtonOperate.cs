/*
 * Holds an alignment integer, a hidden node and an auto-use object, bound in Awake.
 */
using UnityEngine;

namespace selneRo.Project.UIScript {
	public class XDataSkillButtonOperate : MonoBehaviour
	{
		public int joyAlign;
		public GameObject hideNode;
		public GameObject AutoUseObj;
		// Use this for initialization
		void Start () {

		}
		
        void Awake()
        {
            CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
        }
	}
	
}
