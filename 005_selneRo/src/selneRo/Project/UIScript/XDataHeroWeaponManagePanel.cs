/*
 * Weapon manage panel that uses an XDataHeroAvatarView for the weapon list, with a default weapon
 * item and a description root. It binds on Awake.
 */
namespace selneRo.Project.UIScript
{
    using UnityEngine;

    public class XDataHeroWeaponManagePanel : XDataNGUIBasePanel
    {
        public XDataHeroAvatarView heroWeaponView;
        public GameObject objDefaultWeaponItem;
        public GameObject objWeaponDescRoot;

        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, base.gameObject);
        }

        private void Start()
        {
        }
    }
}
