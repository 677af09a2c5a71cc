/*
 * Drives one player slot in a group view: name, summoner icon, head frame, country flag, corps
 * icon, a waiting or ready marker and a kick button. Awake copies its widget references from the
 * XDataGroupPlayerItem component and empties the slot. ShowSelfInfo, ShowFriendInfo or
 * ShowNoFriendInfo then fills it from the local user, a friend entry or in-team data. Each of them
 * stores the character, server and icon IDs first, because _SetUI reads those to load the icon,
 * and _SetUI marks the slot as no longer reset. Reset clears the widgets, zeroes CurrentCharID and
 * sets IsReset, which lets the owning list reuse the slot.
 */
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using PlayerUIManager;
using selneRo.RemoteScript;
using UnityEngine;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.GameLogic.UILogic;
using selneRo.Project.UIScript;
using selneRo.GameLogic.Others.CorpsSystem;

public class GroupPlayerItem : MonoBehaviour
{
	UILabel Name;
	UITexture Icon;
    UITexture HeadFrame;
    GameObject objFrameEffect = null;
	GameObject objWaitting = null;
	GameObject objReady = null;
    GameObject btnClose = null;
    public UISprite countryIcon;

    GameObject mCorpsIconObj = null;
    UITexture mCorpsIconTex = null;
    

	public int CurrentCharID { get; private set; }

	/// <summary>
	/// Summoner icon ID of the shown player; together with ServerID it selects the cached or
	/// downloaded texture.
	/// </summary>
	int iIconID;
	
	GameObject objState = null;
	public int ServerID { get; private set; }
	/// <summary>
	/// True while the slot shows nobody; cleared by _SetUI and set again by Reset.
	/// </summary>
	public bool IsReset {get; private set;}
	
	void Awake()
	{
		XDataGroupPlayerItem item = this.GetComponent<XDataGroupPlayerItem>();
		if (item != null)
		{
			this.enabled = item.enabled;
			Name = item.Name;
			Icon = item.Icon;
            HeadFrame = item.HeadFrame;
            objFrameEffect = item.objFrameEffect;
			objWaitting = item.objWaitting;
			objReady = item.objReady;
            btnClose = item.BtnClose;
            mCorpsIconObj = item.corps;
            mCorpsIconTex = item.corpsIcon;
            countryIcon = item.countryIcon;
        }
		
		// The waiting and ready markers share this parent, which SetState shows or hides as one
		// unit.
		objState= objWaitting.transform.parent.gameObject;
		
		if (btnClose)
		{
			// The kick event carries whatever CurrentCharID the slot shows at click time.
			UIEventListener.Get(btnClose).onClick = _OnClickKick;
		}
		
		IsReset = true;
		// Starts hidden and empty until one of the Show methods fills it.
		Reset();
	}
	
	public void ShowSelfInfo()
	{
		CurrentCharID = TSingleton<UserData>.GetInstance().charId;
		ServerID = TSingleton<UserData>.GetInstance().serverId;
		iIconID = TSingleton<UserData>.GetInstance().charHead;
		string charName = TSingleton<UserData>.GetInstance().charName;

        if (countryIcon)
        {
           CountryFlag.SetCountryFlag(countryIcon, TSingleton<UserData>.GetInstance().charCountry);
        }
        //Show player head frame.
        ShapeFrameDisplay.ShowFrameInfo(new ShapeFrameDisplay.Param() { texHeadFrame = HeadFrame, objEffectRoot = objFrameEffect }, TSingleton<UserData>.GetInstance().ShapeFrameData.UsingHeadFrame.Value);
		_SetUI(charName);
		
		// The owner counts as ready at once; anyone else starts as waiting.
		if (TSingleton<GroupInviteDataMgr>.GetInstance().isOwner)
		{
			SetState(GroupPlayerState.Ready);
		}
		else
		{
			SetState(GroupPlayerState.Waitting);
		}

        if (mCorpsIconObj)
        {
            // Shows the corps icon when the user has any corps ID; if corps details are loaded,
            // the next block overrides this with whether that corps has an icon.
            mCorpsIconObj.SetActive(TSingleton<CorpsSystem>.GetInstance().myCorpsID > 0);
        }

        if (TSingleton<CorpsSystem>.GetInstance().myCorpsInfo != null)
        {
            CorpsInfo corps = TSingleton<CorpsSystem>.GetInstance().myCorpsInfo;
            if (mCorpsIconObj)
            {
                mCorpsIconObj.SetActive((corps.iconID > 0));
            }

            // Downloads only when both IDs are positive; the file name is the icon ID plus .jpg,
            // so icon 12 on server 3 requests 12.jpg from server 3, and the callback applies the
            // texture at 100 by 100.
            if (mCorpsIconTex != null && corps.iconID > 0 && corps.serverID > 0)
            {
                TSingleton<HttpTextureManager>.GetInstance().GetHttpTexture(HttpTextureManager.HttpDownLoadType.Corps
                    , corps.serverID, corps.iconID + ".jpg", delegate(object obj)
                    {
                        mCorpsIconTex.mainTexture = TSingleton<HttpTextureManager>.GetInstance()
                            .GetTexture(HttpTextureManager.HttpDownLoadType.Corps, corps.serverID, corps.iconID + ".jpg", 100, 100);
                    }, string.Empty);
            }
        }
	}

