using static evvaRa.Charactor.CharactorDataDefine;

namespace evvaRa.Charactor
{
    /// <summary>
    /// Keys of a fighter's dynamic data the tutorial watches and changes; the same ids as the
    /// EACTORDATA attributes (PKCOIN is the battle money).
    /// </summary>
    public enum EDynamicDataType
    {
        LEVEL = EACTORDATA.HERO_CURR_LEVEL,
        CURRENTHP = EACTORDATA.HERO_CURR_HP,
        MAXHP = EACTORDATA.HERO_CURR_HP_LIMIT,
        PKCOIN = EACTORDATA.HERO_CURR_BATTLE_MONEY,
    }
}
