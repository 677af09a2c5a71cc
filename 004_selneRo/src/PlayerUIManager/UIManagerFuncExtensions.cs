namespace PlayerUIManager
{
    /// <summary>
    /// UIManager calls written as static calls.
    /// </summary>
    public static class UIManagerFuncExtensions
    {
        public static T GetPanel<T>(this UIManager manager, string panelName, bool bCreate) where T : NGUIBasePanel
        {
            return manager.GetPanel<T>(panelName, bCreate);
        }
    }
}
