namespace galvaTra.Audio
{
    /// <summary>
    /// Sound IDs (rows of configs/SoundData) of the match screens.
    /// </summary>
    public enum AudioName
    {
        Pinpai01 = 1161,
    }
}
