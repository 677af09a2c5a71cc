namespace selneRo.GameLogic.Others.PackageSystem
{
    /// <summary>
    /// Activity tags the bubbles mark specially: the recruited-player tag (UserTag.NewEmployee).
    /// </summary>
    public enum TAG_TYPE
    {
        NUM_ROW_EMPLOYER_TAG = selneRo.Project.Assets.Scripts.DataManager.UserTag.NewEmployee,
    }
}
