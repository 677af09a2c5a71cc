namespace selneRo.GameLogic.GameHallLogic.Chip
{
    /// <summary>Kinds of chips (fragments); the panels spell some kinds differently and share the values.</summary>
    public enum ChipType
    {
        All = 0,
        Hero = 1, eHeroChip = 1,
        Skin = 2, eSkinChip = 2,
        Weapon = 3, eWeaponChip = 3, Weapon2 = 3,
        HeroTalentChip = 4, eTalentChip = 4, TalentStone = 4,
        WeaponStone = 5,
        BBJNP_WEAPON_REBUILD = 6,
    }
}
