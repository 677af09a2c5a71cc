/*
 * A button script with no fields that only binds its GameObject to CodeUpdateManager in Awake.
 */
using UnityEngine;

public class XDataObserverBtn : MonoBehaviour
{


    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }

}
