/// <summary>
/// Static room name passed from the create page to the room page.
/// </summary>
public class LanRooomInfo
{
    public static string LanRoomName = string.Empty;
}
