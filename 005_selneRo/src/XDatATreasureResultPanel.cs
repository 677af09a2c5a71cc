/*
 * Passes its runtime type name and GameObject to CodeUpdateManager's bind on Awake.
 */
using UnityEngine;

public class XDatATreasureResultPanel : XDataNGUIBasePanel
{
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
	}
}
