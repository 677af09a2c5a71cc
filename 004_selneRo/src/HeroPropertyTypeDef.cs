/// <summary>
/// Keys of a hero's dynamic data.
/// </summary>
public static class HeroPropertyTypeDef
{
    public enum PropertyKeyType
    {
        PROP_CHARACTOR_CUR_HP = evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_HP,
        PROP_CHARACTOR_MAX_HP = evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_HP_LIMIT,
    }
}
