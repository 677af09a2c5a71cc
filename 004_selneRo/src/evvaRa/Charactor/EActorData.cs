using static evvaRa.Charactor.CharactorDataDefine;

namespace evvaRa.Charactor
{
    /// <summary>
    /// Dynamic data keys the battle hero bar reads: HP, energy (the XP resource) and magic (MP).
    /// </summary>
    public enum EActorData
    {
        ATT_CUR_HP = EACTORDATA.HERO_CURR_HP,
        ATT_MAX_HP = EACTORDATA.HERO_CURR_HP_LIMIT,
        ATT_CUR_ENERGY = EACTORDATA.HERO_CURR_XP,
        ATT_MAX_ENERGY = EACTORDATA.HERO_CURR_XP_LIMIT,
        ATT_CUR_MAGIC = EACTORDATA.HERO_CURR_MP,
        ATT_MAX_MAGIC = EACTORDATA.HERO_CURR_MP_LIMIT,
    }
}
