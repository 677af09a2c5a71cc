/*
 * Weapon item derived from XDataHeroWeaponItem that binds under the name XDataBanWeaponItem when
 * it awakes.
 */
namespace selneRo.Project.UIScript
{
    using UnityEngine;

    public class XDataBanWeaponItem : XDataHeroWeaponItem
    {
        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, base.gameObject);
        }
    }
}
