/*
 * Skin entry in the skin manage list: discount, new and time tags, the skin icon, a price display,
 * a default-skin icon and a rarity texture. It binds by type name on Awake.
 */
namespace selneRo.Project.UIScript
{
    using UnityEngine;

    public class XDataHeroSkinManageItem : MonoBehaviour
    {
        public GameObject objDiscountTag;
        public GameObject objNewTag;
        public GameObject objTimeTag;
        public UITexture heroSkinIcon;
        public XDataStoreItemPriceInfo priceDisplay;
        public GameObject objDefaultSkinIcon;
        public UITexture texRareLevel;

        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, base.gameObject);
        }

        private void Start()
        {
        }
    }
}
