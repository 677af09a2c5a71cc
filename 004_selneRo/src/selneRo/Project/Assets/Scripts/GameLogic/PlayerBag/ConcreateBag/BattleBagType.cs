namespace selneRo.Project.Assets.Scripts.GameLogic.PlayerBag.ConcreateBag
{
    /// <summary>
    /// The bags a unit carries in battle. Callers name the equipment bag and the item bag several
    /// ways; each name has its bag's value.
    /// </summary>
    public enum BattleBagType
    {
        HeroBattleBag = 0,
        BBT_Equip = HeroBattleBag,
        BagType_HeroBag = HeroBattleBag,
        HERO_EQUIP_BAG = HeroBattleBag,
        Equiptment = HeroBattleBag,
        Battle_Equipment = HeroBattleBag,
        BATTLE_PACK_TYPE_LOCAL_FIRST = HeroBattleBag,
        BATTLE_PROP_BAG = HeroBattleBag,
        BagType_ZhanDouBaoGuo = HeroBattleBag,
        ShopBag = HeroBattleBag,
        BBT_PVPGame = HeroBattleBag,
        BBT_OBToos = HeroBattleBag,
        ITEM_BAG = 1,
        BBT_TEMPORARY = ITEM_BAG,
        EXTRA_BAG = ITEM_BAG,
        BATTLE_PACK_TYPE_EYE = 2,
        BBT_PetArea = 3,
        BBT_WEAPON = 4,
    }
}
