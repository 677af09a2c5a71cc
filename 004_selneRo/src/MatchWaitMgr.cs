using cybeZo;

/// <summary>
/// The match queue as the server reports it: the wait it estimates (seconds) and whether a join
/// arrived while the player was away from the hall, to be resumed there.
/// </summary>
public class MatchWaitMgr : TSingleton<MatchWaitMgr>, System.IDisposable
{
    public int EstimatedWaitTime = 0;
    public bool WaitJoin = false;

    /// <summary>
    /// The server's estimate for the queue just joined.
    /// </summary>
    public void OnMatchWait(int estimatedSeconds)
    {
        EstimatedWaitTime = estimatedSeconds < 0 ? 0 : estimatedSeconds;
    }

    /// <summary>
    /// A match was found while the hall wasn't showing; the hall resumes it.
    /// </summary>
    public void OnJoinWhileAway()
    {
        WaitJoin = true;
    }

    public void Dispose()
    {
        EstimatedWaitTime = 0;
        WaitJoin = false;
    }
}
