namespace selneRo.Generic.Assets.Scripts.RemoteScript.Struct.RankRev
{
    /// <summary>
    /// One reward the server grants for a season rank; the hall's NotifyRankRewardAck event
    /// carries a list of them.
    /// </summary>
    public class RankRewardArgs
    {
    }
}
