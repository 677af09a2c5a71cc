/*
 * Panel holding an effect object and a list of button objects, with Awake passing its class name
 * and GameObject to CodeUpdateManager.bind.
 */
using UnityEngine;
using System.Collections.Generic;

public class XDataOffLineMenuPanel : XDataNGUIBasePanel
{
	public GameObject effect;
	public List<GameObject> objButtons = new List<GameObject>();

	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
	}
}
