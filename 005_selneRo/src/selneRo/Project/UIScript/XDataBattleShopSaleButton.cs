/*
 * Sale button data with active and unavailable buy and sell objects, a sell price label and two
 * sell button labels, bound on Awake.
 */
using UnityEngine;

namespace selneRo.Project.UIScript {
	public class XDataBattleShopSaleButton : MonoBehaviour {
		public GameObject objBuyButton;
		public GameObject objSellButton;

		public GameObject objNoBuyButton;
		public GameObject objNoSellButton;

		public UILabel lbSellMoney;
		public UILabel lbSellButton;
		public UILabel lbSellButton1;
		// Use this for initialization
		void Start() {
		}

        void Awake()
        {
            CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
        }	
	}
}
