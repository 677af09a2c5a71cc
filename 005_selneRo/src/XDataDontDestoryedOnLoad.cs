/*
 * Passes its class name and game object to the CodeUpdateManager singleton's bind in Awake.
 */
using UnityEngine;

public class XDataDontDestoryedOnLoad : MonoBehaviour
{
    // Use this for initialization
    void Awake ()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind (this.GetType ().Name, this.gameObject);
    }
    void Start()
    {
    }
}
