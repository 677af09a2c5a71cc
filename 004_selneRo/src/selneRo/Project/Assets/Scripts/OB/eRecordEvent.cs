namespace selneRo.Project.Assets.Scripts.OB
{
    /// <summary>
    /// What the record system tells its listeners.
    /// </summary>
    public enum eRecordEvent
    {
        RecordError = 0,
        ER_Error = RecordError,
        PlayPropChanged = 1,
        RecordReset = 2,
    }
}
