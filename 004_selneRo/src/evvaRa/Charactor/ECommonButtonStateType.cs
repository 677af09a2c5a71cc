using static evvaRa.Charactor.CharactorDataDefine;

namespace evvaRa.Charactor
{
    /// <summary>
    /// States behind the common battle buttons, read through a hero's GetState; the same ids as the
    /// EACTORDATA states (the equipment button is the shop state).
    /// </summary>
    public enum ECommonButtonStateType
    {
        COMMONBUTTONSTATE_EQUIPMENT = EACTORDATA.STATE_SHOP,
    }
}
