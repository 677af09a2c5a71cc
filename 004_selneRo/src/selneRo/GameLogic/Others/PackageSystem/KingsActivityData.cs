namespace selneRo.GameLogic.Others.PackageSystem
{
    /// <summary>The fixed part of a kings (skin) activity entry.</summary>
    public class KingsActivityData
    {
        public int ID;
        public int page;
        public int heroID;
        public int skinID;
        public int angelWeaponID;
    }
}
