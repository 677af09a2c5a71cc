using evvaRa.Charactor;

namespace selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor
{
    /// <summary>
    /// The dynamic data keys the teaching levels read, as CharactorDataDefine.EACTORDATA numbers.
    /// </summary>
    public enum EDynamicDataType
    {
        LEVEL = CharactorDataDefine.EACTORDATA.HERO_CURR_LEVEL,
        CURRENTHP = CharactorDataDefine.EACTORDATA.HERO_CURR_HP,
        MAXHP = CharactorDataDefine.EACTORDATA.HERO_CURR_HP_LIMIT,
        PKCOIN = CharactorDataDefine.EACTORDATA.HERO_CURR_BATTLE_MONEY,
    }
}
