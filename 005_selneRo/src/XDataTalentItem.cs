/*
 * Holds a talent slot's highlight, choose frame, icon, lock and star objects, plus three alpha
 * defaults. It binds to CodeUpdateManager by type name on Awake.
 */
using UnityEngine;

public class XDataTalentItem : MonoBehaviour 
{
    /// <summary>
    /// The alpha field initializers are defaults only; values saved in a scene or prefab replace
    /// them.
    /// </summary>
    public GameObject HightLight;
    public GameObject ChooseFrame;
    public UITexture TalentIcon;
    public GameObject Lock;
    public GameObject TalentStars;

    //未激活的时候设置的透明度
    public float CannotActivedAlpha = 0.2f;

    //下个技能未激活的时候设置的透明度
    public float FutureActivedAlpha = 0.3f;

    //技能被锁定的时候设置的透明度
    public float LockAlpha = 0.15f;
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
