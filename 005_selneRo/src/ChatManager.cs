using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the chat participants of the scene; participants register themselves when they start.
/// </summary>
public class ChatManager : MonoBehaviour
{
    static public ChatManager instance;

    List<ChatParticipant> mParticipants = new List<ChatParticipant>();

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    public void AddParticipant(ChatParticipant p)
    {
        if (!mParticipants.Contains(p))
            mParticipants.Add(p);
    }
}
