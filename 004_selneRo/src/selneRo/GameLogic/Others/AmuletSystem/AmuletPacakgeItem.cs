using selneRo.DataManager.Amulet;

namespace selneRo.GameLogic.Others.AmuletSystem
{
    /// <summary>A charm I own: its instance and its level record.</summary>
    public class AmuletPacakgeItem
    {
        public int ItemInstanceID;
        public AmuletLevelData Data;
    }
}
