/*
 * Returns true only for the ladder rank type when the honor level equals max33LadderLevel and rank
 * is at most topLimited.
 */
using selneRo.DataManager.HonorData;

public class HonorHelper
{
    public static bool IsTopRank(int honorLevel, int rank, int topLimited, PlayerRankTypeDefine type)
    {
        if (type == PlayerRankTypeDefine.LadderPlayerDefine && honorLevel == PlayerHonorDataManager.GetInstance().max33LadderLevel && rank <= topLimited)
            return true;
        else
            return false;
    }
}
