/*
 * Holds three message-type objects and a no-message tag, and binds them to CodeUpdateManager under
 * the runtime type name in Awake.
 */
using UnityEngine;

public class XDataMessagePanel : XDataNGUIBasePanel
{
    public GameObject friendApplyMsg;
    public GameObject corpsInviteMsg;
    public GameObject mailMsg;
    public GameObject noMsgTag;

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
