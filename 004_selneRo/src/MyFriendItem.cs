/*
 * Fills and drives one row of the friends list. Awake copies widget references from an attached
 * XDataMyFriendItem, and _InitComponent then wires click handlers onto the buttons under the
 * "UIWidget" child. UpdateMyFriendItem draws a FriendData into the row: avatar, corps icon, frame,
 * flag, name, status, honor and ladder icons. It also stores the data in m_data and chooses
 * whether the OB or the Invite button is shown. The delete, invite, chat, OB, Facebook and
 * download handlers read m_data or _curCharId, so they act on the friend from the last update.
 * EditMyFriendItem relies on the btnType picked by that update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using cybeZo;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Helper;
using selneRo.GameLogic.GameHallLogic.ChatSystem;
using static selneRo.GameLogic.UILogic.UILogicEventDefine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameLogic.FriendSystem;
using selneRo.RemoteScript;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.GameLogic.GameHallLogic.Chat;
using selneRo.DataManager.HonorData;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.Project.Assets.Scripts.OB;

public class MyFriendItem : MonoBehaviour
{
    /// <summary>
    /// Chooses which of two action buttons the row shows. Only one of them is active at a time.
    /// </summary>
    public enum BtnType
    {
        Invite,
        OB
    }
    /// <summary>
    /// Alpha given to itemWidget when the friend is neither online nor fighting.
    /// </summary>
    private const float LeaveAlpha = 0.5f;

    private selneRo.Project.UIScript.MyFriendsPanel mFriendPanel;
    private HonorInfoManager honorInfoMgr;

    private UITexture _texIcon;
    public UITexture texHeadFrame;
    private UILabel Label_Name;


    public UISprite countryIcon;
    private UILabel lbFriendState;
    private GameObject objOnline;

    private UIWidget itemWidget;
    private GameObject objChatButton;
    private GameObject objInviteButton;
    private GameObject objDeleteButton;

    private UITexture corpsIcon;

    /// <summary>
    /// Holds the enum's first value, Invite, until the first UpdateMyFriendItem assigns it from
    /// obID.
    /// </summary>
    public MyFriendItem.BtnType btnType { get; private set; }
    /// <summary>
    /// Returns 0 until UpdateMyFriendItem has run, because _curCharId is only assigned at its end.
    /// </summary>
    public int MyFriendCharID
    {
        get
        {
            return _curCharId;
        }
    }
    public FriendData CurrentFriendData { get; private set; }


    private FriendData m_data = null;
    private int _curCharId = 0;
    private GameObject objHonor = null;
    private GameObject objGod = null;
    private GameObject objGodOnline = null;

    private GameObject objFBButton = null;
	private UISprite FBButtonFlag = null;
    /// <summary>
    /// Set only by showFBIcon. While it is false, onClickFBButton does nothing.
    /// </summary>
    private bool isCanClickFB = false;
    void Awake()
    {
        // The copy must come before _InitComponent, because that method dereferences corpsIcon,
        // objHonor and objFBButton.
        XDataMyFriendItem xData = this.GetComponent<XDataMyFriendItem>();
        if (null != xData)
        {
            this.enabled = xData.enabled;
            this._texIcon = xData._texIcon;
            this.Label_Name = xData.Label_Name;
            this.countryIcon = xData.countryIcon;
            this.texHeadFrame = xData.texHeadFrame;
            this.objHonor = xData.goHonor;
            this.objGod = xData.goGod;
            this.objGodOnline = xData.objGodOnline;
            this.corpsIcon = xData.corpsIcon;
            this.objFBButton = xData.objFBButton;
            this.FBButtonFlag = xData.FBButtonFlag;
        }

        this._InitComponent();
    }
    void Start()
    {
        // Stays null if no MyFriendsPanel is among the parents. _OnCLickInvite checks for that
        // before inviting.
        mFriendPanel = NGUITools.FindInParents<selneRo.Project.UIScript.MyFriendsPanel>(gameObject);
    }
    private void _InitComponent()
    {
        Transform _tf = this.transform;
        Transform tfWidget = _tf.Find("UIWidget");
        if (tfWidget != null)
        {
            itemWidget = tfWidget.GetComponent<UIWidget>();
            // Every path in this block is relative to the "UIWidget" child, not to the row's root.
            lbFriendState = tfWidget.Find("Label_State").GetComponent<UILabel>();
            objOnline = tfWidget.Find("HonorIcon/OnLine").gameObject;

            objDeleteButton = tfWidget.Find("DeleteButton").gameObject;
            if (objDeleteButton != null)
            {
                UIEventListener.Get(objDeleteButton).onClick = _OnClickDelete;
            }

            objInviteButton = tfWidget.Find("InviteButton").gameObject;
            if (objInviteButton != null)
            {
                UIEventListener.Get(objInviteButton).onClick = _OnCLickInvite;
            }

            objChatButton = tfWidget.Find("ChatButton").gameObject;
            if (objChatButton != null)
            {
                UIEventListener.Get(objChatButton).onClick = _OnCLickChat;
            }
            // Assigns the field declared near the end of the class. It stays unset when no
            // "UIWidget" child exists.
            mObBtn = UITools.GetUIGameObject(tfWidget, "OB_Button");
            if (mObBtn)
            {
                UIEventListener.Get(mObBtn).onClick = OnClickOB;
            }
            // The corps badge starts hidden and is shown again only by an update that carries both
            // corps IDs.
            corpsIcon.transform.parent.gameObject.SetActive(false);

        }
        // This value is only a default, because _SetHonorIcon reassigns honorInfoMgr on each call.
        honorInfoMgr = objHonor.GetComponent<HonorInfoManager>();
        UIEventListener.Get(objFBButton).onClick = onClickFBButton;
    }
    private void onClickFBButton(GameObject go)
    {
        if(isCanClickFB == true)
        {
            // The returned text is passed on as the message for the invite panel.
            string messages = _GetChangeNameCostMessage(0, "#jb", 50);

            FBMessageCheckPanel messagePanel = PlayerUIManager.UIManager.Instance.GetPanel<FBMessageCheckPanel>(UIPrefabManager.UIDefine["FBFriendMessageInvitePanel"], true);
            messagePanel.ShowSpecialMessage(messages
                , null
                , null);
            // The panel that was just shown also carries a FBFriendMessageInvitePanel, which
            // receives the current friend's data.
            messagePanel.GetComponent<FBFriendMessageInvitePanel>().Show(m_data);
        }
        
    }
    /// <summary>
    /// Fills format string 4265 with {0} as specialTag and {1} as cost. For example, ("#jb", 50)
    /// puts "#jb" in slot 0 and 50 in slot 1. changeTime is not read.
    /// </summary>
    private string _GetChangeNameCostMessage(int changeTime, string specialTag, int cost)
    {
        string content = UIStringHelper.GetUIStringInfo(4265);
        return string.Format(content, specialTag, cost);
    }

    void OnDestroy()
    {
    }

    /// <summary>
    /// A null argument leaves the row as it was. m_data is set first because showFBIcon and the
    /// download callback read it. _curCharId is set last.
    /// </summary>
    public void UpdateMyFriendItem(FriendData data)
    {
        if (data == null)
            return;
        m_data = data;

        // The badge is shown only when both corps IDs are above zero. Otherwise it is hidden, so
        // it cannot keep showing a previous friend's corps.
        if (data.corpsIconID > 0 && data.corpsServerID > 0)
        {
            corpsIcon.transform.parent.gameObject.SetActive(true);
            // The callback captures this call's data rather than m_data. It destroys the old
            // texture and installs the fetched image at 100×100.
            HttpTextureManager.GetInstance().GetHttpTexture(HttpTextureManager.HttpDownLoadType.Corps, data.corpsServerID, data.corpsIconID + ".jpg", (param) => 
            {
                PlayerUIManager.UIManager.Instance.DestroyTexture2D(corpsIcon.mainTexture);
                corpsIcon.mainTexture = HttpTextureManager.GetInstance().GetTexture(HttpTextureManager.HttpDownLoadType.Corps, data.corpsServerID, data.corpsIconID + ".jpg", 100, 100);
                corpsIcon.MarkAsChanged();
            }, string.Empty);
        }
        else
        {
            corpsIcon.transform.parent.gameObject.SetActive(false);
        }

        if (_texIcon != null)
        {
            int serverId = data.BelongServerID;
            // If either the server ID or the icon ID is 0 or below, the previous avatar texture
            // stays in place.
            if (serverId > 0 && data.CharIcon > 0)
            {
                // A cached icon is applied at once. Otherwise a download is requested, and
                // _OnHttpDownloadComplete applies the icon later.
                Texture2D specifyTex = PlayerUIManager.UIManager.Instance.GetSummonerIcon(serverId, data.CharIcon.ToString());
                if (null != specifyTex)
                {
                    PlayerUIManager.UIManager.Instance.DestroyTexture2D(_texIcon.mainTexture);
                    _texIcon.mainTexture = specifyTex;
                    _texIcon.MarkAsChanged();
                }
                else
                {
                    SummonerIconMgr.GetInstance().requestGetSummonerIcon(serverId, data.CharIcon.ToString() + ".jpg", _OnHttpDownloadComplete);
                }
            }
        }

        if (texHeadFrame)
        {
            texHeadFrame.mainTexture = TextureResMgr.Instance.GetShapeFrameTex(data.HeadFrame);
        }

        if (countryIcon)
        {
            int countryID = data.CountryID;
            CountryFlag.SetCountryFlag(countryIcon, countryID);
        }

        if (Label_Name != null)
        {
            Label_Name.text = string.Format("{0}", data.FriendName);
        }

        if (lbFriendState)
        {
            string strStatus = EnumHelper.FriendStatusToString(data.CurrentStatus);
            lbFriendState.text = string.Format("{0}", strStatus);
        }

        // Online and fighting both count as present. The row gets full alpha, showFBIcon(true) and
        // the online markers.
        if (data.CurrentStatus == FriendStatus.FRIEND_STATUS_ONLINE ||
            data.CurrentStatus == FriendStatus.FRIEND_STATUS_FIGHTING)
        {
            if (itemWidget != null)
                itemWidget.alpha = 1.0f;

            showFBIcon(true);

            NGUITools.SetActive(objOnline, true);
            NGUITools.SetActive(objGodOnline, true);
        }
        else
        {
            if (itemWidget != null)
                itemWidget.alpha = MyFriendItem.LeaveAlpha;

            showFBIcon(false);

            NGUITools.SetActive(objOnline, false);
            NGUITools.SetActive(objGodOnline, false);
        }

        // A positive obID gives the row the OB button. Otherwise it shows Invite, and the next two
        // lines activate exactly one of the two.
        if (data.obID > 0)
        {
            btnType = BtnType.OB;
        }
        else
        {
            btnType = BtnType.Invite;
        }
        UITools.SetActive(mObBtn, btnType == BtnType.OB);
        UITools.SetActive(objInviteButton, btnType == BtnType.Invite);

        // The honor value is drawn into objHonor (index 0) and the ladder value into objGod (index
        // 1). When a lookup returns null, that icon keeps its previous state.
        PlayerHonorData honorData = TSingleton<PlayerHonorDataManager>.GetInstance().GetLevelDataByHonorValue(data.HonorValue);
        if (honorData != null)
        {
            _SetHonorIcon(honorData, 0);
        }

        PlayerHonorData godData = TSingleton<PlayerHonorDataManager>.GetInstance().GetLadderDataByValue(data.ladderValue);
        if (godData != null)
        {
            _SetHonorIcon(godData, 1);
        }

        // Broadcasts the data to any SetFriend method on this GameObject's components.
        // DontRequireReceiver avoids an error when none exists.
        SendFriendDataToRedPoint(m_data);
        _curCharId = data.CharID;
    }

    /// <summary>
    /// isSpare is true when the friend is online or fighting. Facebook name set and a Facebook
    /// friend: shown and clickable, online or not. Name set but not a Facebook friend:
    /// shown grayed and not clickable. No Facebook login or no name: hidden.
    /// </summary>
    private void showFBIcon(bool isSpare)
    {
        if (ThirdPtfMgr.Instance.bLoginFaceBook)
        {
            bool isRegisterFacebook = FriendIsRegionFaceBook();
            bool isFriendFacebook = isFaceBookFriend();
            if (isRegisterFacebook&&isFriendFacebook&&isSpare)
            {
                objFBButton.SetActive(true);
                isCanClickFB = true;
                this.FBButtonFlag.Gray = false;
            }
            else if (isRegisterFacebook && !isFriendFacebook)
            {
                objFBButton.SetActive(true);
                this.FBButtonFlag.Gray = true;
                isCanClickFB = false;
            }
            else if (isRegisterFacebook && isFriendFacebook && !isSpare)
            {
                objFBButton.SetActive(true);
                this.FBButtonFlag.Gray = false;
                isCanClickFB = true;
            }
            else
            {
                objFBButton.SetActive(false);
                isCanClickFB = false;
            }
        }
        else
        {
            objFBButton.SetActive(false);
            isCanClickFB = false;
        }
    }
    /// <summary>
    /// Matches only when a Facebook friend's Name equals m_data.FaceBookName exactly. A null m_data
    /// or a null friend list yields false.
    /// </summary>
    private bool isFaceBookFriend()
    {
        if (m_data == null)
        {
            return false;
        }
        List<FaceBookFriendData> faceBookPlayer = new System.Collections.Generic.List<FaceBookFriendData>();
        faceBookPlayer = ThirdPtfMgr.Instance.GetFbFriendList();
        if (faceBookPlayer != null)
        {
            foreach (FaceBookFriendData player in faceBookPlayer)
            {
                if (player.Name == m_data.FaceBookName)
                {
                    return true;
                }
            }
            return false;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// True only when m_data exists and its FaceBookName is non-empty.
    /// </summary>
    private bool FriendIsRegionFaceBook()
    {
        if (m_data == null)
        {
            return false;
        }
        if (string.IsNullOrEmpty(m_data.FaceBookName))
        {
            return false;
        }
        return true;
    }

    private void SendFriendDataToRedPoint(FriendData friendData)
    {
        this.gameObject.SendMessage("SetFriend", friendData, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Edit mode hides chat and the action button that btnType selected, and shows delete. Leaving
    /// edit mode reverses this. The button that btnType did not select is left untouched, so it
    /// stays hidden.
    /// </summary>
    public void EditMyFriendItem(bool bEdit)
    {
        if(btnType == BtnType.Invite)
        {
            NGUITools.SetActive(objInviteButton, !bEdit);
        }

        if (btnType == BtnType.OB)
        {
            UITools.SetActive(mObBtn, !bEdit);
        }

        NGUITools.SetActive(objChatButton, !bEdit);
        NGUITools.SetActive(objDeleteButton, bEdit);
    }

    /// <summary>
    /// Index 0 targets objHonor and index 1 targets objGod. Any other index reuses whichever
    /// manager the previous call left in honorInfoMgr.
    /// </summary>
    private void _SetHonorIcon(PlayerHonorData honorData, int idx)
    {
        if (honorData == null)
            return;

        if(idx == 0)
        {
            honorInfoMgr = objHonor.GetComponent<HonorInfoManager>();
        }
        else if(idx == 1)
        {
            honorInfoMgr = objGod.GetComponent<HonorInfoManager>();
        }

        if(honorInfoMgr != null)
        {
            honorInfoMgr.UpdateHonorInfo(honorData, PlayerRankTypeDefine.RankType_Daily);
        }
     
    }


    #region ui event handle

    private void _OnClickDelete(GameObject go)
    {
        // Does nothing before an update has set a positive character ID. The delete event carries
        // the character ID and m_data's server ID.
        if (_curCharId > 0)
        {
            TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().RaiseUIEvent(EUILogicEvent.EUILogicEvent_Func_Req_Delete_Friend, new selneRo.Project.Assets.Scripts.GameLogic.FriendSystem.FriendSystem.PlayerID(_curCharId, m_data.BelongServerID));
        }
    }

    private void _OnCLickInvite(GameObject go)
    {
        // Invites are ignored while a match is being sought.
        if (TSingleton<UserData>.GetInstance().IsMatchingGame)
        {
            return;
        }

        // Only the ONLINE status invites. A fighting or offline friend gets message 302 in an OK
        // panel.
        if(m_data != null && m_data.CurrentStatus == FriendStatus.FRIEND_STATUS_ONLINE)
        {
            if(mFriendPanel != null)
            {
                mFriendPanel.InviteBattle(m_data);
            }
        }
        else
        {
            MessageOKPanel messagePanel = PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true);
            messagePanel.ShowMessage(UIHelper.getString(302), MessageTipType.Default);
        }
    }

    private void _OnCLickChat(GameObject go)
    {
        if (m_data != null)
        {
            // Opens the chat panel and makes this friend's CharID the single-chat target.
            selneRo.Project.UIScript.ChatPanel chatPanel = PlayerUIManager.UIManager.Instance.GetPanel<selneRo.Project.UIScript.ChatPanel>(UIPrefabManager.UIDefine["ChatPanelPrb"], true);
            chatPanel.Show();
            TSingleton<ChatSystem>.GetInstance().SetCurrentTarget(ChatChannel.CHAT_CHANNEL_SINGLE, m_data.CharID);
        }
    }

    private void OnClickOB(GameObject go)
    {
        // Requests the record using obID alone. The other three arguments are passed as 0.
        if (m_data != null && m_data.obID > 0)
        {
            TSingleton<OBRecordSystem>.GetInstance().RequestRecordByID(0, 0, 0, m_data.obID);
        }
    }

    private GameObject mObBtn;




    /// <summary>
    /// response http down load icon complete
    /// </summary>
    /// <param name="param"></param>
    private void _OnHttpDownloadComplete(System.Object param)
    {
        // Reads m_data at completion time, so a row updated since the request looks up the newer
        // friend's icon. If that icon is not cached yet, nothing changes, and param is ignored.
        if (_texIcon != null)
        {
            int serverId = m_data.BelongServerID;
            Texture2D specifyTex = PlayerUIManager.UIManager.Instance.GetSummonerIcon(serverId, m_data.CharIcon.ToString());
            if (null != specifyTex)
            {
                PlayerUIManager.UIManager.Instance.DestroyTexture2D(_texIcon.mainTexture);
                _texIcon.mainTexture = specifyTex;
                _texIcon.MarkAsChanged();
            }
        }
    }

    #endregion
}
