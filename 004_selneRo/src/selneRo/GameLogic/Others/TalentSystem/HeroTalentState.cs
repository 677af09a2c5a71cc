namespace selneRo.GameLogic.Others.TalentSystem
{
    /// <summary>A talent's state for a hero; the talent panels spell the states differently and share the values.</summary>
    public enum HeroTalentState
    {
        Lock = 0, BeLocking = 0, StateNotInLearn = 0,
        Active = 1, Actived = 1, StateLearned = 1, StateEquipped = 1,
        Next = 2, CanActived = 2, StateInLearn = 2,
        Inactive = 3, NoCondition = 3,
        NotMaxCondition = 4,
        Selected = 5, BeSelectedState = 5,
        Star = 6,
        NormalState = 7,
    }
}
