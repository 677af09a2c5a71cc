namespace evvaRa.Charactor
{
    /// <summary>
    /// States of the common battle buttons, read through a hero's GetState.
    /// </summary>
    public enum ECommonButtonStateType
    {
        COMMONBUTTONSTATE_EQUIPMENT = 0,
    }
}
