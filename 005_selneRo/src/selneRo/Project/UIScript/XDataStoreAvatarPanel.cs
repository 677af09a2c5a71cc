/*
 * Avatar store panel. It holds skin and weapon XDataHeroAvatarView views, each with its own
 * XDataScaleItemDepthMgr, plus a price display, a default weapon item, and return and two buy
 * buttons. It also has a SoundRate field, 0.5 by default. Bound on Awake.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
	public class XDataStoreAvatarPanel : XDataNGUIBasePanel
	{
		public float SoundRate = 0.5f;

		public XDataHeroAvatarView heroSkinView;

		public XDataHeroAvatarView heroWeaponView;

		public XDataScaleItemDepthMgr skinDepthMgr;

		public XDataScaleItemDepthMgr weaponDepthMgr;

		public XDataStoreItemPriceInfo priceDisplay;

		public GameObject objDefaultWeaponItem;

		public GameObject objReturnButton;

		public GameObject objBuyButton_1;

		public GameObject objBuyButton_2;

		private void Awake()
		{
			SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
		}
	}
}
