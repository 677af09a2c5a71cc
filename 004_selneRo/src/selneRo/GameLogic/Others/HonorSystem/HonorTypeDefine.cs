namespace selneRo.GameLogic.Others.HonorSystem
{
    /// <summary>The honor rankings, by PVP honor, 3v3 ladder or 5v5 ladder, each as a friend list and a king list
    /// (HonorDataCtrl builds the friend lists as Pvp and Three, which the honor screen shows as ALL_KING and
    /// LADDER_KING).</summary>
    public enum HonorTypeDefine
    {
        ALL_KING = 2,
        LADDER_KING = 3,
        GOD_KING = 4,
        // The friend lists, under the names HonorDataCtrl builds them with.
        Pvp = ALL_KING,
        Three = LADDER_KING,
    }
}
