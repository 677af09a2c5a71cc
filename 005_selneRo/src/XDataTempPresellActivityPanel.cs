/*
 * Holds the texture, check box and tag, and jump and return buttons for a presell activity panel,
 * and registers them with CodeUpdateManager on Awake.
 */
using UnityEngine;

public class XDataTempPresellActivityPanel : XDataNGUIBasePanel
{
    public UITexture tex;
    public GameObject checkBox;
    public GameObject jumpBtn;
    public GameObject checkTag;
    public GameObject returnBtn;

    // Use this for initialization
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
