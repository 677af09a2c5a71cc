namespace selneRo.GameLogic.Others.CloudSystem
{
    /// <summary>Cloud store enums; the two panels spell the states differently and share the values.</summary>
    public class CloudDefine
    {
        public enum CloudStatus
        {
            CLOUD_STATUS_NOT_OPEN = 0, NOTOPEN = 0,
            CLOUD_STATUS_ON_SALE = 1, NORMAL = 1,
            CLOUD_STATUS_HAS_POSSESS = 2, POSSESS = 2,
            CLOUD_STATUS_SOLD_OUT = 3, SOLDOUT = 3,
            CLOUD_STATUS_SALE_OFF = 4, NOSTOCK = 4,
        }
    }
}
