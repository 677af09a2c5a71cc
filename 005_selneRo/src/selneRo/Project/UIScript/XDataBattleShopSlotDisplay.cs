/*
 * Shop slot view holding item icon, frame and name, price widgets, highlight state, buy
 * animations, check marks and an alpha widget; Awake binds it by type name.
 */
using UnityEngine;

namespace selneRo.Project.UIScript {
	public class XDataBattleShopSlotDisplay : MonoBehaviour {
		public GameObject objComponentRoot;
		
		public UISprite sprItemIcon;
		public UISprite sprFrameIcon;
		public UILabel lbItemName;
		
		/// <summary>
		/// Two price layouts: one node with a single price label, another with a first price and a
		/// second price plus its icon.
		/// </summary>
		public GameObject objOnePriceNode;
		public UILabel lbItemPrice;
		
		public GameObject objTwoPriceNode;
		public UILabel lbFirstPrice;
		public UISprite sprSecondPriceIcon;
		public UILabel lbSecondPrice;
		
		public XDataUIItemSelectState objSelectHighLight;
		public Animation canBuyItemAnim;
		public Animation buyItemAnim;
		
		public GameObject checkMark_solid;
		public GameObject checkMark_empty;
		
		public UIWidget itemAlphaCtrl;
		// Use this for initialization
		void Start () {
		}
		
        void Awake()
        {
            CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
        }
	}
}
