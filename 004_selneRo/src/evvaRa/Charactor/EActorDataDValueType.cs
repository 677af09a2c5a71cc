using static evvaRa.Charactor.CharactorDataDefine;

namespace evvaRa.Charactor
{
    /// <summary>
    /// Dynamic data keys the PC battle hero bar reads: level, experience, HP, MP and rage (the XP resource).
    /// </summary>
    public enum EActorDataDValueType
    {
        EADT_LEVEL = EACTORDATA.HERO_CURR_LEVEL,
        EADT_EXP = EACTORDATA.HERO_CURR_EXP,
        EADT_HP = EACTORDATA.HERO_CURR_HP,
        EADT_MAX_HP = EACTORDATA.HERO_CURR_HP_LIMIT,
        EADT_MP = EACTORDATA.HERO_CURR_MP,
        EADT_MAX_MP = EACTORDATA.HERO_CURR_MP_LIMIT,
        EADT_RAGE = EACTORDATA.HERO_CURR_XP,
        EADT_MAX_RAGE = EACTORDATA.HERO_CURR_XP_LIMIT,
    }
}
