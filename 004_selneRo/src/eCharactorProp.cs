/// <summary>
/// Keys of a unit's attack, defence, life and gold in its dynamic data.
/// </summary>
public enum eCharactorProp
{
    CP_ATTRACK_VALUE = evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_AD,
    CP_DEFENCE_VALUE = evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_ARMOR,
    CP_HP_VALUE_MAXIMUM = evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_HP_LIMIT,
    CP_MoneyGold = evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_BATTLE_MONEY,
}
