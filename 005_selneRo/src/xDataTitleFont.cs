/*
 * Registers its game object with CodeUpdateManager under its class name in Awake.
 */
using UnityEngine;

public class xDataTitleFont : MonoBehaviour
{
    void Awake ()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind (this.GetType ().Name, this.gameObject);
    }
}
