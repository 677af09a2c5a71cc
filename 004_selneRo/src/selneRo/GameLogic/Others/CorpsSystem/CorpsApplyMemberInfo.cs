namespace selneRo.GameLogic.Others.CorpsSystem
{
    /// <summary>A player who applied to join my corps.</summary>
    public class CorpsApplyMemberInfo
    {
        public int charID;
        public int serverID;
        public string name = string.Empty;
        public int icon;
        public int headFrameID;
        public int honor;
        public int countryID;
    }
}
