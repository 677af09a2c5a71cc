namespace selneRo.Project.Assets.Scripts.DataManager.Error
{
    /// <summary>
    /// An error code the server answers with and the text shown for it.
    /// </summary>
    public class ErrorData
    {
        public int ErrorCode;
        public string ErrorDesc = string.Empty;
    }
}
