/*
 * Corps list entry with name, type, icon, member count, score, level sprite, apply tag and an
 * extra name and icon; Awake binds it by type name.
 */
using UnityEngine;
using selneRo;

public class XDataCorpsItem : MonoBehaviour
{
    public UILabel name;
    public UILabel type;
    public UITexture icon;
    public UILabel memberNum;
    public UILabel teamScore;
    public UISprite level;
    public GameObject applyTag;
    //BJ的添加属性
    public UILabel bjName;
    public UITexture bjIcon;

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
    }
}
