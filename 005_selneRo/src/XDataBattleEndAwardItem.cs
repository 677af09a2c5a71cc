/*
 * Holds an award item's count label, icon, extra icon and object. On Awake it binds its type name
 * and GameObject to CodeUpdateManager.
 */
using UnityEngine;
using selneRo.Project.UIScript;

public class XDataBattleEndAwardItem : MonoBehaviour {
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);   
    }
    public UILabel count;
    public UITexture icon;
    public UISprite extraIcon;

    public GameObject obj;

    /// <summary>
    /// Defaults to LadderHonor unless the scene data sets another type.
    /// </summary>
    public BattleEndAwardType type = BattleEndAwardType.LadderHonor;
	
}
