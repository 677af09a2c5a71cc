/*
 * Maps a price type and icon style to a sprite name. The three price types each have a normal and
 * a shine variant, chosen by nested checks. Any other combination returns an empty string.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class PriceIconDefine
    {
        /// <summary>
        /// Selects the currency whose icon is wanted.
        /// </summary>
        public enum PriceType
        { 
            Gold,
            Diamond,
            GodPower,
        }

        /// <summary>
        /// Normal picks the name ending in 1, and Shine picks the one ending in 2.
        /// </summary>
        public enum IconType
        {
            Normal,
            Shine
        }

        private const string GoldIcon_1 = "Icon_coin";
        private const string GoldIcon_2 = "Icon_coin_2";
        private const string DiamondIcon_1 = "Icon_crystal";
        private const string DiamondIcon_2 = "Icon_crystal_2";
        private const string GodPowerIcon_1 = "Icon_GodPower";
        private const string GodPowerIcon_2 = "Icon_GodPower_2";

        /// <summary>
        /// Checks the price type first, then the icon style inside it. Both values are needed to
        /// choose one of the six constants.
        /// </summary>
        public static string GetIconName(PriceType priceType, IconType iconType)
        {
            if (priceType == PriceType.Gold)
            {
                if (iconType == IconType.Normal)
                {
                    return GoldIcon_1;
                }
                else if (iconType == IconType.Shine)
                {
                    return GoldIcon_2;
                }
            }
            else if (priceType == PriceType.Diamond)
            {
                if (iconType == IconType.Normal)
                {
                    return DiamondIcon_1;
                }
                else if (iconType == IconType.Shine)
                {
                    return DiamondIcon_2;
                }
            }
            else if (priceType == PriceType.GodPower)
            {
                if (iconType == IconType.Normal)
                {
                    return GodPowerIcon_1;
                }
                else if (iconType == IconType.Shine)
                {
                    return GodPowerIcon_2;
                }
            }
            // Reached only for enum values outside the declared members, because every declared
            // pair returns above.
            return string.Empty;
        }
    }
}
