namespace selneRo.Project.UIScript
{
    /// <summary>
    /// A hero's six-slot build for a battle kind.
    /// </summary>
    public class PrepareBattleRecommendEquipment
    {
        public int HeroId;
        public int[] BagItems = new int[6];
    }
}
