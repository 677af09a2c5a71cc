using System;
using selneRo.GameLogic.GameStrategy;
using System.Collections.Generic;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.GameLogic.Others.InscriptionSystem
{
    /// <summary>
    /// Polish prices for one gem level. Discounts are whole percents applied one after another,
    /// and count only while their time runs.
    /// </summary>
    public class GemPolishPriceInfo
    {
        public int coinPrice;
        public int diamondPrice;

        private GemPolishPriceParam m_param;

        public GemPolishPriceInfo(GemPolishPriceParam param)
        {
            m_param = param;
            coinPrice = param.coinPrice;
            diamondPrice = param.diamondPrice;
        }

        public int[] GetCoinDiscount()
        {
            return _InTime() ? m_param.coinDiscount : new int[0];
        }

        public int[] GetDiamondDiscount()
        {
            return _InTime() ? m_param.diamondDiscount : new int[0];
        }

        /// <summary>Keeps the real discounts: percents from 1 to 99.</summary>
        public static int[] ConvertToValidDiscount(int[] discount)
        {
            if (discount == null)
                return null;
            List<int> valid = new List<int>();
            foreach (int d in discount)
            {
                if (d > 0 && d < 100)
                    valid.Add(d);
            }
            return valid.ToArray();
        }

        private bool _InTime()
        {
            DateTime now = ServerTime.CurServerTime;
            return m_param.discountBeginTime < now && now < m_param.discountEndTime;
        }
    }
}
