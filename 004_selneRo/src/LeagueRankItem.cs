/*
 * Fills one row of a league ranking list from a LeagueRankInfo. Awake copies the label, icon and
 * background references from an XDataLeagueRankItem on the same object. ShowLeagueRank highlights
 * the row when it is the player's corps, and SetState picks which of four rank and points label
 * pairs is visible. ShowLeagueRank then downloads the corps logo and writes the name, rank,
 * points, match count, wins and win ratio. Each widget is null-checked, so a prefab that lacks
 * some of them still renders the rest.
 */
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.GameLogic.Others.LeagueSystem;
using selneRo.GameLogic.UILogic;
using UnityEngine;

using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager;

public class LeagueRankItem : MonoBehaviour
{
    /// <summary>
    /// Four rank labels and four points labels: slots 1 to 3 serve ranks 1 to 3, slot 4 serves
    /// every other rank, and only one pair is active at a time.
    /// </summary>
    private UILabel labRank_1;
    private UILabel labRank_2;
    private UILabel labRank_3;
    private UILabel labRank_4;
    private UITexture texIcon;
    private UILabel labName;
    private UILabel labIntegral_1;
    private UILabel labIntegral_2;
    private UILabel labIntegral_3;
    private UILabel labIntegral_4;
    private UILabel labSumMatchCount;
    private UILabel labVictoryMatchCount;
    private UILabel labVictoryRatio;
    /// <summary>
    /// Background shown only on the player's own corps row.
    /// </summary>
    private GameObject myBg;


    void Awake()
    {
        XDataLeagueRankItem componet
            = gameObject.GetComponent<XDataLeagueRankItem>();
        if (componet != null)
        {
            labRank_1 = componet.labRank_1;
            labRank_2 = componet.labRank_2;
            labRank_3 = componet.labRank_3;
            labRank_4 = componet.labRank_4;

            texIcon = componet.texIcon;
            labName = componet.labName;

            labIntegral_1 = componet.labIntegral_1;
            labIntegral_2 = componet.labIntegral_2;
            labIntegral_3 = componet.labIntegral_3;
            labIntegral_4 = componet.labIntegral_4;

            labSumMatchCount = componet.labSumMatchCount;
            labVictoryMatchCount = componet.labVictoryMatchCount;
            labVictoryRatio = componet.labVictoryRatio;

            myBg = componet.myBg;
        }
    }

