/*
 * Gives the MeshFilter an empty mesh with only bounds. The renderer's visibility callbacks then
 * fire as that box enters or leaves a camera's view, showing or hiding obj.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer),typeof(MeshFilter))]
public class ObjectCulling : MonoBehaviour 
{
    public GameObject obj;
    public Vector3 bound=new Vector3(1,1,1);
	
    public void Awake()
    {
        InitBound();
    }

    public void Init(GameObject chld)
    {
        obj = chld;
        InitBound();
    }

    void InitBound()
    {
        MeshFilter m = GetComponent<MeshFilter>();
        m.mesh = new Mesh();
        // Bounds takes a size, so the default (1,1,1) is a unit cube centered on the origin.
        m.mesh.bounds = new Bounds(Vector3.zero, bound);
    }

    public void OnBecameVisible()
    {
        if (!obj.activeSelf)
        {
            obj.SetActive(true);
        }
    }

    public void OnBecameInvisible()
    {
        if (obj.activeSelf)
        {
            obj.SetActive(false);
        }
    }
}
