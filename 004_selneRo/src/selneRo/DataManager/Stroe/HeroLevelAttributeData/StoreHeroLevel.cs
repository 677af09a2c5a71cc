using System.Collections.Generic;
using evvaRa.Charactor;

namespace selneRo.DataManager.Stroe.HeroLevelAttributeData
{
    /// <summary>
    /// The attributes a hero has at one store level.
    /// </summary>
    public class StoreHeroLevel
    {
        public int HeroID;
        public int Level;
        public List<StoreHeroAttributeData> Attributes = new List<StoreHeroAttributeData>();

        /// <summary>
        /// The attribute of that type at this level, or null when the level does not set it.
        /// </summary>
        public StoreHeroAttributeData GetAttributeByType(CharactorDataDefine.EACTORDATA type)
        {
            return Attributes.Find(data => data.AttributeType == type);
        }
    }
}
