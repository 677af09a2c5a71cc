using static evvaRa.Charactor.CharactorDataDefine;

/// <summary>
/// Keys of a unit's dynamic data under the names the advanced tutorial writes them.
/// </summary>
public static class DynaAttributeType
{
    /// <summary>Percent on the base life limit: no EACTORDATA number holds it, so it takes the first reserved slot.</summary>
    public const int maxhp_base_percent = (int)EACTORDATA.HERO_APPEND_VALUE;
    public const int totalexp = (int)EACTORDATA.HERO_CURR_EXP;
}
