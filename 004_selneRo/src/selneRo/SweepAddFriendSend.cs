namespace selneRo
{
    /// <summary>
    /// The request that adds the player whose QR code was scanned as a friend.
    /// </summary>
    public class SweepAddFriendSend
    {
        /// <summary>What the UI_SweepAdd event carries: the scanned player and his server.</summary>
        public class AddFriendData
        {
            public int sumId;
            public short serverId;
        }
    }
}
