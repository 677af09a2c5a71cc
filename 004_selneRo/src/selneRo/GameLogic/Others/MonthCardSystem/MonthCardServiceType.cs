namespace selneRo.GameLogic.Others.MonthCardSystem
{
    /// <summary>
    /// Month card services, numbered as the display placeholder's XMonthCardServiceType (Power 1,
    /// CombatAward 2, WinCard 3), which the service display takes by value; the card kinds follow.
    /// </summary>
    public enum MonthCardServiceType
    {
        Power = 1, back = 1,
        auction = 2,
        win = 3, winning = 3,
        single = 4,
        married = 5,
    }
}
