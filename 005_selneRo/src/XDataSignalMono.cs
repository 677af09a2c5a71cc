/*
 * Holds signal sprites, FPS, memory and look-count labels, four colors and an update interval, and
 * registers its class name on Awake.
 */
using UnityEngine;

public class XDataSignalMono : MonoBehaviour
{
    public UISprite[] signals; // The different signal images

    public UILabel label; // The label showing FPS

    public UILabel fpsLabel;

    public UILabel memLabel;
    //CurrentLook
    public UILabel CurrentLooKCount;

    /// <summary>
    /// Each channel is a float from 0 to 1; color4 is pure red at 0.87.
    /// </summary>
    public Color color1 = new Color(0.0f, 0.811f, 0.1333f);

    public Color color2 = new Color(0.0f, 0.811f, 0.1333f);

    public Color color3 = new Color(0.8313f, 0.8549f, 0.2117f);

    public Color color4 = new Color(0.87f, 0.00f, 0.00f);

    /// <summary>
    /// Defaults to 0.5 unless it is set in the inspector.
    /// </summary>
    public float updateInterval = 0.5f;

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
