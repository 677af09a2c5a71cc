/*
 * Holds an award row's title, award root, claim button, claimed tag and finish-count label, and
 * binds its GameObject to CodeUpdateManager on Awake.
 */
using UnityEngine;

public class XDataLeagueAwardItem : MonoBehaviour
{
    public UILabel title;
    public GameObject awardRoot;
    public GameObject canGetBtn;
    public GameObject gotTag;
    public UILabel finishNum;
    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
