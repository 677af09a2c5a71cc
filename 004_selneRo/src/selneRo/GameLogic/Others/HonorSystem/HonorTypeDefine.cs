namespace selneRo.GameLogic.Others.HonorSystem
{
    /// <summary>The honor rankings: friends by PVP honor or 3v3 ladder, and the king lists.</summary>
    public enum HonorTypeDefine
    {
        Pvp = 0,
        Three = 1,
        ALL_KING = 2,
        LADDER_KING = 3,
        GOD_KING = 4,
    }
}
