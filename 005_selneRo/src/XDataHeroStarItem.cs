using UnityEngine;

/// <summary>
/// Holds an audio ID, icon and rarity textures, a state object and star objects, and binds to
/// CodeUpdateManager by type name on Awake.
/// </summary>
public class XDataHeroStarItem : MonoBehaviour 
{
    public int EffectAudionID;

    public UITexture HeroIcon;
    public GameObject objWeekFreeState;
    public UITexture texRareLevel;
    public GameObject[] HeroStars;
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
