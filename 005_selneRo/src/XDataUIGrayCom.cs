/*
 * Binds this game object to CodeUpdateManager by class name during Awake.
 */
using UnityEngine;

public class XDataUIGrayCom : MonoBehaviour
{
    void Awake ()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind (this.GetType ().Name, this.gameObject);
    }
    void Start()
    {
    }
}
