/*
 * Holds unit and MP sprites, star settings and two HP thresholds for the bar panel, and registers
 * its class name on Awake.
 */
using UnityEngine;

/// <summary>
/// 头顶血条
/// </summary>
public class XDataHPPanel : XDataNGUIBasePanel
{
    public UISprite unitOne;
    public UISprite unitTwo;
    public bool _ResetMainAcotrDepth;
    public GameObject StarGo;
    public int[] StarOffset;
    public UISprite unitMpOne;
    /// <summary>
    /// The defaults are 100 and 1000, and inspector values replace them.
    /// </summary>
    public float OneHP = 100;
    public float TwoHP = 1000;
    /// <summary>
    /// 监听广播
    /// </summary>
    private void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
    }
    void Start()
    {
    }
}
