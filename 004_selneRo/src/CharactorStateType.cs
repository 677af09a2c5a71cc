/// <summary>
/// Unit states the battle buttons follow.
/// </summary>
public enum CharactorStateType
{
    SkillCanUse = evvaRa.Charactor.CharactorDataDefine.EACTORDATA.STATE_SKILL,
}
