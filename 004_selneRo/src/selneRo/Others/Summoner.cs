namespace selneRo.Others
{
    /// <summary>
    /// A player of a nearby (LAN or hotspot) room: who they are, their device, their seat and
    /// whether they are ready.
    /// </summary>
    public class Summoner
    {
        public int Id;
        public string Name = string.Empty;
        /// <summary>The device's address; seat swaps name players by it.</summary>
        public string Mac = string.Empty;
        /// <summary>The server in the top byte (SrvID >> 24 is the server id).</summary>
        public int SrvID;
        public int HeadID;
        /// <summary>Seat, from 1; 0 while unseated.</summary>
        public int byPos;
        public bool IsReady;
    }
}
