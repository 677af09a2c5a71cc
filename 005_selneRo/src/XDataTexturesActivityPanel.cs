/*
 * Holds an item object plus prior and next objects for a texture activity panel, and binds them to
 * CodeUpdateManager on Awake.
 */
using UnityEngine;

public class XDataTexturesActivityPanel : XDataNGUIBasePanel
{
    public GameObject item;
    public GameObject prior;
    public GameObject next;

    // Use this for initialization
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
