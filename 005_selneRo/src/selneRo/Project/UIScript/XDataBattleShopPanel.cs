/*
 * Shop panel holding a click sound ID, scroll view, recommend tag state, gold displays, buy and
 * sell buttons and a battle eye object.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
	public class XDataBattleShopPanel : XDataNGUIBasePanel
	{
		public int clickSlotSoundID;
		public UIScrollView scrollView;
		public XDataUIItemSelectState recommendTagSelectState;

		public GameObject objNormalGold;
		public GameObject objSuperModeGold;

		/// <summary>
		/// Buy and sell each have an active object and a separate no-buy or no-sell object.
		/// </summary>
		public GameObject objBuyButton;
		public GameObject objSellButton;
		public GameObject objNoBuyButton;
		public GameObject objNoSellButton;
		public GameObject objBattleEye;
		// Use this for initialization
		void Start () {
		}
		
        void Awake()
        {
            CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
        }
	}
}
