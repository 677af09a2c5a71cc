using UnityEngine;

public class HideUI : MonoBehaviour 
{
    UIWidget[] uis;

	// Use this for initialization
	void Start () 
    {
        uis = transform.GetComponentsInChildren<UIWidget>();
	}
	
	// Update is called once per frame
	void Update () 
    {
	    
	}

    /// <summary>
    /// Runs after Update, so child widgets re-enabled during the frame are hidden again. Only
    /// widgets found at Start are covered.
    /// </summary>
    void LateUpdate()
    {
        for (int i = 0; i < uis.Length; i++)
        {
            if (uis[i].enabled)
            {
                uis[i].enabled = false;
            }
        }
    }
}
