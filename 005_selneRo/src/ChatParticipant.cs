using UnityEngine;


/// <summary>
/// You can attach this script to the chat participant prefabs used in the ChatManager examples.
/// </summary>

[AddComponentMenu("NGUI/Examples/Chat Participant")]
public class ChatParticipant : MonoBehaviour {
    /// <summary>
    /// Chat bubble prefab.
    /// </summary>

    public GameObject prefab;

    /// <summary>
    /// Which transform should the bubble be looking at?
    /// </summary>

    public Transform lookAt;

    HUDText mText;

    /// <summary>
    /// Object that actually displays the text.
    /// </summary>

    public HUDText hudText { get { return mText; } }

    void Start() {
        // Without a HUD root the bubble has no parent. So only this component is removed, not the
        // GameObject.
        if(HUDRoot.go == null) {
            Destroy(this);
            return;
        }

        // Add the specified prefab
        GameObject go = NGUITools.AddChild(HUDRoot.go, prefab);
        mText = go.GetComponentInChildren<HUDText>();

        // Make the bubble follow the parent
        UIFollowTarget follow = go.AddComponent<UIFollowTarget>();
        // The bubble tracks this participant's transform.
        follow.target = transform;

        // Registration happens only when a ChatManager exists.
        if(ChatManager.instance != null)
            ChatManager.instance.AddParticipant(this);
    }
}
