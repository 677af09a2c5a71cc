namespace galvaTra.Audio
{
    /// <summary>
    /// Sound IDs (rows of configs/SoundData) played for speech-like UI feedback, passed straight to
    /// AudioController.PlayAudio.
    /// </summary>
    public static class AudioContentDefine
    {
        public const int TALKING = 1141;
    }
}
