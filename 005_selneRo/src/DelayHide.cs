/*
 * Fades the listed renderers out through their _TintColor alpha over about one second, then
 * deactivates the object; enabling or disabling the component cancels any fade still running.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 点击冲锋ui隐藏动画
/// </summary>
public class DelayHide : MonoBehaviour
{
    /// <summary>
    /// 阻挡效果的Renderer
    /// </summary>
    public Renderer[] renders;
    public Color[] colors;
    void Hide()
    {
        StartCoroutine(DelayH());
    }
    IEnumerator DelayH()
    {
        for (int i = 0; i < 20; i++)
        {
            for (int j = 0; j < renders.Length; j++)
            {
                // Alpha steps from 1.0 at i = 0 down to 0.05 at i = 19, so colors needs an entry
                // for each renderer.
                colors[j].a = (1.0f - i / 20.0f);
                renders[j].material.SetColor("_TintColor", colors[j]);
            }
            yield return new WaitForSeconds(0.05f);
        }
        gameObject.SetActive(false);
    }
    void OnEnable()
    {
        StopAllCoroutines();
    }
    void OnDisable()
    {
        StopAllCoroutines();
    }
}
