/*
 * Keeps a days label and a button reference, and binds the GameObject to CodeUpdateManager by
 * runtime type name during Awake.
 */
using UnityEngine;

public class XDataActivityAwardTimesTag : MonoBehaviour
{
    public UILabel days;
    public GameObject btn;

    // Use this for initialization
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
