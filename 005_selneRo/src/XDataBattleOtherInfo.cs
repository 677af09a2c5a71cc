/*
 * Holds a panel's HP bar, head icon and four attribute labels, and binds its runtime type name and
 * GameObject to CodeUpdateManager on Awake.
 */
using UnityEngine;

public class XDataBattleOtherInfo : XDataNGUIBasePanel 
{
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);   
    }
    public UISprite HpSprite;
    public UILabel HpNumLabel;

    //hero头像
    public UISprite headIcon;

    //英雄属性
    public UILabel attack_NumLabel;    //物理攻击
    public UILabel spell_NumLabel;     //法术攻击
    public UILabel def_NumLabel;       //物理防御力
    public UILabel magicDef_NumLabel;      //法术防御力

}
