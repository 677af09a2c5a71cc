using UnityEngine;
using selneRo;

///<summary>
///for script generate ingore
///</summary>
public class XDataChangeHeadPanel : XDataNGUIBasePanel {

    /// <summary>
    /// Parent transform under which head frame items are placed, laid out by the grid.
    /// </summary>
    public Transform headFrameItemRoot;
    public UIGrid pageContentTable;
   

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
    }
    
    // Use this for initialization
	void Start () {
	
	}
}
