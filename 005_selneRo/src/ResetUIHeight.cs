using UnityEngine;

public class ResetUIHeight : MonoBehaviour {

	public UIWidget t;
	// Use this for initialization
	void Start () {
        // Without an NGUISize instance, the widget keeps its own height.
        if (NGUISize.Instance != null)
        {
            t.height = NGUISize.Instance.FixedHeight;
        }
	}
	
	// Update is called once per frame
	void Update () {
	}
}
