namespace selneRo.Project.UIScript
{
    /// <summary>
    /// A country-change request raised with UILogic_Event_ModifyNationality: the new country and
    /// how it is paid for.
    /// </summary>
    public struct stCountryInfoParam
    {
        public int countryID;
        public byte costType;
    }
}
