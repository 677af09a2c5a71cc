/*
 * Fills a fixed set of HonorInfoDisplay children from medal parameters made of a type, an honour
 * value and a rank. InitData starts a coroutine. On its first run it waits until the end of the
 * frame, then collects the HonorInfoDisplay of each object in the XDataHonorMedalDisplay list. It
 * then draws each parameter into the display with the same index. Calls made after that first run
 * has finished skip the wait and draw at once.
 */
using selneRo.DataManager.HonorData;
using cybeZo;
using UnityEngine;
using System.Collections;

public class HonorMedalDisplay : MonoBehaviour {
    /// <summary>
    /// The type selects the lookup table, honor is the value looked up, and rank is the sort rank
    /// used in the legend test.
    /// </summary>
    public struct HonorMedalParam
    {
        public PlayerRankTypeDefine type;
        public int honor;
		public int rank;
        public HonorMedalParam(PlayerRankTypeDefine type, int honor, int rank)
        {
            this.type = type;
            this.honor = honor;
			this.rank = rank;
        }

    }
	private GameObject[] mHonors;
    private HonorInfoDisplay[] mHonorDisplays;
    private bool mIsInitFinished = false;

    #region life cycle
    private void Awake()
    {
        var data = GetComponent<XDataHonorMedalDisplay>();
        if (data != null)
        {
            enabled = data.enabled;
            mHonors = data.honors;
        }
    }
    #endregion

    #region private function
    private IEnumerator DelayInit(HonorMedalParam[] medals)
    {
        if (!mIsInitFinished)
        {
            yield return new WaitForEndOfFrame();

            if (mHonors != null)
            {
                var imax = mHonors.Length;
                // Display slots line up with mHonors by index; a missing object leaves its slot
                // null.
                mHonorDisplays = new HonorInfoDisplay[imax];

                for (int i = 0; i < imax; i++)
                {
                    GameObject go = mHonors[i];
                    if (go)
                    {
                        mHonorDisplays[i] = go.GetComponent<HonorInfoDisplay>();
                    }
                }
            }

            mIsInitFinished = true;
        }

        // Medals are matched to displays by position; SetMedalInfo ignores any beyond the display
        // count.
        if (medals != null)
        {
            for (int i = 0, imax = medals.Length; i < imax; i++)
            {
                SetMedalInfo(i, medals[i]);
            }
        }
       
    }
    #endregion

    #region public function
    public void InitData(params HonorMedalParam[] medals)
    {
        StartCoroutine(DelayInit(medals));
    }
    #endregion

    private void SetMedalInfo(int index, HonorMedalParam info)
    {
        PlayerHonorData data = null;
        if (info.type == PlayerRankTypeDefine.PRTD_Honor)
        {
            data = TSingleton<PlayerHonorDataManager>.GetInstance().GetLevelDataByHonorValue(info.honor);
        }
        else if (info.type == PlayerRankTypeDefine.PRTD_Ladder)
        {
            data = TSingleton<PlayerHonorDataManager>.GetInstance().GetLadderDataByValue(info.honor);
        }
        else if (info.type == PlayerRankTypeDefine.PRTD_33ladder)
        {
            data = TSingleton<PlayerHonorDataManager>.GetInstance().Get33LadderDataByValue(info.honor);     
        }

        // A rank type other than the three handled ones leaves data null, and ShowInfo with null
        // data changes nothing.
        if (mHonorDisplays != null)
		{
            if (index < mHonorDisplays.Length)
            {
				// A top-ranked 33ladder entry shows the shared legend medal with an empty star
				// name; other entries use their looked-up data.
				if (info.type == PlayerRankTypeDefine.PRTD_33ladder && data != null && HonorHelper.IsTopRank(data.HonorLevel, info.rank, 100, info.type))
				{
					mHonorDisplays[index].ShowInfo(HonorImageManager.Instance.ladderLegendMedal, string.Empty, data.HonorLevel);
				}
				else
					mHonorDisplays[index].ShowInfo(data, info.type);
            }
		}
    }
}
