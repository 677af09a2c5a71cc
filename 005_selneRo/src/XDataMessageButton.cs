/*
 * Holds a red-point object and binds to CodeUpdateManager on Awake.
 */
using UnityEngine;

public class XDataMessageButton : MonoBehaviour
{
    public GameObject objRedPoint;

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }

}
