/*
 * Defines a discount commodity entry and its page. The entry groups widgets by commodity kind:
 * hero, hero skin, decoration with effect, rune with icon, frame and background, weapon, and card
 * package, plus buy, price, name and time labels. The page holds the item root, item prefab, a
 * decoration camera object and two corner transforms. Both bind to CodeUpdateManager by type name
 * in Awake.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class XDataDiscountCommodityItem : MonoBehaviour
    {
        public GameObject objBuyItem;
        public UILabel ownItemLabel;
        public UIButton buyItemButton;
        public UILabel priceLabel;
        public UILabel priceAgoLabel;
        public UILabel itemName;
        public UILabel discountTime;

        public GameObject objHeroRoot;
        public UITexture heroIcon;

        public GameObject objHeroSkinRoot;
        public UITexture heroSkinIcon;

        public GameObject objDecorationRoot;
        public UITexture decorationIcon;
        public GameObject decorationEffect;

		public GameObject objRuneRoot;
        public UITexture texRuneIcon;
        public UITexture texRuneFrame;
        public UITexture runeBg;

        public GameObject objWeaponRoot;

        public Transform weaponRoot;

        public GameObject objCardPackage;
        public UISprite cardPackageSprite;

        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
        }
    }

    public class XDataDiscountCommodityPage : XDataNGUIBasePanel
    {
        public Transform itemRoot = null;

        public GameObject itemPrefab;

        public GameObject camera_Decoration;

        public Transform topLeft;

        public Transform bottomRight;

        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
        }
    }
}
