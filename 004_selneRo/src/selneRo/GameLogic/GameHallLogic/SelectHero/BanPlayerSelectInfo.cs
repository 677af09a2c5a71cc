namespace selneRo.GameLogic.GameHallLogic.SelectHero
{
    /// <summary>
    /// The local player's pick during a hero swap on the ban/pick screen: the hero that leaves
    /// (or comes in) while a swap is answered; 0 when no swap is under way.
    /// </summary>
    public static class BanPlayerSelectInfo
    {
        public static int mPlayerSelectHeroId;
    }
}
