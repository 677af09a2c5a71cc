namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// One server entry: "Public" gives the address that answers with the publish gates,
    /// "DGate" the gate to fall back on.
    /// </summary>
    public class ServerInfo
    {
        public string Name = string.Empty;
        public string Ip = string.Empty;
        public int Port;
    }
}
