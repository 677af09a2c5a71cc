/*
 * Collects the parts of a match entry: a texture, content label, news button and scroll view,
 * three paired toggle buttons, rank and award panels, an Animation and an item object. Awake binds
 * the GameObject to CodeUpdateManager under the runtime class name.
 */
using UnityEngine;

public class XDataLeagueMatchItem : MonoBehaviour
{
    public UITexture texture;
    public UILabel content;
    public GameObject newsBtn;
    public UIScrollView scrollView;

    /// <summary>
    /// Each button is split into an _On and an _Off object, one per visual state, for career rank,
    /// preelect rank and award.
    /// </summary>
    public GameObject rankCareerBtn_On;
    public GameObject rankCareerBtn_Off;
    public GameObject rankPreelectBtn_On;
    public GameObject rankPreelectBtn_Off;
    public GameObject awardBtn_On;
    public GameObject awardBtn_Off;

    public GameObject rankPanel;
    public GameObject awardPanel;

    public Animation animation;
    public GameObject itemObj;
    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
