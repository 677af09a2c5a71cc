/*
 * Holds label and content ID arrays plus a show flag, all hidden from the Inspector, and binds its
 * game object to CodeUpdateManager in Awake.
 */
using UnityEngine;

public class XDataUILabelContent : MonoBehaviour
{
    // 以下ID用于选择多语言内容
    [HideInInspector]
    public UILabel[] UILabels;

    [HideInInspector]
    public int[] ContentIDs;

    [HideInInspector]
    public bool isShowContent = false;

    void Awake ()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind (this.GetType ().Name, this.gameObject);
    }
}
