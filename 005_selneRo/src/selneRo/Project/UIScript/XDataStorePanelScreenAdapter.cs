/*
 * Holds a UIGrid and binds its GameObject in Awake.
 */
using UnityEngine;
using selneRo;
namespace selneRo.Project.UIScript{
	/// <summary>
	/// Makes Unity run Awake in the editor too, so the bind call also happens outside play mode.
	/// </summary>
	[ExecuteInEditMode]
public class XDataStorePanelScreenAdapter : MonoBehaviour {
	
	public UIGrid uiGrid;
	
	void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
	
	// Use this for initialization
	void Start () {
	}
	
}

}
