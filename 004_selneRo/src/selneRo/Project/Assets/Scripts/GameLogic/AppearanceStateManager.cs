using evvaRa.Charactor;

namespace selneRo.Project.Assets.Scripts.GameLogic
{
    /// <summary>
    /// The appearance states of a unit: which of its actions the HUD shows as open. Each mask is
    /// a DynamicCharactor state key.
    /// </summary>
    public static class AppearanceStateManager
    {
        public static class AppearanceStateMask
        {
            /// <summary>The hero may buy and equip from the battle shop (the shop state).</summary>
            public const int AppearanceMask_CanUseEquipFromBattle = (int)CharactorDataDefine.EACTORDATA.STATE_SHOP;
        }
    }
}
