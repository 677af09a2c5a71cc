using UnityEngine;

/// <summary>
/// Scene values of the GM log page: the log text, the clear button and the log, warning and error filters with their counts. It registers under its class name.
/// </summary>
public class XDataGM_LogPanel : MonoBehaviour {
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
    }
    public UILabel log;
    public UIScrollView scrollView;
    public UIWidget clearBtn;
    public UIWidget logBtn;
    public UILabel logCount;
    public UIWidget warnBtn;
    public UILabel warnCount;
    public UIWidget errorBtn;
    public UILabel errorCount;
}
