using LitJson;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.RemoteScript;
using selneRo.GameLogic.Others.CloudSystem;

namespace selneRo.Project.Assets.Scripts.GameLogic.Store
{
    /// <summary>
    /// Buying shares of a cloud-store item (kept apart because it needs the cloud store's item
    /// type).
    /// </summary>
    public static partial class GameStoreStrategy
    {
        /// <summary>
        /// False when the player lacks the currency or the request could not be sent.
        /// </summary>
        public static bool RequestBuyCloudItem(CloudItemInfo item, int count, UserData.USERDATETYPE priceType)
        {
            if (item == null || count <= 0
                || TSingleton<UserData>.GetInstance().GetUserProperty(priceType) < item.costUnit * count)
            {
                return false;
            }
            JsonData req = new JsonData();
            req["keyId"] = item.keyId;
            req["count"] = count;
            req["priceType"] = (int)priceType;
            return TSingleton<RemoteManager>.GetInstance().SendMessage((int)RemoteManager.MessageId.REQ_BUY_CLOUD_ITEM, req);
        }
    }
}
