using System.Collections.Generic;

namespace selneRo.GameLogic.GameHallLogic.Chip
{
    /// <summary>The chip store the server shows now (key names this offer).</summary>
    public class ChipStoreInfo
    {
        public int key;
        public List<ChipItemInfo> itemList = new List<ChipItemInfo>();

        public List<ChipItemInfo> GetItemList(ChipType type)
        {
            return itemList.FindAll(i => i.chipType == type);
        }
    }
}
