using evvaRa.Charactor;

namespace selneRo
{
    /// <summary>
    /// Unit states the battle HUD reads with DynamicCharactor.GetState; each is the state's key in CharactorDataDefine.EACTORDATA.
    /// </summary>
    public enum AttribType
    {
        /// <summary>The shop state: whether the unit may use the battle shop where it stands.</summary>
        CannotUseShop = CharactorDataDefine.EACTORDATA.STATE_SHOP,
    }
}
