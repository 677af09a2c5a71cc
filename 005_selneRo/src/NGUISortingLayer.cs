/*
 * Start assigns sortingLayerName once to every Renderer that GetComponentsInChildren finds on this
 * object and its children. Renderers added later keep their own layer.
 */
using UnityEngine;

public class NGUISortingLayer : MonoBehaviour
{
    public string sortingLayerName = "ShowEffect";
	// Use this for initialization
	void Start ()
    {
        if (null == transform)
            return;
        Renderer[] gos = transform.GetComponentsInChildren<Renderer>();
        if (gos == null)
            return;
        for (int i = 0; i < gos.Length; i++)
        {
            gos[i].sortingLayerName = sortingLayerName;
        }
	}
}
