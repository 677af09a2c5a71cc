using evvaRa.Charactor;

namespace selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor
{
    /// <summary>
    /// Keys of a hero's dynamic data that the skill panels follow.
    /// </summary>
    public enum SkillDataType
    {
        CurrentLevel = CharactorDataDefine.EACTORDATA.HERO_CURR_LEVEL,
    }
}
