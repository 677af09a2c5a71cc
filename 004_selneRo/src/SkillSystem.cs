/// <summary>
/// States a skill can put a unit in, as the unit state ids the skill system uses (after the
/// character states, which end at 3030).
/// </summary>
public static class SkillSystem
{
    public static class FSMStateType
    {
        public const int SILENCE = (int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.STATE_END + 1;
        public const int INVINCIBLE = (int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.STATE_END + 2;
    }
}
