using static evvaRa.Charactor.CharactorDataDefine;

namespace evvaRa.Charactor
{
    /// <summary>
    /// A charactor's values as the test tools change them through DynamicData; the same ids as the
    /// EACTORDATA attributes (SP is the energy, MP).
    /// </summary>
    public enum eTASK_ATTR
    {
        CHARATTR_HP = EACTORDATA.HERO_CURR_HP,
        CHARATTR_XP = EACTORDATA.HERO_CURR_XP,
        CHARATTR_SP = EACTORDATA.HERO_CURR_MP,
        CHARATTR_EXP = EACTORDATA.HERO_CURR_EXP,
    }
}
