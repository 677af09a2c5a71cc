using UnityEngine;

/// <summary>
/// Adds a heroList object to XDataHeroTalentDisplay and binds to CodeUpdateManager under its own
/// type name.
/// </summary>
public class XDataLeagueTalentPanel : XDataHeroTalentDisplay
{
    public GameObject heroList;
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
