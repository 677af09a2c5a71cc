using System.Collections.Generic;

namespace selneRo.GameLogic.Others
{
    /// <summary>The room of the older room screen: its host and slots.</summary>
    public class RoomInof
    {
        public int RoomID;
        public uint HostID;
        public List<RoomMember> Memebers = new List<RoomMember>();
    }
}
