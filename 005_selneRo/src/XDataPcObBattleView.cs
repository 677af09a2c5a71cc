/*
 * Holds buttons paired with check sprites for three view options, and binds its runtime type name
 * and GameObject to CodeUpdateManager on Awake.
 */
using UnityEngine;

public class XDataPcObBattleView : MonoBehaviour {
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);   
    }
    #region UI数据

    public GameObject ButAutomaticViewCheck;
    public UISprite SprAutomaticViewCheck;
    public GameObject ButHandViewCheck;
    public UISprite SprHandViewCheck;
    public GameObject ButBattleFogCheck;
    public UISprite SprBattleFogCheck;
    #endregion
}
