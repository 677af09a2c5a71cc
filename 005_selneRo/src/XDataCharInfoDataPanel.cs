/*
 * Character data panel with a credit label, detail and back buttons and three rating colours;
 * Awake binds its GameObject by type name.
 */
using UnityEngine;
///<summary>
///for script generate ingore
///</summary>
public class XDataCharInfoDataPanel : XDataNGUIBasePanel {

    public UILabel credit;
    public GameObject detailBtn;
    public GameObject BackButton;

    /// <summary>
    /// These initializers are only defaults; values serialized on the prefab replace them. good is
    /// green, notBad yellow, bad red.
    /// </summary>
    public Color good = new Color(0.074509807f, 0.8980392f, 0.20392157f);
    public Color notBad = new Color(0.93333334f, 0.9647059f, 0.043137256f);
    public Color bad = new Color(0.8509804f, 0.0f, 0.0f);
    
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
    }
}
