/*
 * Holds arrays of icon sprites and effect widgets plus an Animation reference, and registers its
 * class name on Awake.
 */
using UnityEngine;

public class XDataMinMap_HeroSign : MonoBehaviour {

    public UISprite[] Icon;

    public UIWidget[] EffectObjs;
    public Animation mAnimation;
    /// <summary>
    /// 监听广播
    /// </summary>
    private void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
