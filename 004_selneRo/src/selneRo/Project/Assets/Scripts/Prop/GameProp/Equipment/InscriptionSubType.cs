namespace selneRo.Project.Assets.Scripts.Prop.GameProp.Equipment
{
    /// <summary>
    /// The colour of an inscription by its sub class (the sub classes of PropSubClass_Inscription:
    /// attack red, defence blue, recovery yellow, passive purple).
    /// </summary>
    public enum InscriptionSubType
    {
        InscriptionSubType_Red = 1,
        InscriptionSubType_Blue = 2,
        InscriptionSubType_Yellow = 3,
        InscriptionSubType_Purple = 4,
    }
}
