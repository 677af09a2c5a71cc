/*
 * Fills one row of the player fight ranking from a PlayerFightInfo: rank badge or number, icon,
 * frame, name, fight value and up to one icon per hero slot. Widget references come from an XData
 * component in Awake, and any of them may be missing, so each use is null-checked. The panel calls
 * ShowItemInfo for both list rows and the own-entry row. A null info blanks the row instead. When
 * the object is active, every call ends by refreshing the layout twice: once immediately and once
 * 0.1 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using selneRo.GameLogic.Others.Rank;

public class PlayerFightRankItem : MonoBehaviour
{
    GameObject mFirstRankTag;
    GameObject mSecondRankTag;
    GameObject mThirdRankTag;

    UILabel mRankLb;
    UITexture mIconTex;
    UITexture mFrameTex;
    UILabel mNameLb;
    UILabel mFightLb;
    UITexture[] mHeros;
    GameObject mNoRankTag;

    PlayerFightInfo mInfo;

    /// <summary>
    /// Name and fight-value label colours for ranks 1, 2, 3 and all other nonzero ranks. Components
    /// are written as 0–255 divided by 255 to fit Color's 0–1 range.
    /// </summary>
    Color mFirstClr = new Color(255 / 255f, 242 / 255f, 189 / 255f);
    Color mSecondClr = new Color(204 / 255f, 198 / 255f, 171 / 255f);
    Color mThirdClr = new Color(174 / 255f, 171 / 255f, 158 / 255f);
    Color mOtherClr = new Color(157 / 255f, 157 / 255f, 157 / 255f);

    void Awake()
    {
        XDataPlayerFightRankItem xData = GetComponent<XDataPlayerFightRankItem>();
        if (xData != null)
        {
            this.enabled = xData.enabled;

            mFirstRankTag = xData.firstRankTag;
            mSecondRankTag = xData.secondRankTag;
            mThirdRankTag = xData.thirdRankTag;

            mRankLb = xData.rank;
            mIconTex = xData.icon;
            mFrameTex = xData.frame;
            mNameLb = xData.name;
            mFightLb = xData.fight;
            mHeros = xData.heros;
            mNoRankTag = xData.noRankTag;
        }
    }

    /// <summary>
    /// Every tag and the rank text are cleared first, because rows are reused for different entries
    /// and would otherwise keep the previous entry's badge.
    /// </summary>
    public void ShowItemInfo(PlayerFightInfo info)
    {
        if (info != null)
        {
            mInfo = info;

            UITools.SetActive(mFirstRankTag, false);
            UITools.SetActive(mSecondRankTag , false);
            UITools.SetActive(mThirdRankTag , false);
            UITools.SetActive(mNoRankTag, false);

            if (mRankLb)
            {
                mRankLb.text = string.Empty;
            }
            int rankLevel = mInfo.rank;
            // Rank 0 shows the no-rank tag and leaves the label colours untouched, so a reused row
            // keeps the colours from its last ranked entry.
            if (rankLevel == 0)
            {
                UITools.SetActive(mNoRankTag, true);
            }
            else if (rankLevel == 1)
            {
                // If no badge object is assigned for ranks 1–3, the rank number is shown as text
                // instead, but the rank colour is still applied.
                if (mFirstRankTag == null)
                {
                    if (mRankLb)
                    {
                        mRankLb.text = rankLevel.ToString();
                    }
                }
                else
                {
                    UITools.SetActive(mFirstRankTag, true);
                }
                SetWidgetColor(mNameLb, mFirstClr);
                SetWidgetColor(mFightLb, mFirstClr);
            }
            else if (rankLevel == 2)
            {
                if (mSecondRankTag == null)
                {
                    if (mRankLb)
                    {
                        mRankLb.text = rankLevel.ToString();
                    }
                }
                else
                {
                    UITools.SetActive(mSecondRankTag, true);
                }
                SetWidgetColor(mNameLb, mSecondClr);
                SetWidgetColor(mFightLb, mSecondClr);
            }
            else if (rankLevel == 3)
            {
                if (mThirdRankTag == null)
                {
                    if (mRankLb)
                    {
                        mRankLb.text = rankLevel.ToString();
                    }
                }
                else
                {
                    UITools.SetActive(mThirdRankTag, true);
                }
                SetWidgetColor(mNameLb, mThirdClr);
                SetWidgetColor(mFightLb, mThirdClr);
            }
            else
            {
                if (mRankLb)
                {
                    mRankLb.text = rankLevel.ToString();
                }
                SetWidgetColor(mNameLb, mOtherClr);
                SetWidgetColor(mFightLb, mOtherClr);
            }

            UITools.SetCharIcon(mIconTex, mInfo.charIconID, mInfo.serverID);
            UITools.SetCharFrameTexture(mFrameTex, mInfo.charFrameID);
            if (mNameLb)
            {
                mNameLb.text = mInfo.charName;
            }
            if (mFightLb)
            {
                mFightLb.text = mInfo.fight.ToString();
            }
            if (mHeros != null)
            {
                // Example: three slots and kingHeros {12, 0}. Slot 0 shows hero 12. Slot 1 is
                // cleared because the id is not positive. Slot 2 is cleared because there is no
                // entry for it.
                int mLength = mInfo.kingHeros.Length;
                for (int i = 0, iMax = mHeros.Length; i < iMax; ++i)
                {
                    if (mHeros[i])
                    {
                        if (mLength > i && mInfo.kingHeros[i] > 0)
                        {
                            UITools.SetHeroIcon(mHeros[i], mInfo.kingHeros[i]);
                        }
                        else
                        {
                            mHeros[i].mainTexture = null;
                        }
                    }
                }
            }
        }
        else
        {
            ResetComponent();
        }

        // Stopping first means repeated calls restart the delayed refresh instead of stacking
        // several.
        if (this.gameObject.activeSelf)
        {
            StopCoroutine("DelayFresh");
            StartCoroutine("DelayFresh");
        }
    }

    void SetWidgetColor(UIWidget wgt, Color clr)
    {
        if (wgt)
        {
            wgt.color = clr;
        }
    }

    /// <summary>
    /// Clears every widget the row can show, so a null info leaves an empty row rather than stale
    /// data. Label colours are not reset.
    /// </summary>
    void ResetComponent()
    {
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
        if (mFightLb)
        {
            mFightLb.text = string.Empty;
        }
        if (mHeros != null)
        {
            for (int i = 0, iMax = mHeros.Length; i < iMax; ++i)
            {
                if (mHeros[i])
                {
                    mHeros[i].mainTexture = null;
                }
            }
        }
    }

    /// <summary>
    /// Refreshes the UI under this row now, then again 0.1 seconds later.
    /// </summary>
    IEnumerator DelayFresh()
    {
        UIHelper.FreshUI(this.transform);
        yield return new WaitForSeconds(0.1f);
        UIHelper.FreshUI(this.transform);
    }
}
