/*
 * Holds a root object and a label, and binds its GameObject to CodeUpdateManager on Awake.
 */
using UnityEngine;
using selneRo;

public class XDataMailAwardItem : MonoBehaviour
{
    public GameObject root;
    public UILabel common;

    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
