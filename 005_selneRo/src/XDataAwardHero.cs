/*
 * Hero award view with an icon texture and name label; after base Awake it binds its GameObject to
 * CodeUpdateManager by type name.
 */
using UnityEngine;
using selneRo;
using selneRo.Project.UIScript;
///<summary>
///for script generate ingore
///</summary>
public class XDataAwardHero : XDataBaseAward
{
    public UITexture icon;
    public UILabel name;
    
    protected override void Awake()
    {
        base.Awake();
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
    }
}