    /// <summary>
    /// Refreshes only the corps icon when corps data arrives later; the rest of the slot is
    /// untouched.
    /// </summary>
    public void UpdateCorpsInfo(CorpsInfo corps)
    {
        if (corps == null)
        {
            Debug.LogError("The corps is null!");
            return;
        }
        if (mCorpsIconObj)
        {
            mCorpsIconObj.SetActive((corps.iconID > 0));
        }

        if (mCorpsIconTex != null && corps.iconID > 0 && corps.serverID > 0)
        {
            TSingleton<HttpTextureManager>.GetInstance().GetHttpTexture(HttpTextureManager.HttpDownLoadType.Corps
               , corps.serverID, corps.iconID + ".jpg", delegate(object obj)
               {
                   mCorpsIconTex.mainTexture = TSingleton<HttpTextureManager>.GetInstance()
                        .GetTexture(HttpTextureManager.HttpDownLoadType.Corps, corps.serverID, corps.iconID + ".jpg", 100, 100);
               }, string.Empty);
        }
    }

	public void ShowFriendInfo(FriendData data)
	{
		if (data == null)
		{
			return;
		}
		
		int countryId = data.CountryID;
		// IDs are stored before _SetUI, which needs ServerID and iIconID to find the icon, and
		// before _SetCloseState, which compares CurrentCharID.
		CurrentCharID = data.CharID;
		ServerID = data.BelongServerID;
		iIconID = data.CharIcon;
        string name = data.FriendName;

        //Show player head frame.
        ShapeFrameDisplay.ShowFrameInfo(new ShapeFrameDisplay.Param() { texHeadFrame = HeadFrame, objEffectRoot = objFrameEffect }, data.HeadFrame);

        if (mCorpsIconObj)
        {
            mCorpsIconObj.SetActive(data.corpsIconID > 0);
        }

        if(mCorpsIconTex != null && data.corpsIconID > 0 && data.corpsServerID>0)
        {
            TSingleton<HttpTextureManager>.GetInstance().GetHttpTexture(HttpTextureManager.HttpDownLoadType.Corps, data.corpsServerID, data.corpsIconID + ".jpg", delegate(object obj)
            {
                mCorpsIconTex.mainTexture = TSingleton<HttpTextureManager>.GetInstance().GetTexture(HttpTextureManager.HttpDownLoadType.Corps, data.corpsServerID, data.corpsIconID + ".jpg", 100, 100);
            }, string.Empty);
        }

        if (countryIcon)
        {
            CountryFlag.SetCountryFlag(countryIcon, countryId);   
        }
		
		_SetUI(name);
		
        // The current teammate is shown as ready; other friends are shown as waiting.
        if (TSingleton<MsgInviteDataMgr>.GetInstance().CurTeamnerId == CurrentCharID)
		{
			SetState(GroupPlayerState.Ready);
		}
		else
		{
			SetState(GroupPlayerState.Waitting);
		}
		
		_SetCloseState();
	}
	
	public void ShowNoFriendInfo(GroupInviteDataMgr.InTeamPlayerInfo noFriendData)
	{
		if (noFriendData == null)
		{
			return;
		}
		
		CurrentCharID = noFriendData.charId;
		ServerID = noFriendData.serverId;
		iIconID = noFriendData.headId;
		// Here the ready state comes straight from the in-team data rather than from the teammate
		// ID.
		bool isReady = noFriendData.isReady;
		
		_SetUI(noFriendData.name);
		
		if (isReady)
		{
			SetState(GroupPlayerState.Ready);
		}
		else
		{
			SetState(GroupPlayerState.Waitting);
		}
		
		int countryId = noFriendData.countryID;
		CountryFlag.SetCountryFlag(countryIcon, countryId); 
		
		_SetCloseState();
		
		//Show player head frame.
        ShapeFrameDisplay.ShowFrameInfo(new ShapeFrameDisplay.Param() { texHeadFrame = HeadFrame, objEffectRoot = objFrameEffect }, noFriendData.headFrame);

        if (mCorpsIconObj)
        {
            mCorpsIconObj.SetActive((noFriendData.corpsIconID > 0));
        }

        if (mCorpsIconTex != null && noFriendData.corpsIconID > 0 && noFriendData.corpsServerID > 0)
        {
            TSingleton<HttpTextureManager>.GetInstance().GetHttpTexture(HttpTextureManager.HttpDownLoadType.Corps, noFriendData.corpsServerID, noFriendData.corpsIconID + ".jpg", delegate(object obj)
            {
                mCorpsIconTex.mainTexture = TSingleton<HttpTextureManager>.GetInstance().GetTexture(HttpTextureManager.HttpDownLoadType.Corps, noFriendData.corpsServerID, noFriendData.corpsIconID + ".jpg", 100, 100);
            }, string.Empty);
        }
	}
	
