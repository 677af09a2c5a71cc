/*
 * Card award view with a card texture, name label and description object; after base Awake it
 * binds its GameObject to CodeUpdateManager by type name.
 */
using UnityEngine;
using selneRo;
using selneRo.Project.UIScript;
///<summary>
///for script generate ingore
///</summary>
public class XDataAwardCard : XDataBaseAward
{
    public UITexture card;
    public UILabel name;
    public GameObject desc;
    
    protected override void Awake()
    {
        base.Awake();
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
    }
}
