/*
 * Holds a gray flag and a bloom value, and in Awake binds its game object to CodeUpdateManager
 * under its class name.
 */
using UnityEngine;

public class XDataGrayAndBoom : MonoBehaviour
{
    public bool gray;
    public float bloom;
    // Use this for initialization
    void Awake ()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind (this.GetType ().Name, this.gameObject);
    }
    void Start()
    {
    }
}
