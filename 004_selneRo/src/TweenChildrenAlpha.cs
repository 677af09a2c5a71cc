using UnityEngine;

/// <summary>
/// Tweens the alpha of every widget under the object, from 'from' to 'to'.
/// </summary>
public class TweenChildrenAlpha : UITweener
{
    public float from = 0f;

    public float to = 1f;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        float alpha = Mathf.Lerp(from, to, factor);
        foreach (UIWidget widget in GetComponentsInChildren<UIWidget>(true))
        {
            widget.alpha = alpha;
        }
    }
}
