/*
 * Fills one row of a corps member list and reacts to taps on it. Awake takes widget references
 * from XDataCorpsMemberItem and finds the remaining widgets under the "UIWidget" child.
 * SetMemberInfo is the single entry point: it stores the member's IDs, type and status, then sets
 * the name, flag, icon, frame, position text, offline dimming, honor display and per-type button
 * visibility. The stored IDs are later used by the row tap, which can open the member management
 * panel, and by the add-friend button.
 */
using UnityEngine;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.DataManager.HonorData;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.Project.Helper;
using selneRo.Project.Assets.Scripts.GameLogic.FriendSystem;
using selneRo.RemoteScript;
using selneRo.GameLogic.UILogic;

/// <summary>
/// Chooses the button and status-label branch in SetMemberInfo; RecommendCorpsMember matches
/// neither branch, so those widgets keep their previous state.
/// </summary>
public enum CorpsMemberType
{
    CorpsMember = 0,    //本工会成员
    RecommendCorpsMember,   //推荐公会成员
    OtherCorpsMember,   //玩家信息查看
}

public class CorpsMemberItem : MonoBehaviour
{
    /// <summary>
    /// Alpha given to the row widget for offline members; online members get 1.
    /// </summary>
    public const float offlineAlpha = 0.3f;

    /// <summary>
    /// These properties are written only by SetMemberInfo and are read by OnClick, OnClickAddFriend
    /// and the icon download callback.
    /// </summary>
    public CorpsMemberType memberType { get; private set; }
    public CorpsDefine.MemberStatus memberStatus { get; private set; }

    public int corpsID { get; private set; }
    public int charID { get; private set; }
    public int serverID { get; private set; }

    private UITexture mIconTex;
    private UITexture mHeadFrameTex;
    private UILabel mNameLabel;
    private UISprite countryIcon;
    private UILabel mStateLabel;
    private GameObject mAddFriendBtn;
    private GameObject mChatBtn;
    private UIWidget mItemWgt;

    private UILabel mStatusLabel;

    /// <summary>
    /// Hidden for offline members and shown otherwise.
    /// </summary>
    private GameObject mMedalLightObj;

    private HonorInfoManager mHonorMgr;

    private void Awake()
    {
        // Fills the serialized references before Init, so InitComponent can attach click handlers
        // to the buttons supplied here.
        XDataCorpsMemberItem data = GetComponent<XDataCorpsMemberItem>();
        if (data != null)
        {
            enabled = data.enabled;
            mIconTex = data.icon;
            mHeadFrameTex = data.headFrame;
            mNameLabel = data.name;
            countryIcon = data.countryIcon;
            mStateLabel = data.state;
            mAddFriendBtn = data.addFriendBtn;
            mChatBtn = data.chatBtn;
        }

        Init();
    }

    private void Init()
    {
        InitComponent();
    }

