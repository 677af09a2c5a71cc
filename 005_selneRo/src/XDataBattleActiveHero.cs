/*
 * Holds editor-assigned references for the active hero's battle display: CD slider, HP and MP
 * sprites, icon, money label, equipment object, three skill-level views, three CD sliders, skill
 * icons and a hurt flash. Awake binds its runtime type name and GameObject to CodeUpdateManager.
 */
using UnityEngine;
using System.Collections.Generic;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.Utility;

public class XDataBattleActiveHero : MonoBehaviour
{
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);   
    }
    public UISlider heroCDSlider;
    public UISprite MpSprite;
    public UISprite HpSprite;
    public UITexture heroIcon;
    public UILabel CDNumLabel;
    public GameObject eqiupItem;
    public UILabel moneyLabel;
    public XDataShowSkillLevel_UI skillLevel_UI1; 
    public XDataShowSkillLevel_UI skillLevel_UI2;
    public XDataShowSkillLevel_UI skillLevel_UI3;
    
    public XDataSliderControl CDSlider1;
    public XDataSliderControl CDSlider2;
    public XDataSliderControl CDSlider3;

    /// <summary>
    /// Starts as an empty list rather than null, so code reading it before any icons are assigned
    /// can still iterate it.
    /// </summary>
    public List<UITexture> texSkillIconList = new List<UITexture>();

    public GameObject hurtFlash;
}
