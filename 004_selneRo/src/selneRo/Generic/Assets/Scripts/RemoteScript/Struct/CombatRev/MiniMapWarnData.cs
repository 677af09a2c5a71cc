using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;

namespace selneRo.Generic.Assets.Scripts.RemoteScript.Struct.CombatRev
{
    /// <summary>
    /// A minimap ping sent to or from allies: where, what kind and whose team.
    /// </summary>
    public class MiniMapWarnData
    {
        public float x;
        public float y;
        public AlarmType type;
        public int teamID;

        public MiniMapWarnData()
        {
        }

        public MiniMapWarnData(float px, float py, int alarmType)
        {
            x = px;
            y = py;
            type = (AlarmType)alarmType;
        }
    }
}
