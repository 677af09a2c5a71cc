/*
 * Holds editor-assigned references for one hero entry in the battle list: HP, MP and EXP bars, CD
 * sliders and labels, player name and color, skill icon, selection light, hurt flash and a
 * large-skill object. Awake binds its type name and GameObject to CodeUpdateManager.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.Utility;

public class XDataBattleHeroItem : MonoBehaviour {
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);   
    }

    public UISlider heroCDSlider; //hero的CD
    public UISprite MpSprite; //hero的蓝量
    public UISprite HpSprite; // hero的血量

    public UITexture heroIcon; //头像

    public UnityEngine.GameObject chooseLight; //选择光效

    public UILabel CDNumLabel;

    public UILabel playerName;
    public UISprite playerColorSprite;
    public UISlider flashCDSlider;
    /// <summary>
    /// This field is typed as a UISprite, unlike flashCDSlider, which is a UISlider.
    /// </summary>
    public UISprite converyCDSlider;
    public UITexture skillSprite;
    public XDataSliderControl skillCDSlider;

    public UISlider EXPSlider;
    public UILabel EXPNum;

    public GameObject hurtFlash;

    public GameObject objLargeSkill;
}
