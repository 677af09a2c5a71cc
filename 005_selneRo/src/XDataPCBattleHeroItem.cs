/*
 * Holds one PC hero entry's selection light, player name and color, CD displays, skill icon and
 * slider, EXP label, hurt flash and details panel, and binds on Awake.
 */
using UnityEngine;
using  selneRo.Project.Assets.Scripts.Utility;

public class XDataPCBattleHeroItem : MonoBehaviour
{
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);   
    }
    //hero靠上的2个light
    public GameObject chooseLight; //选择光效
    public UILabel playerName;
    public UISprite playerColorSprite;
    //hero靠下的2个light
    public UISlider flashCDSlider;
    public UISprite converyCDSlider;
    //1个skillSprite
    public UITexture skillSprite;
    public XDataSliderControl skillCDSlider;
    public UILabel EXPNum;
    public GameObject hurtFlash;
    public GameObject DetailsPanel;
}
