namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// Error codes of the ErrorData table that the client raises itself.
    /// </summary>
    public enum eErrorType
    {
        eNameFilter = 2,
    }
}
