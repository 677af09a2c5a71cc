namespace selneRo.GameLogic.Others.MonthCardSystem
{
    /// <summary>Services a month card gives; two spellings share a value.</summary>
    public enum MonthCardServiceType
    {
        Power = 0,
        single = 1,
        married = 2,
        win = 3, winning = 3,
        back = 4,
        auction = 5,
    }
}
