using UnityEngine;

/// <summary>
/// A panel with no fields that binds to CodeUpdateManager by type name on Awake.
/// </summary>
public class XDataPlayMethodPanel : XDataNGUIBasePanel 
{
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
	void Start()
	{

	}
}
