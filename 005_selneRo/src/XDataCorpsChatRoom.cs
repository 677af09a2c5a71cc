/*
 * Corps chat room view with a scroll view and loading indicator; Awake binds it by type name.
 */
using UnityEngine;
using selneRo;

public class XDataCorpsChatRoom : MonoBehaviour
{
    public UIScrollView scrollView;
    public GameObject loadingImgTag;

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
    }

}
