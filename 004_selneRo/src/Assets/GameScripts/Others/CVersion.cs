namespace Assets.GameScripts.Others
{
    /// <summary>
    /// The version of the resources the client runs with: the installed client's version.
    /// </summary>
    public static class CVersion
    {
        public static string GetUsedResourceVersion()
        {
            return Device.getVersion();
        }
    }
}
