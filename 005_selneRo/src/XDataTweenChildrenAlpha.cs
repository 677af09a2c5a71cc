/*
 * Stores tween settings shaped like NGUI's UITweener fields as serialized data: alpha range,
 * easing method, style, curve, timing, group and finish callbacks. On Awake it passes its type
 * name and object to CodeUpdateManager's bind, and the hidden fields are still serialized.
 */
using System.Collections.Generic;
using UnityEngine;
 [AddComponentMenu("NGUI/Tween/ChildrenAlpha")]
//控制子物体的alpha（普通的control和child alpha）
public class XDataTweenChildrenAlpha : MonoBehaviour
{
    /// <summary>
    /// Range limits only the Inspector slider to 0..1; values assigned from script are not clamped.
    /// </summary>
    [Range(0f, 1f)]
    public float from = 1f;
    [Range(0f, 1f)]
    public float to = 1f;
    [HideInInspector]
    public UITweener.Method method = UITweener.Method.Linear;
    [HideInInspector]
    public UITweener.Style style = UITweener.Style.Once;
    [HideInInspector]
    public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
    [HideInInspector]
    public bool ignoreTimeScale = true;
    [HideInInspector]
    public float delay;
    [HideInInspector]
    public float duration = 1f;
    [HideInInspector]
    public bool steeperCurves;
    [HideInInspector]
    public int tweenGroup;
    [HideInInspector]
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    // Use this for initialization
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }

    void Start()
    {

    }
}
