using cybeZo;
using selneRo.GameLogic.Store;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;

namespace selneRo.GameLogic.GameHallLogic.Chip
{
    /// <summary>An item of the chip store: what it gives, the chips it costs and whether I can take it.</summary>
    public class ChipItemInfo
    {
        public enum ItemState
        {
            CanExchange = 0,
            NotEnoughChip = 1,
            NotInStock = 2,
            HadGet = 3,
        }

        public int itemID;
        public ChipType chipType;
        public int chipCount;
        /// <summary>Exchanges left in stock, below 0 for no limit.</summary>
        public int stock = -1;
        public ItemState state;

        /// <summary>Owned, then out of stock, then short of chips, else it can be exchanged.</summary>
        public void UpdateItemState()
        {
            if (_IsOwned())
                state = ItemState.HadGet;
            else if (stock == 0)
                state = ItemState.NotInStock;
            else if (TSingleton<ChipSystem>.GetInstance().GetChipCount(chipType) < chipCount)
                state = ItemState.NotEnoughChip;
            else
                state = ItemState.CanExchange;
        }

        private bool _IsOwned()
        {
            StoreItem.BelongingType type;
            switch (chipType)
            {
                case ChipType.Hero: type = StoreItem.BelongingType.Hero; break;
                case ChipType.Skin: type = StoreItem.BelongingType.HeroSkin; break;
                case ChipType.Weapon: type = StoreItem.BelongingType.Weapon; break;
                default: return false;
            }
            return TSingleton<UserItemOwnStateMgr>.GetInstance().GetItemOwnState(type, itemID);
        }
    }
}
