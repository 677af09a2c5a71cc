/*
 * Plays one sound, AudioID, on the NGUI event chosen by trigger: hover enter or exit, press or
 * release, click, or centering. Each handler checks enabled and trigger before asking the
 * AudioController singleton to play. Awake copies enabled, AudioID and trigger from an
 * XDataUIButtonAudio on the same object when one is present.
 */
using UnityEngine;
using cybeZo;
using galvaTra.Audio;
using selneRo;

/// <summary>
/// 添加到 UI 按钮 的 简易音效播放组件
/// </summary>
[AddComponentMenu("NGUI/Interaction/Button Audio")]
public class UIButtonAudio : MonoBehaviour
{
    public XDataUIButtonAudio.Trigger trigger = XDataUIButtonAudio.Trigger.OnClick;

    //! 声音ID
    public int AudioID = -1;

    /// <summary>
    /// NGUI Audio 派发事件
    /// </summary>
	void OnHover(bool isOver)
	{
        if (enabled)
        {
            // && binds tighter than ||, so this reads as (over and OnMouseOver) or (not over and
            // OnMouseOut). For example, trigger OnMouseOut with isOver false plays the sound.
            if (isOver && trigger == XDataUIButtonAudio.Trigger.OnMouseOver || !isOver && trigger == XDataUIButtonAudio.Trigger.OnMouseOut)
            {
                TSingleton<AudioController>.GetInstance().PlayAudio(AudioID);
            }
        }
	}

    /// <summary>
    /// NGUI Audio 派发事件
    /// </summary>
	void OnPress(bool isPressed)
	{
        if (enabled)
        {
            if (isPressed && trigger == XDataUIButtonAudio.Trigger.OnPress || !isPressed && trigger == XDataUIButtonAudio.Trigger.OnRelease)
            {
                TSingleton<AudioController>.GetInstance().PlayAudio(AudioID);
            }
        }
	}

    /// <summary>
    /// NGUI Audio 派发事件
    /// </summary>
	void OnClick()
	{
        // enabled is tested explicitly in every handler, so disabling the component, as Awake may
        // do from the XData, silences it.
        if (enabled && trigger == XDataUIButtonAudio.Trigger.OnClick)
        {
            TSingleton<AudioController>.GetInstance().PlayAudio(AudioID);
        }
	}

    /// <summary>
    /// NGUI Audio 派发事件
    /// </summary>
    void OnCenter()
    {
        if (enabled && trigger == XDataUIButtonAudio.Trigger.OnCenter)
        {
            TSingleton<AudioController>.GetInstance().PlayAudio(AudioID);
        }
    }
    void Awake()
    {
        XDataUIButtonAudio mXData = GetComponent<XDataUIButtonAudio>();
        if (mXData != null)
        {
            this.enabled = mXData.enabled;
            AudioID = mXData.AudioID;
            trigger = mXData.trigger;
        }
    } 
}
