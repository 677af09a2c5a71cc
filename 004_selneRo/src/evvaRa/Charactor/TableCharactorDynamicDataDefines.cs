using static evvaRa.Charactor.CharactorDataDefine;

namespace evvaRa.Charactor
{
    /// <summary>
    /// Keys of a fighter's dynamic data (DynamicData.GetValue / AddDataChangeListener): the current
    /// value and its limit of HP, XP and magic, as the EACTORDATA attributes hold them.
    /// </summary>
    public static class TableCharactorDynamicDataDefines
    {
        public const int DYNAMIC_CHARACTOR_HP = (int)EACTORDATA.HERO_CURR_HP;
        public const int STATIC_CHARACTOR_HP_MAX = (int)EACTORDATA.HERO_CURR_HP_LIMIT;
        public const int DYNAMIC_CHARACTOR_XP = (int)EACTORDATA.HERO_CURR_XP;
        public const int STATIC_CHARACTOR_XP_MAX = (int)EACTORDATA.HERO_CURR_XP_LIMIT;
        public const int DYNAMIC_CHARACTOR_MAGIC = (int)EACTORDATA.HERO_CURR_MP;
        public const int STATIC_CHARACTOR_MAGIC_MAX = (int)EACTORDATA.HERO_CURR_MP_LIMIT;
    }
}
