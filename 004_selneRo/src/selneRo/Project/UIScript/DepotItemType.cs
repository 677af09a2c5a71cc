namespace selneRo.Project.UIScript
{
    /// <summary>Tabs of the depot (bag).</summary>
    public enum DepotItemType
    {
        Default = 0,
        Consumables = 1,
        CompetitiveProps = 2,
    }
}
