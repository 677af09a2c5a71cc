/*
 * Panel holding an AudioSource and a root UIWidget, with Awake passing its class name and
 * GameObject to CodeUpdateManager.bind.
 */
using UnityEngine;

public class XDataWarningTvPanel : XDataNGUIBasePanel
{
	public AudioSource mSound;
	public UIWidget mRoot;

	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
	}

	private void Start()
	{
	}
}
