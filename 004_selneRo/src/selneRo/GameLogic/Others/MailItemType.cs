namespace selneRo.GameLogic.Others
{
    /// <summary>What a mail attachment is; the panels spell some kinds differently and share the values.</summary>
    public enum MailItemType
    {
        MIT_None = 0,
        MIT_Gold = 1, MIT_GOLD = 1,
        MIT_Diamond = 2, MIT_MONEY = 2,
        MIT_DRAGONCOIN = 3,
        MIT_Prop = 4, MIT_ITEM = 4,
        MIT_Talent = 5, MIT_TALENTRUNE = 5,
        MIT_GOLDRUNE = 6,
        MIT_GOLDRUNE_POWER = 7,
        MIT_DynamicCharactor = 8,
        MIT_HeroSkin = 9,
        MIT_DoubleCard = 10,
        MIT_BaodiCard = 11,
        MIT_MapTiltle = 12,
        MIT_MapShake = 13,
        MIT_MapFrame = 14,
        MIT_UserFrame = 15,
        MIT_Title = 16,
        MIT_IconFrame = 17,
        MIT_OfficePosition = 18,
        MIT_NineShieldPos = 19,
        MAIL_ITEM_VOUCHER = 20,
        MAIL_ITEM_GOLD_VOUCHER = 21,
        MAIL_ITEM_DIAMOND_VOUCHER = 22,
    }
}
