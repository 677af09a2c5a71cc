/*
 * Exposes room-name and password inputs and binds its GameObject to CodeUpdateManager in Awake.
 */
using UnityEngine;
using selneRo;

public class XDataLanCreateRoomPanel : XDataNGUIBasePanel
{
    public UIInput roomNameInput;
    public UIInput passwordInput;

    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
