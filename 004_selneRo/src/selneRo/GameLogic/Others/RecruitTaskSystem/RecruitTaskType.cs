namespace selneRo.GameLogic.Others.RecruitTaskSystem
{
    /// <summary>How often a recruit task resets.</summary>
    public enum RecruitTaskType
    {
        EveryDay = 1,
        EveryWeek = 2,
    }
}
