/*
 * Plays a three-stage hit sequence on Anim: each step cross-fades to a hit clip, waits that clip's
 * length, then cross-fades to the next idle clip. The third step has no follow-up clip and plays
 * SoundId.
 */
using UnityEngine;
using galvaTra.Audio;
using cybeZo;
using System.Collections;

public class JiDiEffectController : MonoBehaviour {

    public Animation Anim;
    public int SoundId;

    void PlayStep1()
    {
        StartCoroutine(Step1("battlehit_1","stand_2"));
    }

    void PlayStep2()
    {
        // Cancels the follow-up fade still pending from an earlier step, so it can't cut into this
        // one.
        StopAllCoroutines();
        StartCoroutine(Step1("battlehit_2", "stand_3"));
    }

    void PlayStep3()
    {
        StopAllCoroutines();
        StartCoroutine(Step1("battlehit_3", string.Empty));

        TSingleton<AudioController>.GetInstance().PlayAudio(SoundId);
    }

    IEnumerator Step1(string animName,string animName2)
    {
        Anim.CrossFade(animName);
        yield return new WaitForSeconds(Anim[animName].length);

        // An empty second name means the hit clip is left as the last one played.
        if (animName2 != string.Empty)
        {
            Anim.CrossFade(animName2);
        }
        
    }

    void Awake()
    {
        var xData = GetComponent<XDataJiDiEffectController>();
        if (xData != null)
        {
            enabled = xData.enabled;
            Anim = xData.Anim;
            SoundId = xData.SoundId;
        }
    }
}
