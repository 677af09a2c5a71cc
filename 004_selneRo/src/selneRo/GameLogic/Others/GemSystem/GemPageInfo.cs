namespace selneRo.GameLogic.Others.GemSystem
{
    /// <summary>A gem page: its name and slots.</summary>
    public class GemPageInfo
    {
        public int pageID;
        public string name = string.Empty;
        public GemPageSlotInfo[] slotArray = new GemPageSlotInfo[0];

        /// <summary>The gem instance id set in each slot (0 when empty).</summary>
        public int[] slotInstanceIDArray
        {
            get
            {
                int[] ids = new int[slotArray.Length];
                for (int i = 0; i < slotArray.Length; i++)
                    ids[i] = slotArray[i].equipInstanceID;
                return ids;
            }
        }
    }
}
