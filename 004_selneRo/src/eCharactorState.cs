/// <summary>
/// Limits a unit may be put under (DynamicCharactor.SetState keys). Being controlled is the
/// EACTORDATA state; the attack, move and head-bar limits follow the skill system's states after
/// STATE_END.
/// </summary>
public enum eCharactorState
{
    CS_CANNOT_CONTROL = evvaRa.Charactor.CharactorDataDefine.EACTORDATA.STATE_CONTROLLERED,
    CS_CANNOTATTACK = evvaRa.Charactor.CharactorDataDefine.EACTORDATA.STATE_END + 6,
    CS_CANNOT_MOVE = evvaRa.Charactor.CharactorDataDefine.EACTORDATA.STATE_END + 7,
    CS_HIDE_HEAD = evvaRa.Charactor.CharactorDataDefine.EACTORDATA.STATE_END + 8,
}
