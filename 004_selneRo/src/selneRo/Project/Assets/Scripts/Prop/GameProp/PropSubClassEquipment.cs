namespace selneRo.Project.Assets.Scripts.Prop.GameProp
{
    /// <summary>
    /// Sub classes of battle equipment.
    /// </summary>
    public enum PropSubClassEquipment
    {
        EQUIP_NORMAL_TYPE = 0,
        EQUIP_REMOTE_EYE_TYPE = 1,
    }
}
