/*
 * Holds labels and audio ids for the end-of-battle reward panel, exposes an AnimationCallback
 * event, and binds its type name and GameObject to CodeUpdateManager on Awake.
 */
using UnityEngine;

public class XDataBattleEndRewardPanel : XDataNGUIBasePanel {
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);   
    }
    public UILabel HonorValue;
    public UILabel mvpCoinAward;
    #region Sound Effect Data
    
    public int WinAudioID; // The audio id when victory.
    
    public int LoseAudioID; // The audio id when failure.

    public int AwardItemAudioID;
    
    #endregion

    #region Event
    
    public delegate void AnimationEventHandler();

    public event AnimationEventHandler AnimationCallback;
    
    #endregion

    /// <summary>
    /// Raises AnimationCallback; the null check makes this a no-op when nothing has subscribed.
    /// </summary>
    public void PlayAwardItemAudio()
    {
        if (AnimationCallback != null)
        {
            AnimationCallback();
        }
    }
}
