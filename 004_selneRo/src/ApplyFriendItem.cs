/*
 * Fills one row of a pending friend-request list from a FriendData record and turns its Accept and
 * Refuse buttons into friend-system UI events. Awake copies widget references from an
 * XDataApplyFriendItem on the same object, then wires the buttons. UpdateApplyItem later fills the
 * widgets and stores the applicant's character and server ids, which both click handlers read.
 * When the summoner icon is not yet cached, a download is requested, and _OnHttpDownloadComplete
 * repeats the cache lookup using the stored ids.
 */
using System;
using UnityEngine;
using PlayerUIManager;
using selneRo.RemoteScript;
using selneRo.DataManager.HonorData;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.GameLogic.FriendSystem;

public class ApplyFriendItem : MonoBehaviour
{
    private UITexture _texIcon;
    private UILabel Label_Name;
    private UILabel Label_Honor;
    private GameObject AcceptButton;
    private GameObject RefuseButton;
    private UITexture _texHeadFrame;

    private HonorInfoManager mHonorInfoMgr;
    private UISprite _CountryIcon;
    /// <summary>
    /// Character and server id of the shown applicant; UpdateApplyItem sets both, and the click
    /// handlers send them together as a FriendSystem.PlayerID.
    /// </summary>
    private int _curCharId;
    private int _curCharServerId;

    /// <summary>
    /// Icon id kept so the download callback can look the icon up again once the request returns.
    /// </summary>
    private int _curHeadId;

    public int ApplyFriendCharID
    {
        get { return _curCharId; }
    }

    private void Awake()
    {
        XDataApplyFriendItem xData = GetComponent<XDataApplyFriendItem>();

        // Without the XData component the widget fields stay null and neither button handler is
        // attached.
        if (xData != null)
        {
            enabled = xData.enabled;
            _texIcon = xData._texIcon;
            Label_Name = xData.Label_Name;
            Label_Honor = xData.Label_Honor;
            AcceptButton = xData.AcceptButton;
            RefuseButton = xData.RefuseButton;
            _texHeadFrame = xData._texHeadFrame;
            _CountryIcon = xData._CountryIcon;
        }
        _Init();
    }

    private void _Init()
    {
        _InitComponent();
    }
    private void _InitComponent()
    {
        Transform t = transform;

        mHonorInfoMgr = t.GetComponent<HonorInfoManager>();

        if (AcceptButton != null)
        {
            UIEventListener.Get(AcceptButton).onClick = _OnClickAccept;
        }
        if (RefuseButton != null)
        {
            UIEventListener.Get(RefuseButton).onClick = _OnClickRefuse;
        }
    }

    public void UpdateApplyItem(FriendData data)
    {
        if (data == null)
        {
            _ClearItemInfo();
            return;
        }

        if (_texIcon != null)
        {
            int serverId = data.BelongServerID;
            // The cache is keyed by server id and the icon number as text; e.g. CharIcon 1203 on
            // server 5 looks up "1203", and on a miss the download asks for "1203.jpg".
            Texture2D texIcon = UIManager.Instance.GetSummonerIcon(serverId, data.CharIcon.ToString());
            if (null != texIcon)
            {
                _texIcon.mainTexture = texIcon;
            }
            else
            {
                // The callback ignores its parameter and reads _curCharServerId and _curHeadId
                // when it fires, so if the row was refilled with another applicant in the
                // meantime, it looks up that applicant's icon instead.
                SummonerIconMgr.GetInstance().requestGetSummonerIcon(serverId
                    , data.CharIcon.ToString() + ".jpg"
                    , _OnHttpDownloadComplete);
            }
            _curHeadId = data.CharIcon;
        }

        if (_texHeadFrame)
        {
            _texHeadFrame.mainTexture = TextureResMgr.Instance.GetShapeFrameTex(data.HeadFrame);
        }

        if (Label_Name != null)
        {
            Label_Name.text = string.Format("{0}", data.FriendName);
        }

        // A null result leaves the honor display as it was.
        PlayerHonorData honorData = PlayerHonorDataManager.GetInstance().GetLevelDataByHonorValue(data.HonorValue);

        if (honorData != null)
        {
            _SetHonorIcon(honorData);
        }

        _curCharServerId = data.BelongServerID;
        _curCharId = data.CharID;

        int countryID = data.CountryID;
        CountryFlag.SetCountryFlag(_CountryIcon, countryID);

    }
    /// <summary>
    /// Fetches HonorInfoManager again if it was missing at Awake, then renders the honor with the
    /// local rank type.
    /// </summary>
    private void _SetHonorIcon(PlayerHonorData honorData)
    {
        if (honorData == null)
        {
            return;
        }

        if (mHonorInfoMgr == null)
        {
            mHonorInfoMgr = transform.GetComponent<HonorInfoManager>();
        }

        if (mHonorInfoMgr != null)
        {
            mHonorInfoMgr.UpdateHonorInfo(honorData, PlayerRankTypeDefine.Local);
        }
    }
    /// <summary>
    /// Only the name, head frame and honor label are blanked; the icon, country flag and stored ids
    /// keep their earlier values, so the buttons still act on the last applicant.
    /// </summary>
    private void _ClearItemInfo()
    {
        if (Label_Name != null)
        {
            Label_Name.text = string.Empty;
        }
        if (_texHeadFrame)
        {
            _texHeadFrame.mainTexture = null;
        }

        if (Label_Honor != null)
        {
            Label_Honor.text = string.Empty;
        }
    }

    private void _OnClickAccept(GameObject go)
    {
        // Zero is the value before any UpdateApplyItem call, so clicks on a row that was never
        // filled are dropped.
        if (_curCharId <= 0)
        {
            return;
        }

        // Starts at 50 and is passed by ref to the global parameter lookup; the friend-count check
        // runs only when that lookup returns true, otherwise the click does nothing.
        int iMaxFriendNum = 50;
        string strKey = GlobalDefine.LUA_PARAM_FRIENDS_DEFAULT_MAXFRIENDSCOUNT;

        if (LevelInfoManager.GetInstance().GetGloableParam(strKey, ref iMaxFriendNum))
        {
            // With a limit of 50, a list of 49 friends lets the accept event go out, while a list
            // of 50 shows the message panel with UI string 1045 instead.
            if (FriendSystem.Instance.FriendList.Count < iMaxFriendNum)
            {
                UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EUILogicEvent_Friend_OnAcceptFriend,
                new FriendSystem.PlayerID(_curCharId, _curCharServerId));
            }
            else
            {
                UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true)
                  .ShowMessage(UIStringHelper.GetUIStringInfo(1045), MessageTipType.Default);
            }
        }
    }
    private void _OnClickRefuse(GameObject go)
    {
        if (_curCharId <= 0)
        {
            return;
        }
        UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EUILogicEvent_Friend_OnRefuseFriend,
            new FriendSystem.PlayerID(_curCharId, _curCharServerId));
    }
    private void _OnHttpDownloadComplete(object param)
    {
        if (_texIcon != null)
        {
            int serverId = _curCharServerId;
            // Same cache lookup as in UpdateApplyItem; if the icon is still missing, the texture
            // stays as it was.
            Texture2D texIcon = UIManager.Instance.GetSummonerIcon(serverId, _curHeadId.ToString());
            if (null != texIcon)
            {
                _texIcon.mainTexture = texIcon;
            }
        }
    }
    private void _DeleteItem()
    {
        DestroyImmediate(gameObject);
    }
}
