namespace selneRo.DataManager.Amulet
{
    /// <summary>A charm (amulet) kind: its type key and its top level.</summary>
    public class AmuletData
    {
        public int ID;
        public int AmuletTypeKey;
        public int MaxLevel;
    }
}
