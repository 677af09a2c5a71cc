/*
 * Shows the current room's invite-friend list only to the room host, and hides the item root for
 * anyone else. Each enable rebuilds the list from CurrentRoom.FriendList with a new
 * DragPanelManager, so it shows the friends known at that moment and is not refreshed while it
 * stays enabled.
 */
using selneRo.GameLogic.GameHallLogic.RoomSystem;
using System.Collections.Generic;
using UnityEngine;
using cybeZo;

namespace selneRo.Project.UIScript
{
	public class Room_FriendList : MonoBehaviour
	{
		public Transform itemRoot;

		private void Awake()
		{
			XDataRoom_FriendList xData = base.GetComponent<XDataRoom_FriendList>();
			if (xData != null)
			{
				this.enabled = xData.enabled;
				this.itemRoot = xData.itemRoot;
			}
		}

		private void OnEnable()
		{
			if (RoomHelper.NativePlayerIsRoomHost())
			{
				this.itemRoot.gameObject.SetActive(true);
				this.UpdateFriendList();
			}
			else
			{
				this.itemRoot.gameObject.SetActive(false);
			}
		}

		private void UpdateFriendList()
		{
			List<RoomFriend> list = TSingleton<RoomSystem>.GetInstance().CurrentRoom.FriendList.List;
			DragPanelManager dragPanelManager = new DragPanelManager(this.itemRoot);
			dragPanelManager.UpdateItems("InviteFriendItem", list);
			dragPanelManager.ResetPanelPosition();
		}
	}
}
