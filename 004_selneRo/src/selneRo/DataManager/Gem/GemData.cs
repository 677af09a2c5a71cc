namespace selneRo.DataManager.Gem
{
    /// <summary>Gem stones a gem gives when decomposed and costs to upgrade.</summary>
    public class GemData
    {
        public int ID;
        public int stoneCountOfDecompose;
        public int stoneCountOfUpgrade;
    }
}
