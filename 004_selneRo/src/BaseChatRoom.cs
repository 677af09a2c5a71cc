using UnityEngine;
using selneRo.GameLogic.GameHallLogic.Chat;
using selneRo.GameLogic.GameHallLogic.ChatSystem;
using cybeZo;

/// <summary>
///     聊天室基类。
/// </summary>
public class BaseChatRoom : MonoBehaviour
{
    /// <summary>
    /// Base class for chat views. It binds a channel and target ID to a ChatRoom from ChatSystem.
    /// </summary>
    private ChatRoom mRoom;

    // ----------------------------------------------------------------------
    /// <summary>
    ///     频道。
    /// </summary>
    public ChatChannel channel { get; private set; }

    /// <summary>
    ///     目标 ID。
    /// </summary>
    public int targetID { get; private set; }

    /// <summary>
    ///     当前所在频道消息。
    /// </summary>
    public ChatRoom room
    {
        get { return mRoom; }
        private set { mRoom = value; }
    }

    // ----------------------------------------------------------------------
    /// <summary>
    ///     设置房间数据。
    /// </summary>
    /// <param name="eChannel"> 频道。 </param>
    /// <param name="iTargetId"> 目标 Actor ID。 </param>
    protected void SetRoomData(ChatChannel eChannel, int iTargetId)
    {
        channel = eChannel;
        targetID = iTargetId;

        // The room is looked up after channel and targetID are stored, so all three stay
        // consistent.
        UpdateChatRoom(channel, targetID);
    }

    /// <summary>
    ///     更新房间数据。
    /// </summary>
    /// <param name="channel"> 频道。 </param>
    /// <param name="targetId"> 目标 ID。 </param>
    protected void UpdateChatRoom(ChatChannel channel, int targetId)
    {
        // Reuses an existing room for this channel and target, and creates one only if none
        // exists, so a repeat call never makes a duplicate.
        room = ChatSystem.GetInstance().GetChatRoom(channel, targetId);
        if (room == null)
        {
            room = ChatSystem.GetInstance().CreateChatRoom(channel, targetId);
        }
    }

    // ----------------------------------------------------------------------
    /// <summary>
    ///     触发。
    /// </summary>
    protected virtual void Awake()
    {
    }
}
