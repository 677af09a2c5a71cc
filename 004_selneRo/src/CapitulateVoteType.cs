/*
 * Lights up one agree or refuse marker per ballot, in arrival order, on a vote group. The ballot
 * list and voteIndex are static, so every instance shares one running tally. Each new ballot first
 * replays the whole shared list onto this instance, so a group that was switched in mid-vote still
 * shows earlier ballots. Reset clears the shared tally and turns all lights off.
 */
using System.Collections.Generic;
using UnityEngine;
using selneRo.GameLogic.Others;
using cybeZo;


public class CapitulateVoteType : MonoBehaviour
{
    /// <summary>
    /// Light N stands for the Nth ballot; entries are switched with SetActive.
    /// </summary>
    private GameObject[] mAgreeLights = null;
    private GameObject[] mRefuseLights = null;
    /// <summary>
    /// Index of the most recent ballot, starting at -1; panels compare it with team size minus one
    /// to tell when everyone has voted.
    /// </summary>
    public static int voteIndex = -1;

    /// <summary>
    /// Stores each ballot as its CapitulateVoteResultDefine value cast to int, in the order
    /// received.
    /// </summary>
    private static List<int> choiceResult = new List<int>();

    /// <summary>
    /// Without an XDataCapitulateVoteType component both light arrays stay null and the loops below
    /// throw.
    /// </summary>
    void Awake()
    {
        XDataCapitulateVoteType uiData = GetComponent<XDataCapitulateVoteType>();

        if (uiData != null)
        {
            enabled = uiData.enabled;
            mAgreeLights = uiData.agreeLights;
            mRefuseLights = uiData.refuseLights;
        }

        for (int i = 0, count = mAgreeLights.Length; i < count; i++)
        {
            mAgreeLights[i].SetActive(false);
        }

        for (int i = 0, count = mRefuseLights.Length; i < count; i++)
        {
            mRefuseLights[i].SetActive(false);
        }
    }

    /// <summary>
    /// Example: after an agree and a refuse, a third agree replays lights 0 and 1, makes voteIndex
    /// 2, and turns on agree light 2. Ballots past the end of the array are still counted but show
    /// no light.
    /// </summary>
    public void ShowVoteResult(CapitulateVoteResultDefine result)
    {
        InitVote();
        voteIndex++;
        choiceResult.Add((int)result);
        if (result == CapitulateVoteResultDefine.DEFINE_AGREE)
        {
            if (voteIndex >= 0 && voteIndex < mAgreeLights.Length)
            {
                mAgreeLights[voteIndex].SetActive(true);
            }
        }
        else if (result == CapitulateVoteResultDefine.DEFINE_DISAGREE)
        {
            if (voteIndex >= 0 && voteIndex < mRefuseLights.Length)
            {
                mRefuseLights[voteIndex].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Turns on the light for each stored ballot but never turns any off, so it only adds to what
    /// is already shown.
    /// </summary>
    private void InitVote()
    {
        for (int i = 0; i < choiceResult.Count; i++)
        {
            if (choiceResult[i] == (int)CapitulateVoteResultDefine.DEFINE_AGREE)
            {
                if (i < mAgreeLights.Length)
                {
                    mAgreeLights[i].SetActive(true);
                }
            }
            else if (choiceResult[i] == (int)CapitulateVoteResultDefine.DEFINE_DISAGREE)
            {
                if (i < mRefuseLights.Length)
                {
                    mRefuseLights[i].SetActive(true);
                }
            }
        }
    }
    public void Reset()
    {
        voteIndex = -1;
        choiceResult.Clear();
        for (int i = 0, count = mAgreeLights.Length; i < count; i++)
        {
            mAgreeLights[i].SetActive(false);
        }
        for (int i = 0, count = mRefuseLights.Length; i < count; i++)
        {
            mRefuseLights[i].SetActive(false);
        }
    }

}
