/*
 * Weapon item for the ban view: it reports its own item type string and shows the weapon model
 * with UseParam.Param1. A null weapon leaves the model unchanged.
 */
using UnityEngine;
using selneRo.DataManager.WeaponData;

namespace selneRo.Project.UIScript
{
    public class BanWeaponItem : HeroWeaponItem
    {
        public BanWeaponItem() : base() { }

        public override string GetItemType()
        {
            return "BanWeaponItem";
        }

        protected override void ShowWeaponModel(WeaponData weaponData)
        {
            if (weaponData == null)
                return;

            UIWeaponLoader.ShowWeaponModel(mWeaponRoot, weaponData, UIWeaponLoader.UseParam.Param1);
        }
    }
}
