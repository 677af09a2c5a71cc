/*
 * Plays sounds from animation keyframe events on a UI object. Each PlayAudioN event plays AudioIDN
 * only while the animation runs forward. Each PlayBackAudioN plays the same ID only while it runs
 * backward. IsForward decides the direction from the speed of the first playing state it finds.
 * Awake lets an XDataUIAnimationAudio on the same object override the enabled flag and all eleven
 * IDs, and Start caches the Animation that IsForward reads.
 */
using UnityEngine;
using galvaTra.Audio;
using cybeZo;
using galvaTra.GameObjectController.AnimationController;
using evvaRa.Animation;
using selneRo.GameLogic;
using selneRo;
using selneRo.GameLogic.UILogic;

/// <summary>
/// 添加到 UI 物件的 声音播放关键帧定制组件
/// </summary>
[AddComponentMenu("NGUI/Interaction/Animation Audio")]
public class UIAnimationAudio : MonoBehaviour
{
    /// <summary>
    /// Set in Start. While it is null, IsForward reports forward, so any event arriving earlier
    /// plays only the forward sounds.
    /// </summary>
    Animation _anim;

    //! 声音ID
    public int AudioID = -1;
    /// <summary>
    /// Each AudioIDN pairs with PlayAudioN and PlayBackAudioN by number. It stays at -1 unless set
    /// in the inspector or copied from the XData in Awake.
    /// </summary>
    public int AudioID1 = -1;
    public int AudioID2 = -1;
    public int AudioID3 = -1;
    public int AudioID4 = -1;
    public int AudioID5 = -1;
    public int AudioID6 = -1;
    public int AudioID7 = -1;
    public int AudioID8 = -1;
    public int AudioID9 = -1;
    public int AudioID10 = -1;

    void Start()
    {
        _anim = animation;
    }

    /// <summary>
    /// AnimationAudio关键帧事件
    /// </summary>
    public void PlayAudio()
    {
        // Plays when a playing state has a positive speed, or when nothing is playing at all.
        if (IsForward())
        {
            TSingleton<AudioController>.GetInstance().PlayAudio(AudioID);
        }
    }
    public void PlayAudio1()
    {
        if (IsForward())
        {
            TSingleton<AudioController>.GetInstance().PlayAudio(AudioID1);
        }
    }
    public void PlayAudio2()
    {
        if (IsForward())
        {
            TSingleton<AudioController>.GetInstance().PlayAudio(AudioID2);
        }
    }
    public void PlayAudio3()
    {
        if (IsForward())
        {
            TSingleton<AudioController>.GetInstance().PlayAudio(AudioID3);
        }
    }
    public void PlayAudio4()
    {
        if (IsForward())
        {
            TSingleton<AudioController>.GetInstance().PlayAudio(AudioID4);
        }
    }
    public void PlayAudio5()
    {
        if (IsForward())
        {
            TSingleton<AudioController>.GetInstance().PlayAudio(AudioID5);
        }
    }
    public void PlayAudio6()
    {
        if (IsForward())
        {
            TSingleton<AudioController>.GetInstance().PlayAudio(AudioID6);
        }
    }
    public void PlayAudio7()
    {
        if (IsForward())
        {
            TSingleton<AudioController>.GetInstance().PlayAudio(AudioID7);
        }
    }
    public void PlayAudio8()
    {
        if (IsForward())
        {
            TSingleton<AudioController>.GetInstance().PlayAudio(AudioID8);
        }
    }
    public void PlayAudio9()
    {
        if (IsForward())
        {
            TSingleton<AudioController>.GetInstance().PlayAudio(AudioID9);
        }
    }
    public void PlayAudio10()
    {
        if (IsForward())
        {
            TSingleton<AudioController>.GetInstance().PlayAudio(AudioID10);
        }
    }

    /// <summary>
    /// Mirror of PlayAudio: plays only when the first playing state found has a speed of zero or
    /// less, for example a state running at -1.
    /// </summary>
    public void PlayBackAudio()
    {
        if (!IsForward())
        {
            TSingleton<AudioController>.GetInstance().PlayAudio(AudioID);
        }
    }
    public void PlayBackAudio1()
    {
        if (!IsForward())
        {
            TSingleton<AudioController>.GetInstance().PlayAudio(AudioID1);
        }
    }
    public void PlayBackAudio2()
    {
        if (!IsForward())
        {
            TSingleton<AudioController>.GetInstance().PlayAudio(AudioID2);
        }
    }
    public void PlayBackAudio3()
    {
        if (!IsForward())
        {
            TSingleton<AudioController>.GetInstance().PlayAudio(AudioID3);
        }
    }
    public void PlayBackAudio4()
    {
        if (!IsForward())
        {
            TSingleton<AudioController>.GetInstance().PlayAudio(AudioID4);
        }
    }
    public void PlayBackAudio5()
    {
        if (!IsForward())
        {
            TSingleton<AudioController>.GetInstance().PlayAudio(AudioID5);
        }
    }
    public void PlayBackAudio6()
    {
        if (!IsForward())
        {
            TSingleton<AudioController>.GetInstance().PlayAudio(AudioID6);
        }
    }
    public void PlayBackAudio7()
    {
        if (!IsForward())
        {
            TSingleton<AudioController>.GetInstance().PlayAudio(AudioID7);
        }
    }
    public void PlayBackAudio8()
    {
        if (!IsForward())
        {
            TSingleton<AudioController>.GetInstance().PlayAudio(AudioID8);
        }
    }
    public void PlayBackAudio9()
    {
        if (!IsForward())
        {
            TSingleton<AudioController>.GetInstance().PlayAudio(AudioID9);
        }
    }
    public void PlayBackAudio10()
    {
        if (!IsForward())
        {
            TSingleton<AudioController>.GetInstance().PlayAudio(AudioID10);
        }
    }

    /// <summary>
    /// The loop returns at the first state that is playing. If one state runs at 1 and another at
    /// -1, only the one enumerated first counts. A speed of exactly 0 counts as backward. When no
    /// state is playing, or there is no Animation, the result is forward.
    /// </summary>
    private bool IsForward()
    {
        if (_anim != null)
        {
            foreach (AnimationState state in _anim)
            {
                if (_anim.IsPlaying(state.name))
                {
                    if (_anim[state.name].speed > 0)
                        return true;
                    else
                        return false;
                }
            }
            return true;
        }
        else
        {
            return true;
        }
    }
    /// <summary>
    /// Awake runs before Start and before any keyframe event, so values from the XData replace the
    /// inspector values, including the enabled flag.
    /// </summary>
    void Awake()
    {
        XDataUIAnimationAudio mXData = GetComponent<XDataUIAnimationAudio>();
        if (mXData != null)
        {
            this.enabled = mXData.enabled;
            this.AudioID = mXData.AudioID;
            this.AudioID1 = mXData.AudioID1;
            this.AudioID2 = mXData.AudioID2;
            this.AudioID3 = mXData.AudioID3;
            this.AudioID4 = mXData.AudioID4;
            this.AudioID5 = mXData.AudioID5;
            this.AudioID6 = mXData.AudioID6;
            this.AudioID7 = mXData.AudioID7;
            this.AudioID8 = mXData.AudioID8;
            this.AudioID9 = mXData.AudioID9;
            this.AudioID10 = mXData.AudioID10;
        }
    } 
}
