/*
 * Holds a line sprite, a right column anchor and an integer subtractValue defaulting to 82, bound
 * in Awake.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
	public class XDataCombineLineScreenAdapter : MonoBehaviour {
		public UISprite combineLine;
		public Transform rightColumnAnchor;
		
		public int subtractValue = 82;
		// Use this for initialization
		void Start () {
		}
		
        void Awake()
        {
            CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
        }
	}
}
