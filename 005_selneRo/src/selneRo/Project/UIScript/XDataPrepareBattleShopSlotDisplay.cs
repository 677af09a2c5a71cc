/*
 * One prepare-battle shop slot: component root, item and frame sprites, name and price labels, a
 * select highlight, and a UIWidget named for alpha control. Bound on Awake.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
	public class XDataPrepareBattleShopSlotDisplay : MonoBehaviour
	{
		public GameObject objComponentRoot;

		public UISprite sprItemIcon;

		public UISprite sprFrameIcon;

		public UILabel lbItemName;

		public UILabel lbItemPrice;

		public XDataUIItemSelectState objSelectHighLight;

		public UIWidget itemAlphaCtrl;

		private void Awake()
		{
			SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
		}

		private void Start()
		{
		}
	}
}
