/// <summary>
/// Every method has an empty static body. Calls compile and return at once without doing anything,
/// no method hands back a value, and no room, message or connection state is kept.
/// </summary>
public class NearBinding
{
    public static void Setup(string displayName)
    { }

    public static void CreateRoom(string displayName, int maxClient)
    { } 

    public static void SearchRoom(string displayName)
    { }

    public static void JoinRoom(string displayName)
    { }

    public static void CloseRoom()
    { }

    public static void OpenRoom()
    { }

    public static void SendMassage(bool b, string msg)
    { }

    public static void SendBytesMassage(bool b, byte[] data)
    { }

    public static void Disconnect()
    { }

    public static void Kick(string displayName)
    { }

    public static void LeaveRoom()
    { }

    public static void SwitchRoomAvisible(bool b)
    { }

    public static void SwitchSearchRoom(bool b)
    { }
}
