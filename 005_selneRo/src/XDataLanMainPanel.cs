/*
 * Keeps a panel root reference and binds its GameObject to CodeUpdateManager on Awake.
 */
using UnityEngine;
using selneRo;

public class XDataLanMainPanel : XDataNGUIBasePanel
{
    public GameObject panelRoot;

    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
