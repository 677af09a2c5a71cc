/*
 * Weapon entry in the manage list: discount, new and time tags, the weapon name, a highlight
 * component, a price display and a rebuild button. It binds under its type name on Awake.
 */
namespace selneRo.Project.UIScript
{
    using UnityEngine;

    public class XDataHeroWeaponManageItem : MonoBehaviour
    {
        public GameObject objDiscountTag;
        public GameObject objNewTag;
        public GameObject objTimeTag;
        public UILabel weaponName;
        public XDataUIItemHighLight highLight;
        public XDataStoreItemPriceInfo priceDisplay;
        public GameObject objWeaponRebuildButton;

        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, base.gameObject);
        }

        private void Start()
        {
        }
    }
}
