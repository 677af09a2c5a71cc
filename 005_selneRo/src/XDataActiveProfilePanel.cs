/*
 * Holds the panel's bubble objects and check controls, and on Awake registers its GameObject with
 * CodeUpdateManager under its runtime type name.
 */
using UnityEngine;

public class XDataActiveProfilePanel : XDataNGUIBasePanel
{
    public GameObject[] bubbles;
    public GameObject checkBtn;
    public GameObject checkMark;

    // Use this for initialization
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
