using evvaRa.Charactor;

namespace selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor
{
    /// <summary>
    /// The unit states that say what a unit may do now (DynamicCharactor.GetState keys).
    /// </summary>
    public static class AttributeDefine
    {
        public enum eAttributeType
        {
            SYS_CANTARGETED = CharactorDataDefine.EACTORDATA.STATE_CAN_BE_TARGETED,
            SYS_CANSKILL = CharactorDataDefine.EACTORDATA.STATE_SKILL,
            SYS_CANMOVE = CharactorDataDefine.EACTORDATA.STATE_CAN_JOYSTICK,
        }
    }
}
