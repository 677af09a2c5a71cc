/*
 * Fills one row of a corps ranking list from a CorpsInfo and turns a click on that row into a jump
 * to the corps screen. Awake copies widget references from an XDataCorpsRankItem on the same
 * object, and Start finds the enclosing CorpsRankPanel. ShowItemInfo can then be called any number
 * of times to refill the row. Every widget is optional: when a reference is null, that step is
 * skipped. The corpsID saved by ShowItemInfo is what OnClick later reads, so a row must be filled
 * before a click means anything.
 */
using UnityEngine;
using UnityEngine.Events;
using selneRo.DataManager.Corps;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.Project.Helper;
using selneRo.Project.UIScript;

/// <summary>
/// Each field is null until Awake copies it from the data component, and the null checks in the
/// methods below rely on that.
/// </summary>
public class CorpsRankItem : MonoBehaviour {
    private UITexture mIconTex;
    private UILabel mNameLabel;
    private UILabel mTypeLabel;
    private UILabel mMemberRateLabel;
    private UISprite mLevelSprite;
    private UILabel mScoreLabel;
    private UILabel mRankLabel;
    private GameObject mBackgroundObj;
    private GameObject mFirstRankObj;
    private GameObject mSecondRankObj;
    private GameObject mThirdRankObj;

    private UILabel mBJNameLb;
    private UITexture mBjIcon;

    private CorpsRankPanel mPanel;
    /// <summary>
    /// Set only by ShowItemInfo. It stays 0 until the row has been filled.
    /// </summary>
    public int corpsID
    {
        get;
        private set;
    }

    void Awake()
    {
        // Without this component, nothing is assigned and the row stays blank, because every later
        // write is guarded by a null check.
        XDataCorpsRankItem xData = GetComponent<XDataCorpsRankItem>();
        if (xData != null)
        {
            // The behaviour's enabled flag is copied from the data component, so the data decides
            // whether Unity runs this script's callbacks.
            this.enabled = xData.enabled;
            mIconTex = xData.icon;
            mNameLabel = xData.name;
            mTypeLabel = xData.type;
            mMemberRateLabel = xData.memberRate;
            mLevelSprite = xData.level;
            mScoreLabel = xData.score;
            mRankLabel = xData.rank;
            mFirstRankObj = xData.firstRankObj;
            mSecondRankObj = xData.secondRankObj;
            mThirdRankObj = xData.thirdRankObj;
            mBackgroundObj = xData.background;
            mBJNameLb = xData.bjName;
            mBjIcon = xData.bjIcon;
        }
    }

    void Start()
    {
        if (mPanel == null)
        {
            // The parent panel is looked up once, so OnClick can hide it. A panel assigned earlier
            // is kept.
            mPanel = NGUITools.FindInParents<CorpsRankPanel>(transform);
        }
    }

