/*
 * Holds a hero status bar's inspector references: blood, exp and MP/XP sprites, the icon, name,
 * level and blood labels, a death slider, two tweens and a flash object, and registers on Awake.
 */
using UnityEngine;

public class XDataHeroBloodBar : MonoBehaviour {
	public UISprite bloodBar;
    public UISprite heroIcon;
    public UILabel heroName;
    public UILabel heroLevel;
    public UILabel bloodText;
    public UISprite expBar;
    public UISprite mpXpBar;
    public selneRo.Project.Assets.Scripts.Utility.XDataSliderControl deadSlider;
    public TweenAlpha bloodTweenAlpha;
    public GameObject bloodFlash;
    /// <summary>
    /// These bool fields are false unless they are set in the inspector.
    /// </summary>
    public bool showReliveCD;
    public bool showBloodFlash;
    public bool showHalfHead;
    public TweenPosition tweenPosition;
    /// <summary>
    /// 监听广播
    /// </summary>
    private void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
    }
	void Start () {
	
	}
	
	
}
