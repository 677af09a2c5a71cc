namespace selneRo.GameLogic.Others.InscriptionSystem
{
    public partial class InscriptionSystem
    {
        /// <summary>The gem the last fusion or polish made.</summary>
        public FixedGemParam FixedGemInfo = new FixedGemParam();

        partial void _SetFixedGem(int itemID, int count)
        {
            FixedGemInfo = new FixedGemParam();
            FixedGemInfo.ItemID = itemID;
            FixedGemInfo.ItemCount = count;
        }
    }
}
