namespace selneRo.Project.Assets.Scripts.DataManager.Char
{
    /// <summary>A hero a player owns or uses: skin, weapon and use counts.</summary>
    public class CharHeroData
    {
        public int hero_id;
        /// <summary>The hero's instance id (depot items bound to it carry it as BagId).</summary>
        public int hero_instance_id;
        public int hero_level;
        public int hero_charID;
        public int heroSkin_id;
        public int useWeaponID;
        public int lastUseTimes;
        public int FiveStarsPVPTime;

        public CharHeroData()
        {
        }

        /// <summary>
        /// A hero made on this side for a battle the client sets up itself (the tutorial, the
        /// offline double battle): id, instance (or seat), level and skin.
        /// </summary>
        public CharHeroData(int heroId, int instanceId, int level, int skinId)
        {
            hero_id = heroId;
            hero_instance_id = instanceId;
            hero_level = level;
            heroSkin_id = skinId;
        }
    }
}
