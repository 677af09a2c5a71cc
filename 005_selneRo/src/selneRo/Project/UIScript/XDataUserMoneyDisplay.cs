/*
 * Holds six currency labels and a chargeDiamond object. On Awake it hands its runtime type name,
 * without the namespace, and its GameObject to CodeUpdateManager's bind.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class XDataUserMoneyDisplay : MonoBehaviour
    {
        public UILabel lbUserGold;
        public UILabel lbUserDiamond;
        public UILabel lbUserGodStone;
        public UILabel lbUserGodPower;
        /// <summary>
        /// UnityEngine.GameObject is the same type as GameObject elsewhere; the full name changes
        /// nothing.
        /// </summary>
        public UnityEngine.GameObject	chargeDiamond ; //用于气泡跳动
        public UILabel lbUserCrystal;
        public UILabel lbUserWeaponDebris;
        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
        }
    }
}
