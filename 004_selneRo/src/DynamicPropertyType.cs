/// <summary>
/// Keys of a unit's dynamic data read as life, level and experience.
/// </summary>
public enum DynamicPropertyType
{
    eDynamicProperty_CurHPPercent = evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_HP,
    eDynamicProperty_MaxHPPercent = evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_HP_LIMIT,
    eDynamicProperty_Level = evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_LEVEL,
    eDynamicProperty_EXP = evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_EXP,
}
