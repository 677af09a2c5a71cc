/*
 * Shows one corps as a row in the corps list: name, member count, team score, level icon, a
 * downloaded corps icon, an applied tag and an optional BJ name. Awake copies widget references
 * from a sibling XDataCorpsItem, and ShowCorpsInfo fills them from a CorpsInfo. A click passes the
 * stored corpsID to the parent CorpsListPanel found during ShowCorpsInfo.
 */
using UnityEngine;
using cybeZo;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.Project.Helper;
using selneRo.DataManager.Corps;
using selneRo.GameLogic.UILogic;
using selneRo.RemoteScript;

public class CorpsItem : MonoBehaviour
{
    /// <summary>
    /// 公会ID
    /// </summary>
    public int corpsID
    {
        get;
        private set;
    }

    private UILabel mNameLabel;
    private UILabel mTypeLabel;
    private UITexture mIconTex;
    private UILabel mMemberNumLabel;
    private UILabel mTeamScoreLabel;
    private UISprite mLevelSprite;
    private GameObject mApplyTagObj;
    private UILabel mBJNameLb;
    private UITexture mBjIcon;

    private CorpsListPanel mListPanel;
    /// <summary>
    /// A counter that tags each icon request, so only the newest download callback sets the
    /// texture.
    /// </summary>
    private int mIconRequest;

    private void Awake()
    {
        XDataCorpsItem mData = this.gameObject.GetComponent<XDataCorpsItem>();
        if (mData != null)
        {
            this.enabled = mData.enabled;
            mNameLabel = mData.name;
            mTypeLabel = mData.type;
            mIconTex = mData.icon;
            mMemberNumLabel = mData.memberNum;
            mTeamScoreLabel = mData.teamScore;
            mLevelSprite = mData.level;
            mApplyTagObj = mData.applyTag;
            mBJNameLb = mData.bjName;
            mBjIcon = mData.bjIcon;
        }
    }

    public void ShowCorpsInfo(CorpsInfo data)
    {
        if (data == null)
        {
            return;
        }

        // corpsID is stored before any widget is touched, because OnClick reports it to the list
        // panel.
        this.corpsID = data.corpsID;

        if (mNameLabel)
        {
            mNameLabel.text = data.name;
        }
        if (mMemberNumLabel)
        {
            // Shows current over maximum members, for example 12 of 30 as "12/30".
            mMemberNumLabel.text = string.Format("{0}/{1}", data.memberNum, data.maxMemberNum);
        }
        if (mTeamScoreLabel)
        {
            mTeamScoreLabel.text = data.teamScore.ToString();
        }
        if (mLevelSprite)
        {
            // CorpsDataManager derives the level from the team score, and only that level's icon
            // name is shown.
            int level = TSingleton<CorpsDataManager>.GetInstance().GetCorpsLevelByValue(data.teamScore);
            mLevelSprite.spriteName = TSingleton<CorpsDataManager>.GetInstance().GetLevelIcon(level);
        }
        // The parent list panel is looked up on the first call and kept. A click before any
        // ShowCorpsInfo finds no panel and does nothing.
        if (mListPanel == null)
        {
            mListPanel = NGUITools.FindInParents<CorpsListPanel>(transform);
        }
        if (mIconTex)
        {
            // The token is taken before the iconID check, so even clearing the icon makes any
            // pending download stale. For example, calls for two corps give tokens 1 and 2; if the
            // first download finishes later, 1 != 2 and it is dropped.
            int iconRequest = ++mIconRequest;
            if (data.iconID > 0)
            {
                // The file name is the icon ID plus ".jpg": iconID 57 requests "57.jpg" from the
                // corps' own server ID, and the texture is read back at 100 by 100.
                TSingleton<HttpTextureManager>.GetInstance().GetHttpTexture(
                    HttpTextureManager.HttpDownLoadType.jpg_corpsicon,
                    data.serverID,
                    data.iconID + ".jpg",
                    (obj) => {
                        if (iconRequest != mIconRequest)
                        {
                            return;
                        }
                        mIconTex.mainTexture = TSingleton<HttpTextureManager>.GetInstance().GetTexture(
                            HttpTextureManager.HttpDownLoadType.jpg_corpsicon,
                            data.serverID,
                            data.iconID + ".jpg",
                            100, 100);
                    },
                    string.Empty);
            }
            else
            {
                mIconTex.mainTexture = null;
            }
        }
        // A corps the player has applied to shows the applied tag with a blank type label. Any
        // other corps hides the tag and shows its type.
        if (TSingleton<CorpsSystem>.GetInstance().requestJoinCorpsID == data.corpsID)
        {
            if (mApplyTagObj)
            {
                mApplyTagObj.SetActive(true);
            }
            if (mTypeLabel)
            {
                mTypeLabel.text = string.Empty;
            }
        }
        else
        {
            if (mApplyTagObj)
            {
                mApplyTagObj.SetActive(false);
            }
            if (mTypeLabel)
            {
                mTypeLabel.text = EnumHelper.CorpsTypeToString(data.type);
            }
        }

        // The BJ name and icon follow the manager's enabled flag. The icon changes only when the
        // name label exists.
        var bEnable = TSingleton<AfreecaMgr>.GetInstance().enabled;
        if (mBJNameLb != null)
        {
            if (bEnable)
            {
                mBJNameLb.text = data.BJName;
                if(mBjIcon)
                {
                    mBjIcon.enabled = true;
                }
            }   
            else
            {
                mBJNameLb.text = string.Empty;
                if (mBjIcon)
                {
                    mBjIcon.enabled = false;
                }
            }
        }
    }

    private void OnClick()
    {
        if (mListPanel != null)
        {
            mListPanel.OnClickCorpsItem(this.corpsID);
        }
    }
}
