namespace selneRo.Project.Assets.Scripts.DataManager.Char
{
    /// <summary>A hero a player owns or uses: skin, weapon and use counts.</summary>
    public class CharHeroData
    {
        public int hero_id;
        /// <summary>The hero's instance id (depot items bound to it carry it as BagId).</summary>
        public int hero_instance_id;
        public int hero_charID;
        public int heroSkin_id;
        public int useWeaponID;
        public int lastUseTimes;
        public int FiveStarsPVPTime;
    }
}
