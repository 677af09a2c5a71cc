using UnityEngine;

/// <summary>
/// Scene values of the GM command page: the input, the send button and the list. It registers under its class name.
/// </summary>
public class XDataGM_CMDPanel : MonoBehaviour {
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
    }
    public GameObject sendBtn;
    public UIInput input;
    public UIScrollView scrollView;
    public UITable table;
}
