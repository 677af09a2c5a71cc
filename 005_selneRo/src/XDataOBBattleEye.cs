/*
 * Holds a background sprite, a number label and three int settings, and binds its type name and
 * GameObject on Awake.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.Utility;

public class XDataOBBattleEye : MonoBehaviour {
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);   
    }
    public UISprite Bg;

    public int joyAlign;
    public UILabel numLabel;

    public int classType;
    public int subClassType;

}
