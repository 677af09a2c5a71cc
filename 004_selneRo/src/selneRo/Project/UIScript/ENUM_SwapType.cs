namespace selneRo.Project.UIScript
{
    /// <summary>
    /// Steps of a hero swap: asked, withdrawn, agreed, refused.
    /// </summary>
    public enum ENUM_SwapType
    {
        SwapRequest = 1,
        SwapCancel = 2,
        SwapAgreen = 3,
        SwapRefuse = 4,
    }
}
