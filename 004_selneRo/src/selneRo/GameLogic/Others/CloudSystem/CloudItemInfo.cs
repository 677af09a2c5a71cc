using System;
using selneRo.GameLogic.GameStrategy;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.GameLogic.Others.CloudSystem
{
    /// <summary>
    /// A cloud store item of the current period: shares sold out of cfgMaxBuyTimes, at most
    /// cfgMaxTimesPerOne per player, each share costing costUnit of costType; winnerId is set
    /// once the period is drawn.
    /// </summary>
    public class CloudItemInfo
    {
        public int keyId;
        public int itemId;
        public int costType;
        public int costUnit;
        public int cfgMaxBuyTimes;
        public int cfgMaxTimesPerOne;
        public int hasBuyTimes;
        public int winnerId;
        public DateTime beginTime;
        public DateTime endTime;

        public CloudDefine.CloudStatus GetStatus()
        {
            DateTime now = ServerTime.CurServerTime;
            if (now < beginTime)
                return CloudDefine.CloudStatus.CLOUD_STATUS_NOT_OPEN;
            if (winnerId > 0)
                return CloudDefine.CloudStatus.CLOUD_STATUS_HAS_POSSESS;
            if (cfgMaxBuyTimes > 0 && hasBuyTimes >= cfgMaxBuyTimes)
                return CloudDefine.CloudStatus.CLOUD_STATUS_SOLD_OUT;
            if (endTime.Ticks != 0 && now > endTime)
                return CloudDefine.CloudStatus.CLOUD_STATUS_SALE_OFF;
            return CloudDefine.CloudStatus.CLOUD_STATUS_ON_SALE;
        }
    }
}
