namespace selneRo.Project.Assets.Scripts.GameHallScript.CharInfo
{
    /// <summary>
    /// One row of a player's battle record: the kind of battle (1 PVP, 2 PVE, 3 and 4 ranked
    /// kinds), the battles fought and the battles won.
    /// </summary>
    public class FightingCapacityData
    {
        public int typeID;
        public int battleTimes;
        public int winTimes;
    }
}
