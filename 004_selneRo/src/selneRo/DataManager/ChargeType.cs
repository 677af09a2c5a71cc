namespace selneRo.DataManager
{
    /// <summary>Kinds of charge item; the panels spell some kinds differently and share the values.</summary>
    public enum ChargeType
    {
        CHARGE_TYPE_NULL = 0,
        Static = 1,
        MonthCard = 2, MONTH_CARD = 2, ChargeType_MonthCard = 2, CARD1 = 2,
        CARD2 = 3,
        WINCARD = 4, SUPREMACY_WIN_CARD = 4,
        AUCTION_MONTH_CARD = 5,
        BACK_MARKET_MONTH_CARD = 6,
        CashCardBegin = 7,
    }
}
