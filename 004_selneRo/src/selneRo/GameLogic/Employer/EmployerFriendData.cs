namespace selneRo.GameLogic.Employer
{
    /// <summary>A recruited friend (or my recruiter): who, and when the bond ends (seconds since 1970).</summary>
    public class EmployerFriendData
    {
        public int SumId;
        public int SrvId;
        public string Name = string.Empty;
        public int HeadId;
        public int HeadFrame;
        public int Country;
        public int EndTime;
    }
}
