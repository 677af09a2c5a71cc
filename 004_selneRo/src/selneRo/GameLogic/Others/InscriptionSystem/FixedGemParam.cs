namespace selneRo.GameLogic.Others.InscriptionSystem
{
    /// <summary>
    /// The gem a fixed fusion gave, as the server tells it: its item id and how many.
    /// </summary>
    public class FixedGemParam
    {
        public int ItemID;
        public int ItemCount;
    }
}
