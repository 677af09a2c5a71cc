namespace selneRo.DataManager.Tips
{
    /// <summary>
    /// One loading tip of the table "configs/TipsData": its type (which screen or mode shows it)
    /// and its text.
    /// </summary>
    public class TipsData
    {
        public int ID;
        public int TypeID;
        public string Content;
    }
}
