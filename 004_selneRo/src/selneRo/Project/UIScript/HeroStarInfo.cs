/*
 * Carries a hero ID, star level and PVP count, and HeroStarItem.UpdateHeroStarItemInfo reads the
 * ID and star level.
 */
namespace selneRo.Project.UIScript{
    public class HeroStarInfo{
        public int HeroID;
        public int StarLevel;
        public int PVPTimes;

        public HeroStarInfo() {}

        public HeroStarInfo(int heroId, int starLevel, int pvpTimes){
            this.HeroID = heroId;
            this.StarLevel = starLevel;
            this.PVPTimes = pvpTimes;
        }
    }
}
