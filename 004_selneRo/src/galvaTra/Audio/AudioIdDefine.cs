namespace galvaTra.Audio
{
    /// <summary>
    /// Sound IDs (rows of configs/SoundData) of the gem screens.
    /// </summary>
    public enum AudioIdDefine
    {
        AUDIOIDDEFINE_QIANGHUABANTIAO01 = 1151,
    }
}
