/*
 * Fills one row of the hero fight ranking from a HeroFightInfo. Awake copies widget references
 * from an XDataHeroFightRankItem component. ShowItemInfo then clears all rank markers, picks one
 * by rank, tints the text by rank tier, and writes the icon, frame, name, KDA, win count and fight
 * value. A null info clears the row through ResetUI.
 */
using UnityEngine;
using selneRo.GameLogic.Others.Rank;

/// <summary>
/// 英雄战斗数据实体
/// </summary>
public class HeroFightRankItem : MonoBehaviour
{
    private GameObject mFirstRankTag;
    private GameObject mSecondRankTag;
    private GameObject mThirdRankTag;
    private GameObject mNoRankTag;
    private UILabel mRankLb;
    private UITexture mIconTex;
    private UITexture mFrameTex;
    private UILabel mNameLb;
    private UILabel mKdaLb;
    private UILabel mWinCountLb;
    private UILabel mFightLb;
    /// <summary>
    /// Last shown info; it is only read within ShowItemInfo.
    /// </summary>
    private HeroFightInfo mInfo;

    /// <summary>
    /// Text tints for ranks 1, 2 and 3 and for all other ranks; rank 0 sets no tint.
    /// </summary>
    private Color mFirstClr = new Color(255 / 255.0f, 242 / 255.0f, 189 / 255.0f);
    private Color mSecondClr = new Color(204 / 255.0f, 198 / 255.0f, 171 / 255.0f);
    private Color mThirdClr = new Color(174 / 255.0f, 171 / 255.0f, 158 / 255.0f);
    private Color mOtherClr = new Color(157 / 255.0f, 157 / 255.0f, 157 / 255.0f);

    private void Awake()
    {
        var xData = GetComponent<XDataHeroFightRankItem>();
        if (xData != null)
        {
            enabled = xData.enabled;
            mFirstRankTag = xData.firstRankTag;
            mSecondRankTag = xData.secondRankTag;
            mThirdRankTag = xData.thirdRankTag;
            mRankLb = xData.rank;
            mIconTex = xData.icon;
            mFrameTex = xData.frame;
            mNameLb = xData.name;
            mKdaLb = xData.kda;
            mWinCountLb = xData.winCount;
            mFightLb = xData.fight;
            mNoRankTag = xData.noRankTag;
        }
    }

    public void ShowItemInfo(HeroFightInfo info)
    {
        if (info != null)
        {
            mInfo = info;

            // All markers and the rank text are cleared first, so a row shown again with another
            // rank keeps none of the previous ones.
            UITools.SetActive(mFirstRankTag, false);
            UITools.SetActive(mSecondRankTag, false);
            UITools.SetActive(mThirdRankTag, false);
            UITools.SetActive(mNoRankTag, false);
            if (mRankLb)
            {
                mRankLb.text = string.Empty;
            }

            int rank = mInfo.rank;
            // Rank 0 shows only the no-rank tag and skips SetWidgetColor, so the text keeps the
            // tint from the previous call.
            if (rank == 0)
            {
                UITools.SetActive(mNoRankTag, true);
            }
            else if (rank == 1)
            {
                // Ranks 1 to 3 show their tag; if the tag is not assigned, the number is written
                // to the rank label instead.
                if (mFirstRankTag == null)
                {
                    if (mRankLb)
                    {
                        mRankLb.text = rank.ToString();
                    }
                }
                else
                {
                    UITools.SetActive(mFirstRankTag, true);
                }
                SetWidgetColor(mFirstClr);
            }
            else if (rank == 2)
            {
                if (mSecondRankTag == null)
                {
                    if (mRankLb)
                    {
                        mRankLb.text = rank.ToString();
                    }
                }
                else
                {
                    UITools.SetActive(mSecondRankTag, true);
                }
                SetWidgetColor(mSecondClr);
            }
            else if (rank == 3)
            {
                if (mThirdRankTag == null)
                {
                    if (mRankLb)
                    {
                        mRankLb.text = rank.ToString();
                    }
                }
                else
                {
                    UITools.SetActive(mThirdRankTag, true);
                }
                SetWidgetColor(mThirdClr);
            }
            else
            {
                // Any other rank, including a negative one, is written as a number, e.g. 7 shows
                // "7" in the gray mOtherClr.
                if (mRankLb)
                {
                    mRankLb.text = rank.ToString();
                }
                SetWidgetColor(mOtherClr);
            }

            UITools.SetCharIcon(mIconTex, mInfo.charIconID, mInfo.serverID);

            UITools.SetCharFrameTexture(mFrameTex, mInfo.charFrameID);

            if (mNameLb)
            {
                mNameLb.text = mInfo.charName;
            }
            if (mKdaLb)
            {
                // Formats to one decimal place, e.g. a KDA of 3.46 shows "3.5".
                mKdaLb.text = mInfo.KDA.ToString("0.0");
            }
            if (mWinCountLb)
            {
                mWinCountLb.text = mInfo.winCount.ToString();
            }
            if (mFightLb)
            {
                mFightLb.text = mInfo.fight.ToString();
            }
        }
        else
        {
            ResetUI();
        }
    }
    
    //设置文字色值
    void SetWidgetColor(Color clr)
    {
        // The rank label itself is not tinted.
        if (mNameLb)
        {
            mNameLb.color = clr;
        }
        if (mFightLb)
        {
            mFightLb.color = clr;
        }
        if (mWinCountLb)
        {
            mWinCountLb.color = clr;
        }
        if (mKdaLb)
        {
            mKdaLb.color = clr;
        }
    }

    //重置界面
    void ResetUI()
    {
        // Colors are not reset here, so the row keeps its last tint.
        UITools.SetActive(mFirstRankTag, false);
        UITools.SetActive(mSecondRankTag, false);
        UITools.SetActive(mThirdRankTag, false);
        UITools.SetActive(mNoRankTag, false);

        if (mRankLb)
        {
            mRankLb.text = string.Empty;
        }
        if (mIconTex)
        {
            mIconTex.mainTexture = null;
        }
        if (mFrameTex)
        {
            mFrameTex.mainTexture = null;
        }
        if (mNameLb)
        {
            mNameLb.text = string.Empty;
        }
        if (mKdaLb)
        {
            mKdaLb.text = string.Empty;
        }
        if (mWinCountLb)
        {
            mWinCountLb.text = string.Empty;
        }
        if (mFightLb)
        {
            mFightLb.text = string.Empty;
        }
    }
}
