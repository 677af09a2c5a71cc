using System;
using System.Collections.Generic;

namespace selneRo.GameLogic.Others.InscriptionSystem
{
    /// <summary>The prices of one polish mode, by gem level, and when its discount runs.</summary>
    public class GemPolishModeInfo
    {
        public GemPolishMgr.PolishMode mode;
        public DateTime discountBeginTime;
        public DateTime discountEndTime;
        public List<GemPolishPriceParam> priceList = new List<GemPolishPriceParam>();

        public GemPolishPriceInfo GetPriceInfoByGemLevel(int level)
        {
            GemPolishPriceParam param = priceList.Find(p => p.gemLevel == level);
            return param == null ? null : new GemPolishPriceInfo(param);
        }
    }
}
