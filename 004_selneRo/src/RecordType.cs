/// <summary>
/// Who wrote an entry of a question thread: the player or customer service.
/// </summary>
public enum RecordType
{
    Player = 0,
    Service = 1,
}
