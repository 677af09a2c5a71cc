using static evvaRa.Charactor.CharactorDataDefine;

namespace evvaRa.Charactor
{
    /// <summary>
    /// Keys of a fighter's dynamic data watched by the battle HUD, as the EACTORDATA attributes hold
    /// them.
    /// </summary>
    public enum EProjectDataID
    {
        ePDID_Gold = (int)EACTORDATA.HERO_CURR_BATTLE_MONEY,
    }
}
