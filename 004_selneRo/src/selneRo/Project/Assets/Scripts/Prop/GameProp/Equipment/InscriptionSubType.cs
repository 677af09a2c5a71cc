namespace selneRo.Project.Assets.Scripts.Prop.GameProp.Equipment
{
    /// <summary>
    /// The colour of an inscription (gem) prop, as its SubClass holds it; the numbers follow the
    /// gem types (red attack 1, blue defence 2, yellow 3, purple 4) of the gem table.
    /// </summary>
    public enum InscriptionSubType
    {
        InscriptionSubType_None = 0,
        InscriptionSubType_Red = 1,
        InscriptionSubType_Blue = 2,
        InscriptionSubType_Yellow = 3,
        InscriptionSubType_Purple = 4,
    }
}
