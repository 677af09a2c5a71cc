/*
 * Exposes a chat popup list, no-chat and choose-chat objects and a tips label, and binds its
 * GameObject to CodeUpdateManager in Awake.
 */
using UnityEngine;
using selneRo;

public class XDataChooseChatMessage : MonoBehaviour
{
    public GameObject chatMessagePopupList;
    public GameObject noChat;
    public GameObject chooseChat;
    public UILabel lbTips;

    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
