/*
 * Panel that holds a UIGrid reference and, in Awake, passes its class name and GameObject to
 * CodeUpdateManager.bind.
 */
using UnityEngine;

public class XDataAcquirePropPanel : XDataNGUIBasePanel
{
	public UIGrid grid;

	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
	}
}
