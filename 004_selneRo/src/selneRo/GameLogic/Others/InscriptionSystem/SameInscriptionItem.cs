namespace selneRo.GameLogic.Others.InscriptionSystem
{
    /// <summary>
    /// An inscription entry of the gem list: the item and how long it lasts (0 for ever).
    /// </summary>
    public class SameInscriptionItem
    {
        public int ItemID;
        public int Duration;
    }
}
