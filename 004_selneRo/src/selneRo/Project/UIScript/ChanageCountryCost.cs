namespace selneRo.Project.UIScript
{
    /// <summary>
    /// How a change of country is paid for; sent as stCountryInfoParam.costType.
    /// </summary>
    public enum ChanageCountryCost
    {
        normal = 0,
    }
}
