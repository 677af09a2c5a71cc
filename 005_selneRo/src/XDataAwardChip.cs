/*
 * Chip award view with a sprite icon and name label; after base Awake it binds its GameObject to
 * CodeUpdateManager by type name.
 */
using UnityEngine;
using selneRo;
using selneRo.Project.UIScript;
///<summary>
///for script generate ingore
///</summary>
public class XDataAwardChip : XDataBaseAward
{
    public UISprite icon;
    public UILabel name;
    
    protected override void Awake()
    {
        base.Awake();
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
    }
}
