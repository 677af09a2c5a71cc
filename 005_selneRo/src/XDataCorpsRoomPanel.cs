/*
 * Keeps a corps room's player root and its 3v3 and 5v5 mode objects; bound through
 * CodeUpdateManager in Awake.
 */
using UnityEngine;

public class XDataCorpsRoomPanel : XDataNGUIBasePanel
{
    public Transform playersRoot;
    public GameObject objMatch3v3Mode;
    public GameObject objMatch5v5Mode;

    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
