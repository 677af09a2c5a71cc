/*
 * Groups the corps enums. Several members share one value, so the different names callers use
 * become the same integer when sent, and a number cast from the server compares equal to every
 * name it has.
 */
namespace selneRo.GameLogic.Others.CorpsSystem
{
    /// <summary>
    /// Corps enums. Callers spell some members differently; the spellings share one value.
    /// </summary>
    public class CorpsDefine
    {
        public enum CorpsType
        {
            CT_NORMAL = 0, Fixed = 0,
            CT_HEAVEN = 1, Examine = 1,
        }

        public enum MemberStatus
        {
            None = 0, Default = 0, MEMBER = 0, ORDINARY = 0,
            /// <summary>
            /// Six names share 1, so a status cast from the server's 1 equals each of them and any
            /// spelling works in a comparison.
            /// </summary>
            CAPTAIN = 1, Leader = 1, Lider = 1, CMS_President = 1, KING_LEADER = 1, MSE_Locale = 1,
            COCAPTAIN = 2, Manager = 2, MINISTER = 2,
        }

        public enum MemberState
        {
            /// <summary>
            /// Ban shares 0 with OFFLINE, so a member read as offline also compares equal to Ban.
            /// </summary>
            OFFLINE = 0, OffLine = 0, Ban = 0,
            ONLINE = 1, Online = 1, Active = 1,
            IN_BATTLE = 2,
        }

        public enum DealRequstType
        {
            Refuse = 0,
            Accept = 1, Agree = 1,
        }

        public enum RequestCorpsType
        {
            Apply = 0,
            Invite = 1,
        }

        public enum StatusModifyType
        {
            PROMOTED = 0,
            DEMOTED = 1,
        }
    }
}
