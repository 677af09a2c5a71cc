namespace selneRo.Project.Assets.Scripts.LevelScript.LevelConfig
{
    /// <summary>
    /// Starts at 1, so 0 is not a named alarm.
    /// </summary>
    public enum AlarmType
    {
        Attack = 1,     //攻击
        Defend = 2,     //防御
        // The names the minimap ping uses: an enemy ping is an attack call, one on the own side a defence call.
        AlarmType_Enemy = Attack,
        AlarmType_Self = Defend,
    }
}
