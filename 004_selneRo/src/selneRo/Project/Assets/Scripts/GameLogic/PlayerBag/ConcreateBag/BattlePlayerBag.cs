namespace selneRo.Project.Assets.Scripts.GameLogic.PlayerBag.ConcreateBag
{
    /// <summary>
    /// Slot counts of the battle bags and the named slots of the item bag.
    /// </summary>
    public static class BattlePlayerBag
    {
        public enum ItemIndex
        {
            Item1 = 0,
            Item2 = 1,
        }

        public static int SlotCount(BattleBagType type)
        {
            switch (type)
            {
                case BattleBagType.HeroBattleBag: return 6;
                case BattleBagType.ITEM_BAG: return 2;
                case BattleBagType.BATTLE_PACK_TYPE_EYE: return 3;
                default: return 1;
            }
        }
    }
}
