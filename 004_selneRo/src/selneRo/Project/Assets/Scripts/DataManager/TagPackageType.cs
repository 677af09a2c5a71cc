namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// Bags a depot prop may sit in (the prop's BagType): the PVP rune bag.
    /// </summary>
    public enum TagPackageType
    {
        TagPackagePVP_Rune = 3,
    }
}
