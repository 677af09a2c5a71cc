/// <summary>
/// Keys of a hero's dynamic data the skill bar follows.
/// </summary>
public enum SkillDataType
{
    CurrentLevel = evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_LEVEL,
}
