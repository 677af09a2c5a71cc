using evvaRa.Charactor;

namespace selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor
{
    /// <summary>
    /// A hero's attributes by the ids its dynamic data keys them with.
    /// </summary>
    public enum HeroAttribute
    {
        CUR_HP = (int)CharactorDataDefine.EACTORDATA.HERO_CURR_HP,
        TotalHP = (int)CharactorDataDefine.EACTORDATA.HERO_CURR_HP_LIMIT,
    }
}
