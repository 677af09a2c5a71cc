using System.Collections.Generic;
using LitJson;
using selneRo.GameLogic.Others;
using selneRo.Project.Assets.Scripts.DataManager;

/// <summary>
/// Which friend room kinds (five-player room, ladder…) the server has opened. Every kind counts
/// as open until the server's switch list (MSG_ROOM_SWITCH: {closed:[type, ...]}) says otherwise.
/// </summary>
public static class FriendHelper
{
    public const int MSG_ROOM_SWITCH = 6111;

    private static readonly HashSet<int> s_closed = new HashSet<int>();

    static FriendHelper()
    {
        HallRequest.Listen(MSG_ROOM_SWITCH, OnRoomSwitch);
    }

    public static bool IsOpenByType(EM_FriendRoomType type)
    {
        return !s_closed.Contains((int)type);
    }

    public static void OnRoomSwitch(JsonData data)
    {
        s_closed.Clear();
        foreach (JsonData one in HallRequest.GetList(data, "closed"))
            s_closed.Add((int)one);
    }
}
