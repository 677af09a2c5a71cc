/// <summary>
/// Keys of a hero's life in its dynamic data.
/// </summary>
public enum HeroPropertyType
{
    CURRENT_HP = evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_HP,
    TEMP_HP_MAX = evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_HP_LIMIT,
}
