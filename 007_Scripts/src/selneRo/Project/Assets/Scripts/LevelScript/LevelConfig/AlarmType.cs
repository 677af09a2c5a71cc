namespace selneRo.Project.Assets.Scripts.LevelScript.LevelConfig
{
    /// <summary>
    /// Starts at 1, so 0 is not a named alarm.
    /// </summary>
    public enum AlarmType
    {
        Attack = 1,     //攻击
        Defend = 2,     //防御
    }
}
