/*
 * Panel holding a list of left-side button objects, with Awake passing its class name and
 * GameObject to CodeUpdateManager.bind.
 */
using System.Collections.Generic;
using UnityEngine;

public class XDataMenuPanel : XDataNGUIBasePanel
{
	/// <summary>
	/// The list starts empty rather than null; any serialized list replaces it.
	/// </summary>
	public List<GameObject> objLeftButtons = new List<GameObject>();

    private void Awake()
    {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
    }

    private void Start()
    {
        
    }
}
