namespace selneRo.GameLogic.Others.GemSystem
{
    /// <summary>One slot of a gem page: the gem type it takes, its state and the gem set in it.</summary>
    public class GemPageSlotInfo
    {
        public int pageID;
        public int index;
        public GemItemInfo.GemType canEquipType;
        public GemPageSlotStateInfo slotState = new GemPageSlotStateInfo();
        /// <summary>Instance id of the gem set in the slot, 0 when empty.</summary>
        public int equipInstanceID;
    }
}
