namespace selneRo.GameLogic.Others.InscriptionSystem
{
    /// <summary>
    /// One kind of inscription in the gem list: the item id all its copies share.
    /// </summary>
    public class SameInscriptionItem
    {
        public int ItemID;
    }
}
