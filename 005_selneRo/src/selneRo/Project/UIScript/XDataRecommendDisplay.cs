/*
 * Holds a reference to the recommend animation component; its empty constructor and Start do
 * nothing.
 */
using UnityEngine;

namespace selneRo.Project.UIScript {
	public class XDataRecommendDisplay : MonoBehaviour {
		public XDataRecommendAniamtion rAnimation;
		public XDataRecommendDisplay() {}
		// Use this for initialization
		void Start () {
		}
		
        void Awake()
        {
            CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
        }
	}
}
