/*
 * Switches between a ready button and a disabled button according to the local player's ready
 * state in the current room. OnEnable looks up that player and listens to its ReadyState, and
 * OnDisable detaches. Clicking only sends RequestReady; the buttons change when the ready state
 * reports back.
 */
using selneRo.GameLogic.GameHallLogic.RoomSystem;
using UnityEngine;
using UnityEngine.Events;
using cybeZo;

namespace selneRo.Project.UIScript
{
	public class Room_ReadyButton : MonoBehaviour
	{
		public GameObject objReadyButton;

		public GameObject objDisableButton;

		private RoomPlayer mMyRoomPlayer;

		private void Awake()
		{
			XDataRoom_ReadyButton xData = base.GetComponent<XDataRoom_ReadyButton>();
			if (xData != null)
			{
				this.enabled = xData.enabled;
				this.objReadyButton = xData.objReadyButton;
				this.objDisableButton = xData.objDisableButton;
			}
			// The click handler is bound once in Awake, after the XData references have been
			// copied.
			UIEventListener.Get(this.objReadyButton).onClick = new UIEventListener.VoidDelegate(this.OnClickReady);
		}

		private void OnEnable()
		{
			this.InitEvent();
		}

		private void OnDisable()
		{
			this.RemoveEvent();
			this.mMyRoomPlayer = null;
		}

		private void InitEvent()
		{
			this.mMyRoomPlayer = TSingleton<RoomSystem>.GetInstance().CurrentRoom.GetMyRoomPlayer();
			// With no local player in the room, no listener is attached and both buttons keep
			// their current state.
			if (this.mMyRoomPlayer != null)
			{
				this.mMyRoomPlayer.ReadyState.AddListener(new UnityAction<bool, bool>(this.OnMyReadyStateChanged));
			}
		}

		private void RemoveEvent()
		{
			if (this.mMyRoomPlayer != null)
			{
				this.mMyRoomPlayer.ReadyState.RemoveListener(new UnityAction<bool, bool>(this.OnMyReadyStateChanged));
			}
		}

		private void OnMyReadyStateChanged(bool cur, bool last)
		{
			// Once the player is ready, the clickable button hides and the disabled one shows.
			bool active = cur;
			this.objReadyButton.SetActive(!active);
			this.objDisableButton.SetActive(active);
		}

		private void OnClickReady(GameObject go)
		{
			TSingleton<RoomSystem>.GetInstance().CurrentRoom.RequestReady();
		}
	}
}
