/*
 * Holds a full-screen sprite and two alert rates, with defaults 0.8 and 0.3, and binds its type
 * name and GameObject to CodeUpdateManager on Awake.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.Utility;

public class XDataAlertPanel : XDataNGUIBasePanel {
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);   
    }
    //全屏显示的
    public UISprite sprite;
    //预警波动比率

    public float _startAlertRate = 0.8f;
    public float _endAlertRate = 0.3f;
    // Use this for initialization
    void Start()
    {
   
    }
}
