using UnityEngine;

/// <summary>
/// Holds talent item and star objects plus five labels for a talent view. It binds to
/// CodeUpdateManager by type name on Awake and serves as the base of XDataLeagueTalentPanel.
/// </summary>
public class XDataHeroTalentDisplay : XDataNGUIBasePanel
{
    public GameObject[] talentItems;
    public GameObject[] heroStars;
    public UILabel heroName;
    public UILabel talentName;
    public UILabel talentDesc;
    public UILabel talentStoneCount;
    public UILabel activeDepleteNum;

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
