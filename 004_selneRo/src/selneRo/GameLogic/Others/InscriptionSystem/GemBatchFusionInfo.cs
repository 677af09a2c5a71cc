namespace selneRo.GameLogic.Others.InscriptionSystem
{
    /// <summary>What fusing all free gems of a level gives.</summary>
    public class GemBatchFusionInfo
    {
        public int level;
        /// <summary>Free gems of the level.</summary>
        public int ownCount;
        /// <summary>New gems of the next level the fusion makes.</summary>
        public int newCount;
    }
}
