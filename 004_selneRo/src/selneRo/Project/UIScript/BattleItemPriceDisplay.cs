/*
 * Fills a price widget with either one price or two. When the item has a diamond price, the
 * two-price node shows the gold price first. Its second slot shows the god-power price if the user
 * holds enough god power, and the diamond price otherwise. Without a diamond price, only the
 * single gold-price node is shown. Every widget reference is null-checked, so a DispArg may supply
 * only the parts a screen has.
 */
using UnityEngine;
using selneRo.GameLogic.Store.BattleShop;
using selneRo.Project.Assets.Scripts.DataManager;
using cybeZo;

namespace selneRo.Project.UIScript
{
    public class BattleItemPriceDisplay
    {
        /// <summary>
        /// Holds the widgets of both layouts. Any field may be null and is then skipped.
        /// </summary>
        public struct DispArg
        {
            public GameObject objOnePriceNode;
            public UILabel lbItemPrice;
            public GameObject objTwoPriceNode;
            public UILabel lbFirstPrice;
            public UISprite sprSecondPriceIcon;
            public UILabel lbSecondPrice;
        }

        public static void ShowPrice(DispArg dispArg, ItemPriceArg itemPriceArg,PriceIconDefine.IconType useIconType)
        {
            // A positive diamond price alone selects the two-price layout. The gold price goes in
            // lbFirstPrice here, not in lbItemPrice.
            if (itemPriceArg.DiamondPrice > 0)
            {
                if(dispArg.objOnePriceNode != null)
                    dispArg.objOnePriceNode.SetActive(false);
                if(dispArg.objTwoPriceNode != null)
                    dispArg.objTwoPriceNode.SetActive(true);
                if(dispArg.lbFirstPrice != null)
                    dispArg.lbFirstPrice.text = itemPriceArg.GoldPrice.ToString();
                // The second slot is filled only when both its icon and its label exist.
                if (dispArg.sprSecondPriceIcon != null && dispArg.lbSecondPrice != null)
                {
                    // If the user has 50 god power and the price is 40, the slot shows the
                    // god-power icon and "40". With 30 god power, it shows the diamond icon and
                    // DiamondPrice.
                    if (TSingleton<UserData>.GetInstance().charGodPower >= itemPriceArg.GodPowerPrice)
                    {
                        dispArg.sprSecondPriceIcon.spriteName = PriceIconDefine.GetIconName(PriceIconDefine.PriceType.GodPower, useIconType);
                        dispArg.lbSecondPrice.text = itemPriceArg.GodPowerPrice.ToString();
                    }
                    else
                    {
                        dispArg.sprSecondPriceIcon.spriteName = PriceIconDefine.GetIconName(PriceIconDefine.PriceType.Diamond, useIconType);
                        dispArg.lbSecondPrice.text = itemPriceArg.DiamondPrice.ToString();
                    }
                }
            }
            else
            {
                if (dispArg.objOnePriceNode != null)
                    dispArg.objOnePriceNode.SetActive(true);
                if (dispArg.objTwoPriceNode != null)
                    dispArg.objTwoPriceNode.SetActive(false);
                if (dispArg.lbItemPrice != null)
                    dispArg.lbItemPrice.text = itemPriceArg.GoldPrice.ToString();
            }
        }
    }
}