	public void SetState(GroupPlayerState state)
	{
		// None hides the marker container and the country flag, leaving the inner markers as they
		// were.
		if (state == GroupPlayerState.None)
		{
			NGUITools.SetActive(objState, false);

            if (countryIcon)
            {
                NGUITools.SetActive(countryIcon.gameObject, false);
            }
			return;
		}
		else
		{
			NGUITools.SetActive(objState, true);
			
			// Any value other than None, Waitting or Ready shows the container without changing
			// which marker is visible.
			if (state == GroupPlayerState.Waitting)
			{
				NGUITools.SetActive(objWaitting, true);
				NGUITools.SetActive(objReady, false);
			}
			else if (state == GroupPlayerState.Ready)
			{
				NGUITools.SetActive(objWaitting, false);
				NGUITools.SetActive(objReady, true);
			}
		}
	}
	
	void _SetCloseState()
	{
		// Only the owner sees the kick button; for everyone else it stays hidden.
		if (TSingleton<GroupInviteDataMgr>.GetInstance().isOwner)
		{
			if (btnClose != null)
			{
				NGUITools.SetActive(btnClose, true);
			}
		}
		else
		{
            if (TSingleton<MsgInviteDataMgr>.GetInstance().CurTeamnerId == CurrentCharID)
			{
				if (btnClose != null)
				{
					NGUITools.SetActive(btnClose, false);
				}
			}
			else
			{
				if (btnClose != null)
				{
					NGUITools.SetActive(btnClose, false);
				}
			}
		}
	}
	
	public void Reset()
	{
        SetState(GroupPlayerState.None);
		
		if (Name)
		{
			Name.text = string.Empty;
		}
		
		NGUITools.SetActive(Icon.cachedGameObject, false);

		if (btnClose != null)
		{
			NGUITools.SetActive(btnClose, false);
		}
			
		ShapeFrameDisplay.ShowFrameInfo(new ShapeFrameDisplay.Param() { texHeadFrame = HeadFrame, objEffectRoot = objFrameEffect }, 0);

        if (mCorpsIconObj)
        {
            mCorpsIconObj.SetActive(false);
        }

		// CurrentCharID 0 and IsReset true mark the slot free for lookups by ID and by emptiness.
		CurrentCharID = 0;
		IsReset = true;
	}
	
	void _SetUI(string name)
	{
		if (Name)
		{
			Name.text = name;
		}
		
		if (Icon != null)
		{
			NGUITools.SetActive(Icon.cachedGameObject, true);
			
			// Icons need both IDs positive; a cached texture is used at once, otherwise a download
			// is requested and _OnHttpDownloadComplete reads the cache again when it ends.
			if (ServerID > 0 && iIconID > 0)
			{
				Texture2D tempTexture = UIManager.Instance.GetSummonerIcon(ServerID, iIconID.ToString());
				if (null != tempTexture)
				{
					Icon.mainTexture = tempTexture;
				}
				else
				{
					TSingleton<SummonerIconMgr>.GetInstance().requestGetSummonerIcon(ServerID, iIconID + ".jpg", _OnHttpDownloadComplete);
				}
			}
		}
		
		// Set even when Icon is missing, so any filled slot stops counting as empty.
		IsReset = false;
	}

    void _OnClickKick(GameObject go)
    {
        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NOTIFY_KICK_PLAYER, CurrentCharID);
    } 
	
	void _OnHttpDownloadComplete(object param)
	{
		if (Icon != null)
		{
			// Uses ServerID and iIconID as they are when the download ends, so a slot refilled
			// meanwhile looks up its new player's icon.
			Texture2D tempTexture = UIManager.Instance.GetSummonerIcon(ServerID, iIconID.ToString());
			if (null != tempTexture)
			{
				Icon.mainTexture = tempTexture;
			}
		}
	}
}
