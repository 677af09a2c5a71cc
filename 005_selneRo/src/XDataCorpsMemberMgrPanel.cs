/*
 * Member management panel with icon, head frame, name, status and country icon; Awake binds its
 * GameObject by type name.
 */
using UnityEngine;
using selneRo;
///<summary>
///for script generate ingore
///</summary>
public class XDataCorpsMemberMgrPanel : XDataNGUIBasePanel
{
    public UITexture icon;
    public UITexture headFrame;
    public UILabel name;
    public UILabel status;
    public UISprite countryIcon;

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
    }
}
