/*
 * Holds a title tag, a scroll view and up and down move objects, and binds its GameObject to
 * CodeUpdateManager in Awake.
 */
using UnityEngine;
using selneRo;

public class XDataServerListDisplay : MonoBehaviour
{
    public GameObject titleTag;
    public UIScrollView scrollView;
    public GameObject upMove;
    public GameObject downMove;
    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
