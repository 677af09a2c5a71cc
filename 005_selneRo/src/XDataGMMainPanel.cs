using UnityEngine;

/// <summary>
/// Scene values of the GM panel: its menu tabs, the command and log pages, the hide button and the part that slides. It registers under its class name.
/// </summary>
public class XDataGMMainPanel : XDataNGUIBasePanel {
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
    }
    public GameObject[] menus;
    public GameObject cmdPanel;
    public GameObject logPanel;
    public GameObject closeBtn;
    public GameObject pos;
}
