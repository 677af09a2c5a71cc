namespace selneRo
{
    /// <summary>
    /// The answer to a team invite.
    /// </summary>
    public class RequestResponseInviteSend
    {
        /// <summary>
        /// What the EUILogicEvent_RequestResponseInvite event carries: the inviting team and
        /// isAgree (1 accept, 0 decline).
        /// </summary>
        public struct ResponseInviteData
        {
            public int teamId;
            public int isAgree;
        }
    }
}
