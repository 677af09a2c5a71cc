/*
 * Copies mcolor into the color property named mColorName on the shared material, only when it
 * changes. The change therefore reaches every renderer that uses that material.
 */
using UnityEngine;



public class ColorAnimate : MonoBehaviour
{
    public Color mcolor = Color.white;
    public string mColorName = string.Empty;
    Color mlastcolor = Color.white;


	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (mcolor != mlastcolor)
        {
            mlastcolor = mcolor;
            if (mColorName != string.Empty && renderer != null && renderer.sharedMaterial != null)
            {
                renderer.sharedMaterial.SetColor(mColorName, mcolor);
            }
        }
	}
}
