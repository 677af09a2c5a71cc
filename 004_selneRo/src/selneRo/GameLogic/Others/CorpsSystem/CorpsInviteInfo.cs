/*
 * One received invitation, filled by InviteMgr.OnInviteList; both names start as empty strings.
 */
namespace selneRo.GameLogic.Others.CorpsSystem
{
    /// <summary>An invitation to join a corps.</summary>
    public class CorpsInviteInfo
    {
        public int corpsID;
        public int corpsServerID;
        public int corpsIconID;
        public string corpsName = string.Empty;
        public string inviterName = string.Empty;
    }
}
