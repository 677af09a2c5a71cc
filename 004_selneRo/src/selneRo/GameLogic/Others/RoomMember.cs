using cybeZo;

namespace selneRo.GameLogic.Others
{
    /// <summary>A slot of the older room screen and the member in it (MemberID 0 when empty).</summary>
    public class RoomMember
    {
        public enum MemberState
        {
            UnReady = 0,
            Ready = 1,
        }

        public enum PostionSate
        {
            Enable = 0,
            Disable = 1,
        }

        public int Position;
        public string MemberName = string.Empty;
        public TSimpleNotifier<uint> MemberID = new TSimpleNotifier<uint>();
        public TSimpleNotifier<MemberState> MemberReadyState = new TSimpleNotifier<MemberState>();
        public TSimpleNotifier<PostionSate> PositionState = new TSimpleNotifier<PostionSate>();
    }
}
