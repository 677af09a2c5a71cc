namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// One HTTP download as its result is handed on: the file it saved, the server it belongs to and
    /// the type name of the manager that asked for it. m_nCurDownLoadTotalLen adds up the bytes of
    /// an update's downloads.
    /// </summary>
    public class HttpManager
    {
        public static int m_nCurDownLoadTotalLen = 0;

        public string assetName = string.Empty;

        public int serverId;

        public string user_target_type = string.Empty;
    }
}
