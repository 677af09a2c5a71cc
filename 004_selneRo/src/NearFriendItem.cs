/*
 * Shows one nearby player as a list row: Awake caches the icon, head frame, name label and two
 * buttons found by fixed child paths, and UpdateNearFriendInfo fills them from a NearFriendInfo
 * record. The avatar comes from a texture cache. When the cache has no texture, a download is
 * requested, and its completion callback reads the cache again for whichever record the row holds
 * at that moment. The add button raises a UI logic event carrying the stored character and server
 * IDs, and the invite button only shows a message panel.
 */
using UnityEngine;
using selneRo.DataManager.HonorData;
using selneRo.GameLogic.UILogic;
using static selneRo.GameLogic.UILogic.UILogicEventDefine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.Project.Assets.Scripts.GameLogic.FriendSystem;
using selneRo.Project.Assets.Scripts.UIDataManager;
using cybeZo;

public class NearFriendItem : MonoBehaviour
{
    #region NEED UI SETTING

    private HonorInfoManager mHonorInfoMgr;
    UITexture Icon;
    UITexture HeadFrame;
    UILabel Name;
    GameObject btnAdd;
    #endregion

    #region EXTEND UI VALUABLE

    public int CurrentCharID { get; private set; }

    public NearFriendData.NearFriendInfo CurrentNearFriendData { get; private set; }

    #endregion

    /// <summary>
    /// When the same object has an XDataNearFriendItem, its enabled flag is copied onto this
    /// component before the child lookups run.
    /// </summary>
    void Awake()
    {
        XDataNearFriendItem dataItem = this.GetComponent<XDataNearFriendItem>();

        if (dataItem != null)
        {
            base.enabled = dataItem.enabled;
        }

        _Init();
    }

    void _Init()
    {
        // Init Tans
        _InitComponent();
    }

    void _InitComponent()
    {
        Transform trans = transform;

        Icon = trans.Find("Item/Texture_Icon").GetComponent<UITexture>();

        HeadFrame = trans.Find("Item/Texture_Icon/HeadFrame").GetComponent<UITexture>();

        Name = trans.Find("Item/Label_Name").GetComponent<UILabel>();

        GameObject btnInvite = trans.Find("Item/InviteButton").gameObject;
        if (btnInvite != null)
        {
            UIEventListener.Get(btnInvite).onClick = _OnClickInvite;
        }

        btnAdd = trans.Find("Item/AddButton").gameObject;
        if (btnAdd != null)
        {
            UIEventListener.Get(btnAdd).onClick = _OnClickAddFriend;
        }

        mHonorInfoMgr = GetComponent<HonorInfoManager>();
    }

    /// <summary>
    /// Records with a non-positive Id are ignored, so the row keeps showing its previous player and
    /// CurrentCharID and CurrentNearFriendData keep their old values.
    /// </summary>
    public void UpdateNearFriendInfo(NearFriendData.NearFriendInfo info)
    {
        if (info.Id <= 0)
        {
            return;
        }
        
        CurrentCharID = info.Id;
        CurrentNearFriendData = info;

        if (Name != null)
        {
            Name.text = info.name;
        }

        if (Icon != null)
        {
            int serverId = info.serverId;
            Texture2D icon = PlayerUIManager.UIManager.Instance.GetSummonerIcon(serverId, info.IconId.ToString());
            if (null != icon)
            {
                Icon.mainTexture = icon;
            }
            else
            {
                // The download target is the icon ID followed by ".jpg". _OnHttpDownloadComplete
                // does not use its argument; it looks the texture up in the cache again under the
                // plain icon ID.
                TSingleton<selneRo.RemoteScript.SummonerIconMgr>.GetInstance().requestGetSummonerIcon(serverId, info.IconId.ToString() + ".jpg",
                    _OnHttpDownloadComplete);
            }
        }
        if(HeadFrame)
            HeadFrame.mainTexture = TextureResMgr.Instance.GetShapeFrameTex(info.HeadFrame);

        // The raw honor value is mapped to a level entry. When no entry matches, the honor display
        // keeps whatever it showed before.
        var honorData = TSingleton<PlayerHonorDataManager>.GetInstance().GetLevelDataByHonorValue(info.Honor);
        if (honorData != null)
        {
            _SetHonorIcon(honorData);
        }
    }

    /// <summary>
    /// 设置头衔图标
    /// </summary>
    /// <param name="honorData"></param>
    private void _SetHonorIcon(PlayerHonorData honorData)
    {
        if (honorData == null)
        {
            return;
        }

        // The lookup is retried here in case the component was not found during Awake.
        if (mHonorInfoMgr == null)
        {
            mHonorInfoMgr = GetComponent<HonorInfoManager>();
        }

        if (mHonorInfoMgr != null)
        {
            mHonorInfoMgr.UpdateHonorInfo(honorData, PlayerRankTypeDefine.HONOR);
        }
    }

    #region CLICK EVENT

    void _OnClickInvite(GameObject go)
    {
        PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(106), MessageTipType.Default);
    }

    void _OnClickAddFriend(GameObject go)
    {
        // The payload pairs the ID and server ID saved by the last accepted UpdateNearFriendInfo
        // call, so clicking before any valid update sends the default ID.
        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(EUILogicEvent.NEARFRIEND_ADDFRIEND, new FriendSystem.PlayerID(CurrentCharID, CurrentNearFriendData.serverId));
    }

    void _OnHttpDownloadComplete(object param)
    {
        if (Icon != null)
        {
            // This reads the record that is current when the download completes, so if the row was
            // refilled with another player in the meantime, that player's icon is looked up
            // instead.
            int serverId = CurrentNearFriendData.serverId;
            Texture2D icon = PlayerUIManager.UIManager.Instance.GetSummonerIcon(serverId, CurrentNearFriendData.IconId.ToString());
            if (null != icon)
            {
                Icon.mainTexture = icon;
            }
        }
    }

    #endregion
}
