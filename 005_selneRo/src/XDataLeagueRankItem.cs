/*
 * Holds the labels of a rank row, its icon and name, match totals and an own-row background, and
 * binds its GameObject to CodeUpdateManager on Awake.
 */
using UnityEngine;
using selneRo;

public class XDataLeagueRankItem : MonoBehaviour
{
    /// <summary>
    /// Four numbered rank labels; the integral labels below use the same 1 to 4 numbering.
    /// </summary>
    public UILabel labRank_1;
    public UILabel labRank_2;
    public UILabel labRank_3;
    public UILabel labRank_4;

    public UITexture texIcon;
    public UILabel labName;

    public UILabel labIntegral_1;
    public UILabel labIntegral_2;
    public UILabel labIntegral_3;
    public UILabel labIntegral_4;

    public UILabel labSumMatchCount;
    public UILabel labVictoryMatchCount;
    public UILabel labVictoryRatio;
    public GameObject myBg;
    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