    public void ShowLeagueRank(LeagueRankInfo rankInfo)
    {
        if (rankInfo == null)
        {
            Debug.LogError("rankInfo is null");
            return;
        }

        var myCorpsInfo = TSingleton<CorpsSystem>.GetInstance().myCorpsInfo;
        // When the player has no corps info, the highlight is left untouched.
        if (myCorpsInfo != null)
        {
            if (myCorpsInfo.corpsID == rankInfo.corpsId)
            {
                if (myBg)
                {
                    myBg.SetActive(true);
                }
            }
            else
            {
                if (myBg)
                {
                    myBg.SetActive(false);
                }
            }   
        }

        SetState(rankInfo.rank);
        if (texIcon)
        {
            // A positive icon id is fetched as <id>.jpg for the corps' server; zero or less clears
            // the texture instead.
            if (rankInfo.corpsIcon > 0)
            {
                TSingleton<HttpTextureManager>.GetInstance().GetHttpTexture(HttpTextureManager.HttpDownLoadType.DOWN_LOAD_TYPE_CORPS_LOGO,
                    rankInfo.serverId, rankInfo.corpsIcon + ".jpg", (obj) =>
                    {
                        // Once the download completes, the texture is read at 100x100; the
                        // previous texture is destroyed before the new one is assigned, and a null
                        // result keeps the old one.
                        Texture tempTexture = TSingleton<HttpTextureManager>.GetInstance()
                            .GetTexture(HttpTextureManager.HttpDownLoadType.DOWN_LOAD_TYPE_CORPS_LOGO,
                                rankInfo.serverId, rankInfo.corpsIcon + ".jpg", 100, 100);
                        if (tempTexture != null)
                        {
                            PlayerUIManager.UIManager.Instance.DestroyTexture2D(texIcon.mainTexture);
                            texIcon.mainTexture = tempTexture;
                        }
                    }, string.Empty);
            }
            else
            {
                texIcon.mainTexture = null;
            }
            
        }
        if (labName)
        {
            labName.text = rankInfo.corpsName;
        }

        // All four rank labels get the same text, since SetState has already chosen which one is
        // visible.
        if (labRank_1)
        {
            labRank_1.text = rankInfo.rank.ToString();
        }
        if (labRank_2)
        {
            labRank_2.text = rankInfo.rank.ToString();
        }
        if (labRank_3)
        {
            labRank_3.text = rankInfo.rank.ToString();
        }
        if (labRank_4)
        {
            labRank_4.text = rankInfo.rank.ToString();
        }

        if (labIntegral_1)
        {
            labIntegral_1.text = rankInfo.integral.ToString();
        }
        if (labIntegral_2)
        {
            labIntegral_2.text = rankInfo.integral.ToString();
        }
        if (labIntegral_3)
        {
            labIntegral_3.text = rankInfo.integral.ToString();
        }
        if (labIntegral_4)
        {
            labIntegral_4.text = rankInfo.integral.ToString();
        }

        // Matches played is wins plus losses.
        int matchCount = rankInfo.victoryCount + rankInfo.failCount;
        if(labSumMatchCount)
        {
            labSumMatchCount.text = matchCount.ToString();
        }
        if (labVictoryMatchCount)
        {
            labVictoryMatchCount.text = rankInfo.victoryCount.ToString();
        }
        float victoryRatio = 0;
        if (matchCount != 0)
        {
            // Win ratio as a percentage, for example 3 wins of 4 matches gives 3/4*100 = 75, shown
            // as 75.0%; with zero matches it stays 0, shows 0.0% and the division is skipped.
            victoryRatio = rankInfo.victoryCount * 1f / (matchCount * 1f) * 100;
        }
        if (labVictoryRatio)
        {
            labVictoryRatio.text = string.Format("{0}%",victoryRatio.ToString("0.0"));
        }
    }

    void SetState(int rank)
    {
        // All eight labels are hidden first so that a reused row never shows two pairs at once.
        if (labRank_1)
        {
            labRank_1.gameObject.SetActive(false);
        }
        if (labRank_2)
        {
            labRank_2.gameObject.SetActive(false);
        }
        if (labRank_3)
        {
            labRank_3.gameObject.SetActive(false);
        }
        if (labRank_4)
        {
            labRank_4.gameObject.SetActive(false);
        }
        if (labIntegral_1)
        {
            labIntegral_1.gameObject.SetActive(false);
        }
        if (labIntegral_2)
        {
            labIntegral_2.gameObject.SetActive(false);
        }
        if (labIntegral_3)
        {
            labIntegral_3.gameObject.SetActive(false);
        }
        if (labIntegral_4)
        {
            labIntegral_4.gameObject.SetActive(false);
        }

        // Ranks 1, 2 and 3 show their own pair; any other value, including 0 or a negative rank,
        // falls through to slot 4.
        switch (rank)
        {
            case 1 :
            if (labRank_1)
            {
                labRank_1.gameObject.SetActive(true);
            }
            if (labIntegral_1)
            {
                labIntegral_1.gameObject.SetActive(true);
            }
            break;
            case 2:
            if (labRank_2)
            {
                labRank_2.gameObject.SetActive(true);
            }
            if (labIntegral_2)
            {
                labIntegral_2.gameObject.SetActive(true);
            }
            break;
            case 3:
            if (labRank_3)
            {
                labRank_3.gameObject.SetActive(true);
            }
            if (labIntegral_3)
            {
                labIntegral_3.gameObject.SetActive(true);
            }
            break;
            default:
            if (labRank_4)
            {
                labRank_4.gameObject.SetActive(true);
            }
            if (labIntegral_4)
            {
                labIntegral_4.gameObject.SetActive(true);
            }
            break;
        }
    }
}
