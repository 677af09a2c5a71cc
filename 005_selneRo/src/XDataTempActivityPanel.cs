/*
 * Holds the temporary activity panel's widgets: title and time labels, paired no-award and
 * has-award intro tags and labels, the award tag and root, and go, can-get and got buttons. Awake
 * registers the GameObject with CodeUpdateManager by type name.
 */
using UnityEngine;

public class XDataTempActivityPanel : XDataNGUIBasePanel
{
    public UILabel title;
    public UILabel time;

    public GameObject noAwardIntroTag;
    public GameObject hasAwardIntroTag;

    public UILabel noAwardIntro;
    public UILabel hasAwardIntro;

    public GameObject awardTag;
    public GameObject awardRoot;

    public GameObject btnTag;
    public GameObject goBtn;
    public UILabel goBtnName;
    public GameObject canGetBtn;
    public GameObject gotBtn;

    // Use this for initialization
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
