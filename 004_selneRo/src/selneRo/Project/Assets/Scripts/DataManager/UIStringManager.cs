namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// Named ids of interface texts.
    /// </summary>
    public class UIStringManager
    {
        public static class UIStringLanguage
        {
            /// <summary>
            /// The connection to the server was lost.
            /// </summary>
            public const int LOST_CONNECT = 419;
        }
    }
}
