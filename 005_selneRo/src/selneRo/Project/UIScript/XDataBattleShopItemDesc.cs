/*
 * Item description holder with a root object, name and description labels and a scroll view, bound
 * in Awake.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
	public class XDataBattleShopItemDesc : MonoBehaviour {
		public GameObject objDescRoot;

		public UILabel lbItemName;
		public UILabel lbItemDesc;

		public UIScrollView scrollView;
		// Use this for initialization
		void Start () {
		}
		
		void Awake()
		{
			CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
		}
	}
}
