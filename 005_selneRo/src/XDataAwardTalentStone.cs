/*
 * Talent stone award view where desc is a label and descTag the GameObject, unlike other awards;
 * after base Awake it binds its GameObject by type name.
 */
using UnityEngine;
using selneRo;
using selneRo.Project.UIScript;
///<summary>
///for script generate ingore
///</summary>
public class XDataAwardTalentStone : XDataBaseAward
{
    public UITexture icon;
    public UILabel desc;
    public GameObject descTag;
    
    protected override void Awake()
    {
        base.Awake();
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
    }
}
