using UnityEngine;

/// <summary>
/// Gathers a talent panel's item and star objects, its labels, an icon sprite, seven audio IDs and
/// four alpha defaults. Every field is public and serialized, so scenes or prefabs supply the real
/// values. On Awake it passes its runtime type name and GameObject to CodeUpdateManager's bind.
/// </summary>
public class XDataTalentPanel : XDataNGUIBasePanel
{
    public GameObject[] talentItems;
    public GameObject heroListPanel;
    public UILabel HeroName;
    public UILabel TalentTotalNum;
    public UILabel TalentName;
    public UILabel TalentDesc;
    public UILabel ActiveDepleteNum;
    public GameObject[] HeroStars;
    /// <summary>
    /// The HeroStarsEffect array is separate from HeroStars; its length is not tied to HeroStars
    /// here.
    /// </summary>
    public GameObject[] HeroStarsEffect;

    /// <summary>
    /// These are plain serialized ints, so any audio ID left unset stays 0.
    /// </summary>
    public int ActiveOneStarAudioID;
    public int ActiveTwoStarAudioID;
    public int ActiveThreeStarAudioID;
    public int ActiveFourStarAudioID;
    public int ActiveFiveStarAudioID;
    public int ActiveFailAudioID;
    public int ActiveButtonEffectAudio;

    public UISprite icon;

    //标签未激活的时候增加的透明度
    public float ActivedAlpha = 0.15f;

    //标签曾经激活过的时候增加的透明度
    public float CanActivedApha = 0.8f;

    //标签在当前阶段不能激活的透明度
    public float FutureActivedAlpha = 0.4f;

    //标签被锁定的时候增加的透明度
    public float LockAlpha = 0.4f;

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
    void Start()
    {

    }
}
