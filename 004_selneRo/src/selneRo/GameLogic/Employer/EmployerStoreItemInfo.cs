using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.GameLogic.Employer
{
    /// <summary>An item of the recruit store, paid with commission.</summary>
    public class EmployerStoreItemInfo
    {
        public enum ItemState
        {
            CAN_EXCHANGE = 0,
            NOT_ENOUGH = 1,
            CAN_NOT_EXCHANGE = 2,
            EXHAUST = 3,
        }

        public int itemID;
        public int itemType;
        public int commissionCount;
        /// <summary>How long the item lasts, in seconds (0 for good).</summary>
        public int validTime;
        /// <summary>Buys left, below 0 for no limit.</summary>
        public int remainTimes = -1;
        /// <summary>The store sells it to me at all.</summary>
        public bool canBuy = true;
        public ItemState state;

        /// <summary>Sold out, then not for me, then short of commission, else it can be bought.</summary>
        public void UpdateItemState()
        {
            if (remainTimes == 0)
                state = ItemState.EXHAUST;
            else if (!canBuy)
                state = ItemState.CAN_NOT_EXCHANGE;
            else if (TSingleton<UserData>.GetInstance().commission < commissionCount)
                state = ItemState.NOT_ENOUGH;
            else
                state = ItemState.CAN_EXCHANGE;
        }
    }
}
