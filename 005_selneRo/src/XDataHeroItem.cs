using UnityEngine;

/// <summary>
/// Holds a hero icon, frame, highlight, red point, star objects and two colours, and binds to
/// CodeUpdateManager by type name on Awake.
/// </summary>
public class XDataHeroItem : MonoBehaviour {
    public UITexture HeroIcon;
    public GameObject HightLightFrame;
    public UIWidget Frame;
    public GameObject RedPoint;

    /// <summary>
    /// Each channel is 120/255, about 0.47, a mid grey with alpha 1. Values saved in the Inspector
    /// replace this default.
    /// </summary>
    public Color UnChooseColor = new Color(120.0f/255, 120.0f/255, 120.0f/255);
    public Color ChoosedColor = Color.white;
    public GameObject[] HeroStars;
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
