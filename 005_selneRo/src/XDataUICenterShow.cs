/*
 * In Awake, registers this game object with CodeUpdateManager's bind under the class name.
 */
using UnityEngine;
using selneRo.Project.UIScript;

public class XDataUICenterShow : MonoBehaviour
{
    void Awake ()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind (this.GetType ().Name, this.gameObject);
    }
    // Use this for initialization
    void Start()
    {
    }
}
