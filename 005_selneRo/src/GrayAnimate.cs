using UnityEngine;

[ExecuteInEditMode]
public class GrayAnimate : MonoBehaviour
{
   public Color       gray;
   public UIWidget    uiW;
   // Use this for initialization
	void Start ()
    {
        if(uiW == null)
            uiW = this.GetComponent<UIWidget>();
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Scales alpha 0..1 to an integer 0..1000; 0.5 gives 500.
        uiW.GrayVlaue = (int)(gray.a*1000);
	}
}