    public void ShowItemInfo(CorpsInfo corps)
    {
        if (corps == null)
        {
            Debug.LogError("The corps is null!");
            return;
        }
        this.corpsID = corps.corpsID;
        // Medals and the rank label are reset inside SetRank before one is chosen, so a reused row
        // never shows two ranks.
        SetRank(corps.rank);
        if (mIconTex)
        {
            if (corps.iconID > 0)
            {
                // The download is asynchronous. The old texture is destroyed and replaced only
                // when the callback gets a texture back, so the previous icon stays visible until
                // then.
                HttpTextureManager.GetInstance().GetHttpTexture(HttpTextureManager.HttpDownLoadType.Corp, corps.serverID,
                    corps.iconID + ".jpg", (obj) =>
                    {
                        // The downloaded image is fetched at 100x100 under the same type, server
                        // and file name used for the request.
                        Texture tex = HttpTextureManager.GetInstance().GetTexture(HttpTextureManager.HttpDownLoadType.Corp,
                            corps.serverID, corps.iconID + ".jpg", 100, 100);
                        if (tex)
                        {
                            PlayerUIManager.UIManager.Instance.DestroyTexture2D(mIconTex.mainTexture);
                            mIconTex.mainTexture = tex;
                        }
                    }, string.Empty);
            }
            else
            {
                // An iconID of 0 or less means no icon, so the slot is cleared rather than left
                // showing the previous corps.
                mIconTex.mainTexture = null;
            }
        }

        if (mNameLabel)
        {
            mNameLabel.text = corps.name;
        }
        if (mTypeLabel)
        {
            mTypeLabel.text = EnumHelper.CorpsTypeToString(corps.type);
        }
        if (mMemberRateLabel)
        {
            // Shows current members over capacity, for example "12/30".
            mMemberRateLabel.text = string.Format("{0}/{1}", corps.memberNum, corps.maxMemberNum);
        }
        if (mLevelSprite)
        {
            mLevelSprite.spriteName = CorpsDataManager.GetInstance().GetLevelIcon(corps.level);
        }

        if (mScoreLabel)
        {
            mScoreLabel.text = corps.teamScore.ToString();
        }
        if (mBackgroundObj)
        {
            // The background is shown only on the row for the player's own corps.
            mBackgroundObj.SetActive(corpsID == CorpsSystem.GetInstance().myCorpsID);
        }

        // When this branch is off, the name is blanked and the icon hidden, so a reused row keeps
        // no old values.
        if (AfreecaMgr.GetInstance().enabled)//非韩服不显示BJ功能
        {
            if (mBJNameLb)
            {
                mBJNameLb.text = corps.BJName;
                if (mBjIcon)
                {
                    mBjIcon.enabled = true;
                }
            }
        }
        else
        {
            if (mBJNameLb)
            {
                mBJNameLb.text = string.Empty;
                if (mBjIcon)
                {
                    mBjIcon.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Turns a zero-based rank into one visible marker. Ranks 1 to 3 each show a medal object; any
    /// other rank writes its number into the label.
    /// </summary>
    void SetRank(int rank)
    {
        if (mFirstRankObj)
        {
            mFirstRankObj.SetActive(false);
        }
        if (mSecondRankObj)
        {
            mSecondRankObj.SetActive(false);
        }
        if (mThirdRankObj)
        {
            mThirdRankObj.SetActive(false);
        }
        if (mRankLabel)
        {
            mRankLabel.text = string.Empty;
        }

        // The incoming rank starts at 0. For example, rank 0 becomes 1 and shows the first medal,
        // and rank 5 becomes 6 and shows the label "6".
        int realRank = rank + 1;

        if (realRank == 1)
        {
            if (mFirstRankObj)
            {
                mFirstRankObj.SetActive(true);
            }
        }
        else if (realRank == 2)
        {
            if (mSecondRankObj)
            {
                mSecondRankObj.SetActive(true);
            }
        }
        else if (realRank == 3)
        {
            if (mThirdRankObj)
            {
                mThirdRankObj.SetActive(true);
            }
        }
        else if (mRankLabel)
        {
            mRankLabel.text = realRank.ToString();
        }
    }

    void OnClick()
    {
        // The selected corps and the jump flags are set before ChangeState, so they are already in
        // place when the state change runs.
        CorpsPanel.currentCorpsID = corpsID;
        UIJumpStateManager.GetInstance().isJumpCorps = true;

        if(mPanel != null)
            mPanel.SetShowState(false);
        // Records that the jump came from the corps ranking.
        UIJumpStateManager.GetInstance().JumpRankPanelState = RankDefine.RankType.Corps;

        // The player's own corps opens its own page; any other corps opens the info view.
        if (corpsID == CorpsSystem.GetInstance().myCorpsID)
        {
            UIJumpStateManager.GetInstance().JumpCorpsPanelState = CorpsPanelState.MyCorps;
        }
        else
        {
            UIJumpStateManager.GetInstance().JumpCorpsPanelState = CorpsPanelState.CorpsInfo;
        }
        GameStateManager.GetInstance().ChangeState(selneRo.Project.Assets.Scripts.GameStates.GameState.GS_CORPS);
    }
}
