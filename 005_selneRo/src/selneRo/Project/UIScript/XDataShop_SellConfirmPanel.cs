/*
 * Sell confirmation panel with OK and cancel buttons, item icon and frame, a sell price label and
 * a toggle check mark.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
	public class XDataShop_SellConfirmPanel : XDataNGUIBasePanel {
		public GameObject objOKButton;
		public GameObject objCancelButton;
		public UISprite sprItemIcon;
		public UISprite sprFrameIcon;
		public UILabel lbSellPrice;
		public UIToggle checkMark;
		// Use this for initialization
		void Start () {
		}
		
        void Awake()
        {
            CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
        }
	}
}
