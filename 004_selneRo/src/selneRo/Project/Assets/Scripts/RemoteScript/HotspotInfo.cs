namespace selneRo.Project.Assets.Scripts.RemoteScript
{
    /// <summary>
    /// A LAN room found by the hotspot scan: its name and how many players are in / fit.
    /// </summary>
    public class HotspotInfo
    {
        public string hotName = string.Empty;
        public int nPlayers;
        public int nMaxPlayers;

        public string getHotName()
        {
            return hotName;
        }

        public bool match(string name)
        {
            return hotName == name;
        }
    }
}
