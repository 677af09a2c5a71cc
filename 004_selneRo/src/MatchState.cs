/// <summary>
/// Whether a league match has begun.
/// </summary>
public enum MatchState
{
    UnStart = 0,
    Started = 1,
    Finished = 2,
}
