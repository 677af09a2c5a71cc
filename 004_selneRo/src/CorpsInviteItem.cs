/*
 * Shows one friend as a row in the corps invite list and sends a corps invite when the row is
 * clicked. Awake copies widget references from a sibling XDataCorpsInviteItem and reads the
 * minimum honor from CorpsSystem. ShowItemInfo fills the row and sets the check mark from the
 * invite manager's sent list. OnClick passes the cached friend through CouldInviteHim, then sends
 * the invite and marks the row.
 */
using UnityEngine;
using cybeZo;
using selneRo.Project.Helper;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.RemoteScript;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.Project.Assets.Scripts.UIDataManager;
using PlayerUIManager;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.GameLogic.UILogic;

public class CorpsInviteItem : MonoBehaviour
{
    /// <summary>
    /// 对方charID
    /// </summary>
    public int charID
    {
        get;
        private set;
    }

    /// <summary>
    /// 对方serverID
    /// </summary>
    public int serverID
    {
        get;
        private set;
    }

    private UITexture mIconTex;
    private UITexture mFrameTex;
    private UILabel mNameLb;
    private UILabel mSateLb;
    private GameObject mCheckObj;

    private FriendData mFriend;

    public UISprite countryIcon;

    private int mMinHonor;

    /// <summary>
    /// Widget fields stay null when the XData component is missing, so every widget use below is
    /// null-checked. The honor limit is read only here, so a later change in CorpsSystem does not
    /// reach an existing row.
    /// </summary>
    private void Awake()
    {
        XDataCorpsInviteItem mData = this.gameObject.GetComponent<XDataCorpsInviteItem>();
        if (mData != null)
        {
            this.enabled = mData.enabled;
            mIconTex = mData.icon;
            mFrameTex = mData.frame;
            mSateLb = mData.state;
            mCheckObj = mData.check;
            mNameLb = mData.name;
            countryIcon = mData.countryIcon;
        }
        mMinHonor = TSingleton<CorpsSystem>.GetInstance().minHonorLimited;
    }

    /// <summary>
    /// Every call overwrites the cached friend and both IDs. OnClick and UpdateInviteState act on
    /// the charID and serverID set here.
    /// </summary>
    public void ShowItemInfo(FriendData info)
    {
        if (info == null)
        {
            Debug.LogError("The info is null!");
            return;
        }

        mFriend = info;
        charID = info.CharID;
        serverID = info.BelongServerID;
        int countryId = info.CountryID;
        if (countryIcon)
        {
            CountryFlag.SetCountryFlag(countryIcon, countryId);
        }
        if (mIconTex)
        {
            // The icon loads asynchronously. The callback ignores its argument and reads the
            // texture again from the manager, so the current texture stays in place when that read
            // returns null.
            TSingleton<SummonerIconMgr>.GetInstance().GetCharIcon(
                info.BelongServerID,
                info.CharIcon,
                (obj) => {
                Texture icon = TSingleton<SummonerIconMgr>.GetInstance().GetCharIcon(info.BelongServerID, info.CharIcon);
                if (icon != null)
                {
                    mIconTex.mainTexture = icon;
                }
            });
        }
        if (mFrameTex)
        {
            mFrameTex.mainTexture = TextureResMgr.Instance.GetShapeFrameTex(info.HeadFrame);
        }
        if (mNameLb)
        {
            mNameLb.text = info.FriendName;
        }
        if (mSateLb)
        {
            mSateLb.text = EnumHelper.FriendStatusToString(info.CurrentStatus);
        }
        UpdateInviteState();
    }

    /// <summary>
    /// The check mark turns on right after sending, without waiting for the invite manager.
    /// UpdateInviteState later sets it from the manager's sent list.
    /// </summary>
    private void OnClick()
    {
        if (mFriend != null && CouldInviteHim(mFriend))
        {
            TSingleton<CorpsSystem>.GetInstance().inviteMgr.InviteJoinCorps(charID, serverID);
            NGUITools.SetActive(mCheckObj, true);
        }
    }

    public void UpdateInviteState()
    {
        bool isInvited = TSingleton<CorpsSystem>.GetInstance().inviteMgr.IsInSendInviteList(charID);
        NGUITools.SetActive(mCheckObj, isInvited);
    }

    /// <summary>
    /// Honor is tested before corps membership, so a friend who fails both checks sees only the
    /// honor message. Each failure shows a string-table message by ID and returns false. A null
    /// friend returns false and shows no message.
    /// </summary>
    private bool CouldInviteHim(FriendData info)
    {
        if (info != null)
        {
            if (info.HonorValue < mMinHonor)
            {
                UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(
                    UIStringHelper.GetUIStringInfo(844),
                    MessageTipType.Default
                    );
                return false;
            }

            if (info.corpsIconID > 0)
            {
                UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(
                    UIStringHelper.GetUIStringInfo(848), 
                    MessageTipType.Default
                    );
                return false;
            }
            return true;
        }
        return false;
    }
}
