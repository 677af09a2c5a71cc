/*
 * Extends the item select state with a children alpha tween for shop tabs, bound in Awake.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
	public class XDataShopTabSelectState : XDataUIItemSelectState {
		public XDataTweenChildrenAlpha twnAlpha;
		// Use this for initialization
		void Start () {
		}
		
        void Awake()
        {
            CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
        }
	}
}
