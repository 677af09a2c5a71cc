using evvaRa.Charactor;

namespace selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor
{
    /// <summary>
    /// The keys of a unit's dynamic data as the combat server sends them (CharactorDataDefine.EACTORDATA numbers).
    /// </summary>
    public static class DynamicData
    {
        public enum EDynamicDataType_Int
        {
            CHARACTOR_TYPE_HP_CUR = CharactorDataDefine.EACTORDATA.HERO_CURR_HP,
            CHARACTOR_TYPE_HP_MAX = CharactorDataDefine.EACTORDATA.HERO_CURR_HP_LIMIT,
        }
    }
}
