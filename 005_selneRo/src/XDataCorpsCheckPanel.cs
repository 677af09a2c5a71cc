/*
 * Corps detail panel with icon, name, score, level texture, member count, type, minimum honor and
 * description labels; Awake binds it by type name.
 */
using UnityEngine;
using selneRo;
///<summary>
///for script generate ingore
///</summary>
public class XDataCorpsCheckPanel : XDataNGUIBasePanel
{
    public UITexture icon;
    public UILabel name;
    public UILabel teamScore;
    public UITexture level;
    public UILabel memberNum;
    public UILabel type;
    public UILabel minHonor;
    public UILabel desc;
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
    }
}
