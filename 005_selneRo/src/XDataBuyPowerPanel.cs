/*
 * A panel subclass with no fields of its own. Awake binds its GameObject under its type name.
 */
using UnityEngine;

public class XDataBuyPowerPanel : XDataNGUIBasePanel
{
	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
	}
}
