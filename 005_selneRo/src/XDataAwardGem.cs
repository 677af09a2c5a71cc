/*
 * Gem award view with icon and frame textures and a name label; after base Awake it binds its
 * GameObject to CodeUpdateManager by type name.
 */
using UnityEngine;
using selneRo;
using selneRo.Project.UIScript;
///<summary>
///for script generate ingore
///</summary>
public class XDataAwardGem : XDataBaseAward
{
    public UITexture icon;
    public UITexture frame;
    public UILabel name;
    
    protected override void Awake()
    {
        base.Awake();
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
    }
}
