using System.Collections.Generic;
using evvaRa.Charactor;

namespace selneRo.DataManager.Stroe.HeroLevelAttributeData
{
    /// <summary>
    /// The attributes a hero has at one store level, and what reaching the level costs in each
    /// money (gold, diamonds, hero stones, tickets; 0 where it cannot be paid in that money).
    /// </summary>
    public class StoreHeroLevel
    {
        public int HeroID;
        public int Level;
        public List<StoreHeroAttributeData> Attributes = new List<StoreHeroAttributeData>();
        public int GoldCost;
        public int DiamondCost;
        public int StoneCost;
        public int TicketCost;

        /// <summary>
        /// The attribute of that type at this level, or null when the level does not set it.
        /// </summary>
        public StoreHeroAttributeData GetAttributeByType(CharactorDataDefine.EACTORDATA type)
        {
            return Attributes.Find(data => data.AttributeType == type);
        }
    }
}
