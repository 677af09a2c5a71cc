/*
 * Shows the player's currencies and counters in optional labels and opens the charge panel from an
 * optional button. Awake takes the references from an XDataUserMoneyDisplay when one is present,
 * subscribes to UserData's character-info update and fills the labels at once, so the values are
 * shown before the first event. OnDestroy removes the subscription.
 */
using System;
using UnityEngine;
using selneRo.GameLogic.GameHallLogic.Chip;
using selneRo.Project.Assets.Scripts.DataManager;
using cybeZo;

namespace selneRo.Project.UIScript
{
    public class UserMoneyDisplay : MonoBehaviour
    {
        public UILabel lbUserGold;
        public UILabel lbUserDiamond;
        public UILabel lbUserGodStone;
        public UILabel lbUserGodPower;
        public UILabel lbUserCrystal;
        public UILabel lbUserWeaponDebris;
        /// <summary>
        /// Set only from the XData component; without one there is no charge button.
        /// </summary>
        GameObject mChargeDiamondBtn;

        void Awake()
        {
            XDataUserMoneyDisplay xData = GetComponent<XDataUserMoneyDisplay>();
            if (xData != null)
            {
                this.enabled = xData.enabled;
                this.lbUserGold = xData.lbUserGold;
                this.lbUserDiamond = xData.lbUserDiamond;
                this.lbUserGodStone = xData.lbUserGodStone;
                this.lbUserGodPower = xData.lbUserGodPower;
                this.lbUserCrystal = xData.lbUserCrystal;
                this.mChargeDiamondBtn = xData.chargeDiamond;
                this.lbUserWeaponDebris = xData.lbUserWeaponDebris;
            }

            TSingleton<UserData>.GetInstance().AddEventListener("USER_DATA_UPDATECHARINFO", UpdateUserInfo);
            // Called directly with null arguments, which UpdateUserInfo does not read, so that the
            // labels are filled without waiting for an event.
            UpdateUserInfo(null, null);
            if (mChargeDiamondBtn)
            {
                // Assigning onClick replaces any handler already on the button rather than adding
                // to it.
                UIEventListener.Get(mChargeDiamondBtn).onClick = (GameObject go) =>
                {
                    PlayerUIManager.UIManager.Instance.GetPanel<ChargePanel>(UIPrefabManager.UIDefine["ChargePanel"], true).Show();
                };
            }
        }

        void OnDestroy()
        {
            TSingleton<UserData>.GetInstance().RemoveEventListener("USER_DATA_UPDATECHARINFO", UpdateUserInfo);
        }

        /// <summary>
        /// Each label is written only when it is assigned, so a display may show any subset of the
        /// values.
        /// </summary>
        void UpdateUserInfo(object sender, EventArgs param)
        {
            if (lbUserGold != null)
            {
                lbUserGold.text = TSingleton<UserData>.GetInstance().charGold.ToString();
            }
            if (lbUserDiamond != null)
            {
                lbUserDiamond.text = TSingleton<UserData>.GetInstance().charCredit.ToString();
            }
            if (lbUserGodStone != null)
            {
                lbUserGodStone.text = TSingleton<UserData>.GetInstance().charGodMoney.ToString();
            }
            if (lbUserGodPower != null)
            {
                // Shows current and maximum, for example 30 and 120 become "30/120".
                lbUserGodPower.text = string.Format("{0}/{1}", TSingleton<UserData>.GetInstance().charGodPower, TSingleton<UserData>.GetInstance().charGodPowerMax);
            }
            if (lbUserCrystal != null)
            {
                lbUserCrystal.text = TSingleton<UserData>.GetInstance().charMoneyAS.ToString();
            }
            if (lbUserWeaponDebris != null)
            {
				// Weapon debris comes from ChipSystem's WeaponStone count, not from UserData; a
				// change there shows only on the next UserData update or Awake.
				lbUserWeaponDebris.text = TSingleton<ChipSystem>.GetInstance().GetChipCount(ChipType.WeaponStone).ToString();
            }
        }
    }
}
