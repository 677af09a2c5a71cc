/*
 * Renders one entry in the list of published corps and lets the player apply to join it. Awake
 * takes the display labels from an XData component and finds the apply button, its label and the
 * applied tag by child path. ShowInfo stores the corps record and fills every label from it,
 * downloading the icon when the corps has one. It switches between the apply button and the
 * applied tag by comparing the corps id with the corps id the player last asked to join. A click
 * first checks eligibility, then sends a join request for the stored corps.
 */
using UnityEngine;
using selneRo;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.GameLogic.UILogic;
using selneRo.RemoteScript;
using selneRo.DataManager.Corps;
using selneRo.Project.Helper;
/// <summary>
/// 已公布的军团远征队
/// </summary>
public class LeaguePublishedCorpsItem : MonoBehaviour
{
    private UILabel mNameLabel;
    private UILabel mTypeLabel;
    private UITexture mIconTex;
    private UILabel mMemberNumLabel;
    private UILabel mTeamScoreLabel;
    private UISprite mLevelSprite;
    private UILabel mTicketCountLb;
    private UILabel mJoinConditionLb;
    private UILabel mJoinBtnLb;
    private GameObject mApplyBtn;
    private GameObject mAppliedTag;

    /// <summary>
    /// Corps shown by the last ShowInfo call; a click uses it to choose which corps to join.
    /// </summary>
    private CorpsInfo mInfo;

    private void Awake()
    {
        InitXData();
        InitComponent();
    }

    private void InitXData()
    {
        XDataLeaguePublishedCorpsItem dataSource = this.GetComponent<XDataLeaguePublishedCorpsItem>();
        if (dataSource != null)
        {
            base.enabled = dataSource.enabled;
            mNameLabel = dataSource.name;
            mTypeLabel = dataSource.type;
            mIconTex = dataSource.icon;
            mMemberNumLabel = dataSource.memberNum;
            mTeamScoreLabel = dataSource.teamScore;
            mLevelSprite = dataSource.level;
            mTicketCountLb = dataSource.ticketCount;
            mJoinConditionLb = dataSource.joinCondition;
        }
    }

    /// <summary>
    /// These three children are found by path under this object, not through XData, so renaming
    /// them in the prefab breaks the lookup.
    /// </summary>
    private void InitComponent()
    {
        Transform buttonRoot = this.transform;
        mJoinBtnLb = UITools.GetUIComponent<UILabel>(buttonRoot, "ApplyButton/Sprite/Label");
        mAppliedTag = UITools.GetUIGameObject(buttonRoot, "UnApplyButton");
        mApplyBtn = UITools.GetUIGameObject(buttonRoot, "ApplyButton");
        if (mApplyBtn)
        {
            UIEventListener.Get(mApplyBtn).onClick = OnClickApply;
        }
    }

    void OnClickApply(GameObject go)
    {
        // When the player may not join, a message popup is shown and no request is sent.
        if (!CorpsInfoPanel.CheckIsCanJoin())
        {
            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(selneRo.GameLogic.UILogic.UIStringHelper.GetUIStringInfo(4159), MessageTipType.Default);
            return;
        }
        // Before the first ShowInfo, or after one with null, a click passes the check but sends
        // nothing.
        if (mInfo != null)
        {
            CorpsSystem.GetInstance().RequestJoinCorps(mInfo.corpsID);
        }
    }

    public void ShowInfo(selneRo.GameLogic.Others.CorpsSystem.CorpsInfo info)
    {
        mInfo = info;
        // With null the record is cleared but the labels keep their old text.
        if (mInfo == null)
            return;
        if (mNameLabel)
        {
            mNameLabel.text = mInfo.name;
        }

        if (mMemberNumLabel)
        {
            // Shown as current over maximum, for example 12/30.
            mMemberNumLabel.text = string.Format("{0}/{1}", mInfo.memberNum, mInfo.maxMemberNum);
        }

        if (mTeamScoreLabel)
        {
            mTeamScoreLabel.text = mInfo.teamScore.ToString();
        }

        if (mLevelSprite)
        {
            // Both the level and its icon are derived from teamScore, not read from the record.
            int level = CorpsDataManager.GetInstance().GetCorpsLevelByValue(mInfo.teamScore);
            mLevelSprite.spriteName = CorpsDataManager.GetInstance().GetLevelIcon(level);
        }

        if (mIconTex)
        {
            // An icon id of 0 or below clears the texture. A positive id downloads "<iconID>.jpg"
            // from the corps' server, and once that finishes the callback fetches the texture at
            // 100 by 100.
            if (mInfo.iconID > 0)
            {
                HttpTextureManager.GetInstance().GetHttpTexture(HttpTextureManager.HttpDownLoadType.DownLoadTypeCropIcon, mInfo.serverID, string.Format("{0}.jpg", mInfo.iconID), delegate(object obj)
                {
                    mIconTex.mainTexture = HttpTextureManager.GetInstance().GetTexture(HttpTextureManager.HttpDownLoadType.DownLoadTypeCropIcon, mInfo.serverID, string.Format("{0}.jpg", mInfo.iconID), 100, 100);
                }, string.Empty);
            }
            else
            {
                mIconTex.mainTexture = null;
            }
        }

        if (mTicketCountLb)
        {
            mTicketCountLb.text = mInfo.ticketCount.ToString();
        }

        // Examine-type corps get a fixed button caption; every other type uses UI string 4120. The
        // condition label shows the type text in both cases.
        if (mInfo.type == CorpsDefine.CorpsType.Examine)
        {
            if (mJoinBtnLb)
            {
                mJoinBtnLb.text = "申请";
            }

            if (mJoinConditionLb)
            {
                mJoinConditionLb.text = EnumHelper.CorpsTypeToString(mInfo.type);
            }
        }
        else
        {
            if (mJoinBtnLb)
            {
                mJoinBtnLb.text = UIStringHelper.GetUIStringInfo(4120);
            }

            if (mJoinConditionLb)
            {
                mJoinConditionLb.text = EnumHelper.CorpsTypeToString(mInfo.type);
            }
        }

        // Exactly one of the applied tag and the apply button is visible, depending on whether
        // this corps is the one last requested.
        UITools.SetActive(mAppliedTag, CorpsSystem.GetInstance().requestJoinCorpsID == mInfo.corpsID);
        UITools.SetActive(mApplyBtn, !(CorpsSystem.GetInstance().requestJoinCorpsID == mInfo.corpsID));
    }
}
