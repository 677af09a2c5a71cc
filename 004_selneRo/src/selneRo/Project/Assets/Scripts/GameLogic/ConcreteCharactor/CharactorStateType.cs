using evvaRa.Charactor;

namespace selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor
{
    /// <summary>
    /// Actor states the battle panels follow: SkillCanUse is the skill state, off while the actor
    /// may not cast.
    /// </summary>
    public enum CharactorStateType
    {
        SkillCanUse = CharactorDataDefine.EACTORDATA.STATE_SKILL,
    }
}
