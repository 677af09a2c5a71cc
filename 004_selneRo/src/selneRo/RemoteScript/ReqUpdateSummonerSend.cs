namespace selneRo.RemoteScript
{
    /// <summary>
    /// The request that changes the player's summoner icon.
    /// </summary>
    public class ReqUpdateSummonerSend
    {
        /// <summary>
        /// What the OnSummonerIconUpdateRequest event carries: the icon chosen and, for a custom
        /// photo, the file to upload (empty for a built-in icon).
        /// </summary>
        public class SummonerSendData
        {
            public string strPath = string.Empty;
            public int iconId;
        }
    }
}
