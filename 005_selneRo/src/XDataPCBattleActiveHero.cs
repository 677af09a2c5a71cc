/*
 * Holds editor-assigned references for the PC active-hero panel: HP, MP and EXP bars with number
 * labels, an equipment object, three skill-level views, three CD sliders, flash and convery CD
 * displays, and skill icons. Awake binds its type name and GameObject to CodeUpdateManager.
 */
using UnityEngine;
using System.Collections.Generic;
using selneRo.Project.Assets.Scripts.Utility;
using selneRo.Project.UIScript;

public class XDataPCBattleActiveHero : XDataNGUIBasePanel
{
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);   
    }
    public UISprite MpSprite;
    public UILabel MpNumLabel;

    public UISprite HpSprite;
    public UILabel HpNumLabel;

    public UISprite ExpSprite;
    public GameObject eqiupItem;
    public XDataShowSkillLevel_UI skillLevel_UI1;
    public XDataShowSkillLevel_UI skillLevel_UI2;
    public XDataShowSkillLevel_UI skillLevel_UI3;

    public XDataSliderControl CDSlider1;
    public XDataSliderControl CDSlider2;
    public XDataSliderControl CDSlider3;

    public UISlider flashCDSlider;
    public UISprite converyCDSlider;

    /// <summary>
    /// Initialized empty, so it is never null before icons are added.
    /// </summary>
    public List<UITexture> texSkillIconList = new List<UITexture>();

}
