namespace selneRo.GameLogic.GameHallLogic.RoomSystem
{
    /// <summary>
    /// A room member's status as NotifyPlayerStatus carries it (RoomMember.MemberState values).
    /// </summary>
    public enum EPlayerStatus
    {
        EPlayerStatus_UnReady = selneRo.GameLogic.Others.RoomMember.MemberState.UnReady,
    }
}
