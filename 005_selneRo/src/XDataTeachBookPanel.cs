using UnityEngine;

/// <summary>
/// Holds arrays of page buttons, selected and unselected flags, and pages, plus navigation buttons,
/// a page-name label and string IDs. It binds to CodeUpdateManager by type name on Awake.
/// </summary>
public class XDataTeachBookPanel : MonoBehaviour 
{
    /// <summary>
    /// These are four separate serialized arrays; nothing here forces their lengths to match.
    /// </summary>
    public GameObject[] objBookPageButttons;
    public GameObject[] objBookPageButtonSelectStatueFlag;
    public GameObject[] objBookPageButtonNoSelectStatueFlag;

    public GameObject[] objBookPages;

    public GameObject objNextButton;
    public GameObject objLastButton;

    public GameObject objBackButton;

    public UILabel labPageName;

    public int[] PageNameStringId;

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
	} 		
}
