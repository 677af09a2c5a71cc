namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// Which players an activity is for (the activity's tag).
    /// </summary>
    public enum UserTag
    {
        Invalid = 0,
        NewPlayer = 1,
        NewEmployee = 2,
        Vip = 3,
    }
}
