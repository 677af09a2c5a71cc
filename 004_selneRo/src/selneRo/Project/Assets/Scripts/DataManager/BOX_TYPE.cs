namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// Sub-classes of box props: one opened with the open button, one opened with the use button.
    /// </summary>
    public enum BOX_TYPE
    {
        UNOPEN = 1,
        UNUSE = 2,
    }
}
