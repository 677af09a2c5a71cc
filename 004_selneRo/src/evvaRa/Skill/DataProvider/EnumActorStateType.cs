namespace evvaRa.Skill.DataProvider
{
    /// <summary>
    /// Unit states a skill puts on a unit (DynamicCharactor.GetState keys): ForbiddenAllSkill is
    /// the silence the skill system sets.
    /// </summary>
    public enum EnumActorStateType
    {
        ForbiddenAllSkill = SkillSystem.FSMStateType.SILENCE,
    }
}
