/*
 * Stretches the object once at start to fill the main orthographic camera's view.
 */
using UnityEngine;

/// <summary>
/// 虚幻粒子特效的适配~~
/// </summary>
public class FullSreenScript : MonoBehaviour
{
    void Start()
    {
        var scale = Camera.main.orthographicSize * 2;
        // For example, size 5 on a 1920x1080 screen gives a height of 10 and a width of about
        // 17.8.
        var scale2 = scale * Screen.width / Screen.height;
        transform.localScale = new Vector3(scale2, scale, 0.1f);
    }
}
