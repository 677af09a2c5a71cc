namespace evvaRa.Charactor
{
    /// <summary>
    /// Parameters of a charactor's state machine, set through SetState.
    /// </summary>
    public enum FSMParameter : uint
    {
        Dead = 0,
    }
}
