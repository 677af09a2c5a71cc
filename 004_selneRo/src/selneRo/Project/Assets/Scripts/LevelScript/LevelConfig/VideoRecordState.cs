namespace selneRo.Project.Assets.Scripts.LevelScript.LevelConfig
{
    /// <summary>
    /// Where the in-battle screen recording stands. Callers spell the steps several ways; each
    /// spelling of one step has that step's value.
    /// </summary>
    public enum VideoRecordState
    {
        NONE = 0,
        Idle = NONE,
        INVAILID = NONE,
        PREPARE = 1,
        VIDEOPREP = PREPARE,
        RECORD_READY = PREPARE,
        VIDEOREADY = PREPARE,
        RECORD = 2,
        Recording = RECORD,
        RECORD_RECORDING = RECORD,
        VIDEOSTART = RECORD,
        STOP = 3,
        END_RECORD = STOP,
        RECORD_END = STOP,
        RecordAndStop = STOP,
        END_RECORD_SUC = 4,
        StopSuccess = END_RECORD_SUC,
        RECORDED = END_RECORD_SUC,
        Recorded = END_RECORD_SUC,
        RECORD_UNABLE = 5,
        Playing = 6,
        HasGotScore = 7,
    }
}
