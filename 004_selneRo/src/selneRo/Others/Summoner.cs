namespace selneRo.Others
{
    /// <summary>
    /// A player of a LAN or nearby room: who (Id, Name, head icon, server SrvID), the device
    /// (Mac), the seat (byPos, from 1) and whether ready.
    /// </summary>
    public class Summoner
    {
        public int Id;
        public string Name = string.Empty;
        public int HeadID;
        public int SrvID;
        public string Mac = string.Empty;
        public int byPos;
        public bool IsReady;
    }
}
