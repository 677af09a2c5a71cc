using static evvaRa.Charactor.CharactorDataDefine;

namespace evvaRa.Charactor
{
    /// <summary>
    /// Names of a fighter's system states as the controls ask them with GetState; the same ids as
    /// the EACTORDATA states.
    /// </summary>
    public static class AttributeDefine
    {
        public enum eAttributeType
        {
            SYS_CANMOVE = EACTORDATA.STATE_MOVE,
            SYS_CANSKILL = EACTORDATA.STATE_SKILL,
            SYS_CANTARGETED = EACTORDATA.STATE_CAN_BE_TARGETED,
        }
    }
}
