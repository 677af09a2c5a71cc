namespace selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp
{
    /// <summary>
    /// The quality tiers of a prop's Quality column, 1 to 5 (the order of BattlePropManager.GetQualityColor).
    /// </summary>
    public enum Quality
    {
        E_Quality_White = 1,
        E_Quality_Green,
        E_Quality_Blue,
        E_Quality_Purple,
        E_Quality_Orange,
    }
}
