/*
 * Holds the red-point, preheat and new markers for a package menu entry, and binds them to
 * CodeUpdateManager on Awake.
 */
using UnityEngine;

public class XDataPackageMenuItem : MonoBehaviour
{
    public GameObject redPoint;
    public GameObject PreheatMark;
    public GameObject NewMark;
    // Use this for initialization
	void Awake () 
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
	
}
