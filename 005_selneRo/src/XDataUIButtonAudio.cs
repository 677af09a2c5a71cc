/*
 * Stores one audio ID, defaulting to -1, and the Trigger event it belongs to, OnClick by default.
 * In Awake it binds its game object to CodeUpdateManager.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Button Audio")]
public class XDataUIButtonAudio : MonoBehaviour
{
    /// <summary>
    /// This nested enum is separate from AnimationOrTween.Trigger.
    /// </summary>
    public enum Trigger
    {
        OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnCenter
    }
    public Trigger trigger = Trigger.OnClick;
    public int AudioID = -1;

    void Awake ()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind (this.GetType ().Name, this.gameObject);
    }
    void Start()
    {
    }
}