    private void InitComponent()
    {
        Transform _trans = transform;

        Transform _trans_msg = _trans.Find("UIWidget/PostLabel");
        if (_trans_msg)
        {
            mStatusLabel = _trans_msg.GetComponent<UILabel>();
        }
        _trans_msg = _trans.Find("UIWidget");
        if (_trans_msg)
        {
            mItemWgt = _trans_msg.GetComponent<UIWidget>();
        }
        _trans_msg = _trans.Find("UIWidget/HonorIcon/OnLine");
        if (_trans_msg)
        {
            mMedalLightObj = _trans_msg.gameObject;
        }     

        // A button that the data component did not supply gets no handler.
        if (mAddFriendBtn)
        {
            UIEventListener.Get(mAddFriendBtn).onClick = OnClickAddFriend;
        }

        if (mChatBtn)
        {
            UIEventListener.Get(mChatBtn).onClick = OnClickChat;
        }

        
    }
    /// <summary>
    /// 设置成员信息
    /// </summary>
    /// <param name="name">角色名</param>
    /// <param name="iconId">头像ID</param>
    /// <param name="frameId">头像框ID</param>
    /// <param name="honor">荣耀点</param>
    /// <param name="type">成员类型</param>
    public void SetMemberInfo(int corpsId, int charId, int serverId, string name, int iconId, int frameId,int honor, int countryID, 
                                CorpsDefine.MemberState state,CorpsDefine.MemberStatus status,CorpsMemberType type)
    {
        // The IDs are stored before the icon request so that its callback can detect that the row
        // has since been given another member.
        corpsID = corpsId;
        charID = charId;
        serverID = serverId;
        memberType = type;
        memberStatus = status;

        if(mNameLabel)
        {
            mNameLabel.text = name;
        }

        if (countryIcon)
        {
            CountryFlag.SetCountryFlag(countryIcon, countryID);
        }

        Texture2D tex;
        // icon
        if (mIconTex && iconId > 0)
        {
            tex = PlayerUIManager.UIManager.Instance.GetSummonerIcon(serverId, iconId.ToString());
            if (tex != null)
            {
                mIconTex.mainTexture = tex;
            }
            else
            {
                // Asynchronous path. The callback applies the texture only if the row still holds
                // the same character and server. Example: the row is set for character 5 and then
                // for character 9 before the download ends. The late callback sees charID 9 and
                // skips.
                TSingleton<SummonerIconMgr>.GetInstance().GetCharIcon(serverId, iconId, (object obj) =>
                {
                    if (mIconTex && charID == charId && serverID == serverId)
                    {
                        mIconTex.mainTexture = TSingleton<SummonerIconMgr>.GetInstance().GetCharIcon(serverId, iconId);
                    }
                });
            }
        }

        // head-frame
        if (mHeadFrameTex)
        {
            mHeadFrameTex.mainTexture = TextureResMgr.Instance.GetShapeFrameTex(frameId);
        }
        // 工会职位
        if (mStateLabel)
        {
            mStateLabel.text = EnumHelper.CorpsMemberStateToString(state);
        }
        // Offline members are dimmed to offlineAlpha and lose the medal light; any other state
        // restores both.
        if (state == CorpsDefine.MemberState.OffLine)
        {
            if (mMedalLightObj)
            {
                mMedalLightObj.SetActive(false);
            }
            if (mItemWgt)
            {
                mItemWgt.alpha = offlineAlpha;
            }
        }
        else
        {
            if (mMedalLightObj)
            {
                mMedalLightObj.SetActive(true);
            }
            if (mItemWgt)
            {
                mItemWgt.alpha = 1f;
            }
        }

        // 荣耀点
        PlayerHonorData honorData = TSingleton<PlayerHonorDataManager>.GetInstance().GetLevelDataByHonorValue(honor);
        if (honorData != null)
        {
            SetHonorInfo(honorData);
        }

        // Own-corps members show their status text and never the chat button. Add-friend appears
        // only for someone who is neither a friend nor the local player.
        if (type == CorpsMemberType.CorpsMember)
        {
            if (mStatusLabel)
            {
                mStatusLabel.text = EnumHelper.CorpsMemberStatusToString(status);
            }
            if (mChatBtn)
            {
                mChatBtn.SetActive(false);
            }
            if (FriendSystem.Instance.GetFriendData(charId) == null && charId != TSingleton<UserData>.GetInstance().charId)
            {
                if (mAddFriendBtn)
                {
                    mAddFriendBtn.SetActive(true);
                }
            }
            else
            {
                if (mAddFriendBtn)
                {
                    mAddFriendBtn.SetActive(false);
                }
            }
        }
        else if (type == CorpsMemberType.OtherCorpsMember)
        {
            if (mStatusLabel)
            {
                mStatusLabel.text = string.Empty;
            }
            if (mChatBtn)
            {
                mChatBtn.SetActive(false);
            }
            if (FriendSystem.Instance.GetFriendData(charId) == null)
            {
                if (mAddFriendBtn)
                {
                    mAddFriendBtn.SetActive(true);
                }
            }
            else
            {
                if (mAddFriendBtn)
                {
                    mAddFriendBtn.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// 设置荣耀点信息
    /// </summary>
    private void SetHonorInfo(PlayerHonorData honorData)
    {
        if (honorData == null)
        {
            Debug.LogError("The HonorData is null!");
            return;
        }

        // The HonorInfoManager is looked up once and cached for later calls.
        if (mHonorMgr == null)
        {
            mHonorMgr = transform.GetComponent<HonorInfoManager>();
        }

        if (mHonorMgr != null)
        {
            mHonorMgr.UpdateHonorInfo(honorData);
        }

    }
    /// <summary>
    /// Runs from NGUI's click message on this object. The management panel opens only for own-corps
    /// members whose status is lower than the local player's, compared by enum value.
    /// </summary>
    private void OnClick()
    {
        if (memberType == CorpsMemberType.CorpsMember && TSingleton<CorpsSystem>.GetInstance().myStatus > memberStatus)
        {
            PlayerUIManager.UIManager.Instance.GetPanel<CorpsMemberMgrPanel>(UIPrefabManager.UIDefine["CorpsMemberMgrPrefab"], true).Show(charID, serverID);
        }
    }

    

    /// <summary>
    /// 添加好友
    /// </summary>
    private void OnClickAddFriend(GameObject go)
    {
        // Sends the stored charID and serverID, so it uses whichever member SetMemberInfo last
        // set.
        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.onUIReq_addFriend, new FriendSystem.PlayerID(charID, serverID));
    }

    /// <summary>
    /// 聊天
    /// </summary>
    private void OnClickChat(GameObject go)
    {
        
    }
}
