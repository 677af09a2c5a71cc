namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// An answer to a match invitation.
    /// </summary>
    public class MatchInviteParam
    {
        public int matchID;
        public bool isAgreeOrRefuse;
    }
}
