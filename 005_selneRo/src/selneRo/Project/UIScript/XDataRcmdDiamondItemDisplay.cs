/*
 * Recommended diamond item popup holding icon sprites, price layouts and OK and cancel buttons,
 * bound by type name.
 */
using UnityEngine;

namespace selneRo.Project.UIScript {
	public class XDataRcmdDiamondItemDisplay : MonoBehaviour {
		public GameObject objSubPanel;
		
		public UISprite sprItemIcon;
		public	UISprite sprFrameIcon;
		/// <summary>
		/// The one-price root uses lbPrice; the two-price root uses the first price, second price
		/// and its icon.
		/// </summary>
		public	GameObject objOnePriceRoot;
		public	UILabel lbPrice;
		public	GameObject objTwoPriceRoot;
		public	UILabel lbFirstPrice;
		public	UISprite sprSecondPriceIcon;
		public	UILabel lbSecondPrice;
		public	GameObject objButtonOK;
		public	GameObject objButtonCancel;
		// Use this for initialization
		void Start () {
		}
		
		void Awake()
		{
			CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
		}
	}
}
