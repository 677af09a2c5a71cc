/*
 * Collects the monthly sign-in widgets: get and remedy buttons, the last-award display, the remedy
 * confirmation box with its cost label and OK and cancel buttons, and the sign and total count
 * labels. Awake binds the GameObject to CodeUpdateManager by its runtime type name.
 */
using UnityEngine;

public class XDataActivityMonthSignIn : MonoBehaviour
{
    public UILabel title;
    public GameObject getBtn;
    public GameObject gotTag;
    public GameObject remedyBtn;
    public UILabel remedyCost;
    public UIScrollView scrollView;

    public GameObject lastAward;
    public UILabel lastAwardTime;
    public GameObject remedyMessage;
    public UILabel remedyMsgCost;
    public GameObject remedyOKBtn;
    public GameObject remedyCancelBtn;
    public UILabel signCount;
    public UILabel totalCount;

    // Use this for initialization
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
