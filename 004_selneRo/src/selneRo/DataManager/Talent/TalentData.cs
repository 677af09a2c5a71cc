namespace selneRo.DataManager.Talent
{
    /// <summary>A hero talent from the talent table: its row (Cluster), place and stone cost.</summary>
    public class TalentData
    {
        public int TalentID;
        public int HeroID;
        public string Name = string.Empty;
        public string Description = string.Empty;
        /// <summary>The talent row; one talent a row can be active, rows open one after another.</summary>
        public int Cluster;
        public int Position;
        public int DepleteCount;
        public bool IsOpen;
        /// <summary>Hero stars needed.</summary>
        public int Condition;
    }
}
