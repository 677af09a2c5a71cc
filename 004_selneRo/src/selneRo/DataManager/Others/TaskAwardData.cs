namespace selneRo.DataManager.Others
{
    /// <summary>A selectable task award.</summary>
    public class TaskAwardData
    {
        public int ID;
        public int ItemID;
        public int num;
    }
}
