using UnityEngine;

public class UIGrayCom : MonoBehaviour {

    GameObject go;

    void Start()
    {
        // The sprites start grayed as soon as the component starts.
        GrayUI(true);
    }
	
	//set the gray state of every sprite under the object, inactive ones included
	public void GrayUI(bool bGray)
	{
        if (go == null)
            go = gameObject;
        // Passing true includes inactive children, so sprites that are shown later are grayed as
        // well.
        foreach (UISprite temp in go.GetComponentsInChildren<UISprite>(true))
		{
            temp.Gray = bGray;
		}
	}
	
	
}
