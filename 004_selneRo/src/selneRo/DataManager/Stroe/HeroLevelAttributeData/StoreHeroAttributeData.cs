using evvaRa.Charactor;

namespace selneRo.DataManager.Stroe.HeroLevelAttributeData
{
    /// <summary>
    /// One attribute of a hero at a store level: which attribute, and its value at that level.
    /// </summary>
    public class StoreHeroAttributeData
    {
        public CharactorDataDefine.EACTORDATA AttributeType;
        public int AttributeValue;
    }
}
