namespace selneRo.GameLogic.GameHallLogic.SelectHero
{
    /// <summary>
    /// Values the ban/pick screen shares with the server's hero swap messages.
    /// </summary>
    public class BanSelHeroDatastruct
    {
        /// <summary>
        /// The swapType of a swap result. The same results are read as ENUM_SwapType by the
        /// player rows, so the values are those of SwapRequest (1) and SwapAgreen (3).
        /// </summary>
        public enum stSwapHeroResultEvent
        {
            /// <summary>The request went out; the asked player has yet to answer.</summary>
            EA_APPLYIDLE = 1,
            EA_AGREED = 3,
        }
    }
}
