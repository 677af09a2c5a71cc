/*
 * Corps info panel with the check panel's fields plus an experience sprite, ID label and an extra
 * name and icon; Awake binds it by type name.
 */
using UnityEngine;
using selneRo;

///<summary>
///for script generate ingore
///</summary>
public class XDataCorpsInfoPanel : XDataNGUIBasePanel
{
    public UITexture icon;
    public UILabel name;
    public UILabel teamScore;
    /// <summary>
    /// Level is a UISprite here, while the check panel holds a UITexture for it.
    /// </summary>
    public UISprite level;
    public UILabel memberNum;
    public UILabel type;
    public UILabel minHonor;
    public UILabel desc;

    public UISprite exp;
    //ID
    public UILabel corpsId;
    //BJ添加属性
    public UILabel bjName;
    public UITexture bjIcon;
    
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
    }
}
