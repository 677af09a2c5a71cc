namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// How a login step ended; a step stays LPR_INPROCESS until its answer arrives.
    /// </summary>
    public enum LoginProcessResult
    {
        LPR_INPROCESS,
        LPR_SUCCESS,
        LPR_FAILED,
    }
}
