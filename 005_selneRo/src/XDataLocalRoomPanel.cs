/*
 * Holds local player item views plus ready and return buttons, and binds its GameObject to
 * CodeUpdateManager when Awake runs.
 */
using UnityEngine;
using selneRo;

public class XDataLocalRoomPanel : XDataNGUIBasePanel
{
    public XDataLocalPlayerItem_UI[] PlayItems;
    public GameObject ReadyBtn;
    public GameObject ReturnBtn;
    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
    void Start()
    {

    }
}
