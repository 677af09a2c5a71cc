/*
 * At Start, puts every renderer on this object and its active children into the named sorting
 * layer and gives each one's material the render queue value.
 */
using UnityEngine;
/// <summary>
/// 层级修正
/// </summary>
public class SortingLayer : MonoBehaviour {

    public string sortingLayername = "ShowEffect";
    public int quene = 2000;
	void Awake () {
        
	}
	void Start () {
        if (null ==  transform)
        {
            return;
        }
	    // GetComponentsInChildren includes this object itself but skips inactive children.
	    Renderer[] renderers = transform.GetComponentsInChildren<Renderer>();
        if (null == renderers)
        {
            return;
        }
        for (int i = 0; i < renderers.Length; ++i)
        {
            renderers[i].sortingLayerName = sortingLayername;
            // Reading material makes a copy for each renderer, so the shared asset keeps its
            // queue. Only the first material of each renderer is changed.
            renderers[i].material.renderQueue = quene;
        }
	}
}
