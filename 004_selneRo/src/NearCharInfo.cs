/// <summary>
/// A player in the near-field (LAN) room: who, which head icon, and whether ready.
/// </summary>
public class NearCharInfo
{
    public int charId;
    public string charName;
    public int headId;
    public bool ready;
}
