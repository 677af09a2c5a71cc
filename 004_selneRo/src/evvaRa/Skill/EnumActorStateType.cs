using static evvaRa.Charactor.CharactorDataDefine;

namespace evvaRa.Skill
{
    /// <summary>
    /// Fighter states the skill buttons watch; the same ids as the EACTORDATA states
    /// (ForbiddenAllSkill is the state that tells whether skills may be used).
    /// </summary>
    public enum EnumActorStateType
    {
        ForbiddenAllSkill = EACTORDATA.STATE_SKILL,
    }
}
