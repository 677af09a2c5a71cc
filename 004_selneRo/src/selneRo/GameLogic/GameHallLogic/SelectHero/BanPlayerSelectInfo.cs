namespace selneRo.GameLogic.GameHallLogic.SelectHero
{
    /// <summary>
    /// The hero a teammate asked to swap in during ban-pick (0 for none), kept between the swap
    /// request on a player item and the answer on the ban-pick panel.
    /// </summary>
    public static class BanPlayerSelectInfo
    {
        public static int mPlayerSelectHeroId;
    }
}
