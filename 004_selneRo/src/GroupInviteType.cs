/*
 * Keeps a row of GroupPlayerItem slots for one group view and tracks how many are filled. Awake
 * copies the slot list from the XDataGroupInviteType component on the same object. Show then
 * places the local player, and ShowFriendsInfo fills further slots from friend or in-team data.
 * KickPlayer, ExitGroup and Reset empty slots again. Slots are found either by the character ID
 * they show or by their IsReset flag, which GroupPlayerItem clears when it fills a slot and sets
 * again on Reset. iPlayerCount rises and falls with these changes and caps how many players
 * ShowFriendsInfo will add.
 */
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.RemoteScript;
using selneRo.Project.Assets.Scripts.GameLogic.FriendSystem;
using UnityEngine;
using System.Collections.Generic;
using System;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.Others.CorpsSystem;
using cybeZo;
using selneRo.Project.UIScript;

public class GroupInviteType : MonoBehaviour
{
    /// <summary>
    /// Slots in the order given by XDataGroupInviteType.PlayerList; indexes 0 and 1 have fixed
    /// roles in _SetPlayerInfo and ShowFriendsInfo.
    /// </summary>
    List<GroupPlayerItem> mPlayerList = new List<GroupPlayerItem>();
	/// <summary>
	/// Set once _Init has run, so the slot list is built only once.
	/// </summary>
	bool bInit = false;
	int iPlayerCount = 0;
	public GroupType CurrentType 
	{
		get;
		private set;
	}
	
	void Awake()
	{
		if (!bInit)
		{
			_Init();
		}
	}
	
	public void Show()
	{
		// Counts the local player before placing them, so a later ShowFriendsInfo sees one slot
		// already used.
		iPlayerCount++;
		_SetPlayerInfo();
	}
	
	public void ShowFriendsInfo(int CharId)
	{
		// The count goes up only when a slot is filled below.
		
		// With 3 slots and 3 already counted, nothing is shown.
		if (mPlayerList.Count <= iPlayerCount)
		{
			return;
		}

        FriendData friendData = FriendSystem.Instance.FriendList.Find(delegate (FriendData find)
        {
            return find.CharID == CharId;
        });

        if (friendData != null)
        {
            // The current teammate always goes to slot 0, even when that slot isn't reset.
            if (TSingleton<MsgInviteDataMgr>.GetInstance().CurTeamnerId == CharId)
            {
                mPlayerList[0].ShowFriendInfo(friendData);
                iPlayerCount ++;
            }
            else
            {
                GroupPlayerItem emptyItem = _GetEmptyItem();
                if (emptyItem != null)
                {
                    emptyItem.ShowFriendInfo(friendData);
                    iPlayerCount ++;
                }
            }
		}
        else if (TSingleton<GroupInviteDataMgr>.GetInstance().DictInTeamPlayerInfo.ContainsKey(CharId))
        {
            GroupInviteDataMgr.InTeamPlayerInfo inTeamPlayerInfo = TSingleton<GroupInviteDataMgr>.GetInstance().DictInTeamPlayerInfo[CharId];

            if (inTeamPlayerInfo != null)
            {
                // Players who are not friends take the first slot whose IsReset is still true.
                GroupPlayerItem emptyItem = _GetEmptyItem();
                if (emptyItem != null)
                {
                    emptyItem.ShowNoFriendInfo(inTeamPlayerInfo);
                    iPlayerCount ++;
                }
            }
        }
	}
	
	public void SetPlayerState(int CharID, GroupPlayerState state)
	{
		GroupPlayerItem item = _GetPlayerItemByCharID(CharID);
		if (item != null)
		{
			item.SetState(state);
		}
	}

    public void UpdatePlayerCorpsInfo(int charId, CorpsInfo corps)
    {
        if (corps == null)
        {
            Debug.LogError("The corps is null!");
            return;
        }
        GroupPlayerItem item = _GetPlayerItemByCharID(charId);
        if (item != null)
        {
            item.UpdateCorpsInfo(corps);
        }
    }

	public void KickPlayer(int CharId)
	{
		GroupPlayerItem item = _GetPlayerItemByCharID(CharId);

		Debug.Log("Kick Player Item is null ="+ (item == null));
		if (item != null)
		{
			item.Reset();
			
			// Decremented only when a slot was found, so an unknown ID leaves the count alone.
			iPlayerCount--;
		}
	}

	/// <summary>
	/// 玩家离开队伍
	/// </summary>
	/// <param name="charId"></param>
	public void ExitGroup(int charId)
	{
		GroupPlayerItem item = _GetPlayerItemByCharID(charId);
		if (item != null)
		{
			item.Reset();
			
			iPlayerCount--;
		}
	}
	
	/// <summary>
	/// Empties every slot and zeroes the count; Show must be called again to put the local player
	/// back.
	/// </summary>
	public void Reset()
	{
		iPlayerCount = 0;
		
		int iCount = mPlayerList.Count;
		for (int i = 0, icount = iCount; i < icount; i++)
		{
            mPlayerList[i].Reset();
		}
	}
	
	void _Init()
	{
		// Without the companion data component, the slot list stays empty and later lookups find
		// nothing.
		XDataGroupInviteType type = this.GetComponent<XDataGroupInviteType>();
		if (type!= null)
		{
			this.enabled = type.enabled;
			CurrentType = type.CurrentType;
			
			int iCount= type.PlayerList.Count;
			
			mPlayerList.Clear();

			for (int i = 0; i < iCount; i++)
			{
				GroupPlayerItem item = type.PlayerList[i].gameObject.GetComponent<GroupPlayerItem>();
				if (item == null)
				{
					// Slots without a GroupPlayerItem get one added, so every listed object can be
					// driven the same way.
					item = type.PlayerList[i].gameObject.AddComponent<GroupPlayerItem>();
				}
				
				mPlayerList.Add(item);
			}
		}
		
		bInit = true;
	}
	
	void _SetPlayerInfo()
	{
		if (mPlayerList == null || mPlayerList.Count <= 0)
		{
			return;
		}
		
		// The owner takes slot 0; a member takes slot 1, which is skipped if the list has only one
		// slot.
		if (TSingleton<GroupInviteDataMgr>.GetInstance().isOwner)
		{
			mPlayerList[0].ShowSelfInfo();
		}
		else
		{
			if (mPlayerList.Count > 1)
			{
				mPlayerList[1].ShowSelfInfo();
			}
		}
	}
	
	GroupPlayerItem _GetPlayerItemByCharID(int CharId)
	{
		// First match wins; because Reset writes 0 to CurrentCharID, a CharId of 0 matches the
		// first empty slot.
		return mPlayerList.Find(delegate(GroupPlayerItem data)
		{
			return data.CurrentCharID == CharId;
		});
	}
	
	GroupPlayerItem _GetEmptyItem()
	{
		// Returns null when every slot is filled, and callers then leave the count unchanged.
		return mPlayerList.Find(delegate(GroupPlayerItem data)
		{
			return data.IsReset;
		});
	}
}
