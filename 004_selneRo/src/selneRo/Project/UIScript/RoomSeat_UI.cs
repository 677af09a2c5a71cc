/*
 * Shows one seat of the current room, chosen by teamId and seatPosition, and follows whoever sits
 * in it. OnEnable fetches the seat from RoomSystem's current room, subscribes to its player-change
 * event and draws it; OnDisable drops the subscriptions and references. Because of this, the seat
 * binds to the current room only at enable time. Each redraw moves the ready-state listener to the
 * new occupant, loads the head, frame, flag and corps images, registers the occupant's microphone
 * icon with VoiceMgr and updates the kick button. Clicking an empty seat requests a move there,
 * and the close button kicks the occupant.
 */
using selneRo.GameLogic.GameHallLogic.RoomSystem;
using System;
using UnityEngine;
using UnityEngine.Events;
using selneRo.RemoteScript;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.GameLogic.UILogic;
using Voice;
using cybeZo;

namespace selneRo.Project.UIScript
{
	public class RoomSeat_UI : MonoBehaviour
	{
		/// <summary>
		/// Together with seatPosition this selects which seat of CurrentRoom the widget shows;
		/// Awake overwrites both when an XData component is present.
		/// </summary>
		public int teamId;

		public int seatPosition;

		public GameObject objHasPlayerNode;

		public GameObject objNoPlayerNode;

		public UILabel lbPlayerName;

		public UITexture texPlayerHead;

		public UITexture texPlayerHeadFrame;

		public GameObject objFrameEffect;

		public GameObject objReadyState;

		public GameObject objUnreadyState;

		public GameObject objCloseButton;

		public UISprite countryIcon;

        private UISprite mMicStatusIcon;

		private RoomSeat mSeatInfo;

		private RoomPlayer mCurrentPlayer;

		/// <summary>
		/// Name colour used only on the local player's own seat; every other occupant's name is
		/// white.
		/// </summary>
		private readonly UnityEngine.Color SELF_NAME_COLOR = new UnityEngine.Color(0.64705884f, 0.627451f, 0.16862746f);

		private GameObject mCorpsObj;

		private UITexture mCorpsIconTex;

		private void Awake()
		{
			XDataRoomSeat_UI xData = base.GetComponent<XDataRoomSeat_UI>();
			if (xData != null)
			{
				this.enabled = xData.enabled;
				this.teamId = xData.teamId;
				this.seatPosition = xData.seatPosition;
				this.objHasPlayerNode = xData.objHasPlayerNode;
				this.objNoPlayerNode = xData.objNoPlayerNode;
				this.lbPlayerName = xData.lbPlayerName;
				this.texPlayerHead = xData.texPlayerHead;
				this.texPlayerHeadFrame = xData.texPlayerHeadFrame;
				this.objFrameEffect = xData.objFrameEffect;
				this.objReadyState = xData.objReadyState;
				this.objUnreadyState = xData.objUnreadyState;
				this.objCloseButton = xData.objCloseButton;
				this.mCorpsObj = xData.corps;
				this.mCorpsIconTex = xData.corpsIcon;
				this.countryIcon = xData.countryIcon;
                this.mMicStatusIcon = xData.micStatusIcon;
			}
		}

		private void OnEnable()
		{
			// The seat can be null, in which case nothing is drawn or subscribed and clicks are
			// ignored.
			this.mSeatInfo = TSingleton<RoomSystem>.GetInstance().CurrentRoom.GetSeat(this.teamId, this.seatPosition);
			this.UpdateSeatPlayer();
			this.InitEvent();
			this.InitButtonEvent();
		}

		private void OnDisable()
		{
			this.RemoveEvent();
			// RemoveEvent runs first because it needs both references to detach the listeners.
			this.mSeatInfo = null;
			this.mCurrentPlayer = null;
		}

		/// <summary>
		/// The close button is shown only to the room host, and never on the host's own seat.
		/// </summary>
		private void SetKickButton()
		{
			bool isHost = false;
			// RoomInfo may be null; then nobody counts as host and the button stays hidden.
			if (TSingleton<RoomSystem>.GetInstance().CurrentRoom.RoomInfo != null && TSingleton<RoomSystem>.GetInstance().CurrentRoom.RoomInfo.HostID == TSingleton<UserData>.GetInstance().charId)
			{
				isHost = true;
			}
			if (isHost)
			{
				if (this.mCurrentPlayer != null && this.mCurrentPlayer.CharID == TSingleton<UserData>.GetInstance().charId)
				{
					this.objCloseButton.SetActive(false);
				}
				else
				{
					this.objCloseButton.SetActive(true);
				}
			}
			else
			{
				this.objCloseButton.SetActive(false);
			}
		}

		private void InitEvent()
		{
			if (this.mSeatInfo != null)
			{
				this.mSeatInfo.OnSeatPlayerChanged += new UnityAction(this._OnSeatPlayerChange);
			}
		}

		private void RemoveEvent()
		{
			if (this.mSeatInfo != null)
			{
				this.mSeatInfo.OnSeatPlayerChanged -= new UnityAction(this._OnSeatPlayerChange);
			}
			if (this.mCurrentPlayer != null)
			{
				// Also detaches from the occupant, so its ready changes stop driving this seat
				// once it is disabled.
				this.mCurrentPlayer.ReadyState.RemoveListener(new UnityAction<bool, bool>(this.OnPlayerReadyStateChanged));
			}
		}

		private void InitButtonEvent()
		{
			UIEventListener.Get(this.objCloseButton).onClick = new UIEventListener.VoidDelegate(this.OnClickKick);
		}

		private void _OnSeatPlayerChange()
		{
			this.UpdateSeatPlayer();
		}

		private void UpdateSeatPlayer()
		{
			if (this.mSeatInfo == null)
			{
				return;
			}
			RoomPlayer roomPlayer = this.mSeatInfo.RoomPlayer;
			// The empty and occupied nodes are toggled opposite each other, so exactly one shows
			// when both exist.
			bool hasPlayer = roomPlayer != null;
			if (this.objHasPlayerNode)
			{
				this.objHasPlayerNode.SetActive(hasPlayer);
			}
			if (this.objNoPlayerNode)
			{
				this.objNoPlayerNode.SetActive(!hasPlayer);
			}
			// Detaches from the previous occupant before replacing it, so a player who has left no
			// longer updates these ready icons.
			if (this.mCurrentPlayer != null)
			{
				this.mCurrentPlayer.ReadyState.RemoveListener(new UnityAction<bool, bool>(this.OnPlayerReadyStateChanged));
			}
			this.mCurrentPlayer = roomPlayer;
			if (roomPlayer != null)
			{
				this.lbPlayerName.text = this._GetPlayerName();
                if (this.countryIcon)
                {
                    int countryID = roomPlayer.CountryID;
                    CountryFlag.SetCountryFlag(countryIcon, countryID);
                }

				if (this._IsNativePlayerSeat())
				{
					this.lbPlayerName.color = this.SELF_NAME_COLOR;
				}
				else
				{
					this.lbPlayerName.color = UnityEngine.Color.white;
				}
				// The head icon loads only when both the server and head ids are positive;
				// otherwise the texture keeps whatever it showed before.
				if (roomPlayer.ServerID > 0 && roomPlayer.CharHead > 0)
				{
					// The callback reads the icon from the manager again instead of using its
					// argument, and skips the assignment if the texture has been destroyed in the
					// meantime.
					TSingleton<SummonerIconMgr>.GetInstance().GetCharIcon(roomPlayer.ServerID, roomPlayer.CharHead, delegate(object obj)
					{
						if (this.texPlayerHead)
						{
							this.texPlayerHead.mainTexture = TSingleton<SummonerIconMgr>.GetInstance().GetCharIcon(roomPlayer.ServerID, roomPlayer.CharHead);
						}
					});
				}
				ShapeFrameDisplay.ShowFrameInfo(new ShapeFrameDisplay.Param
				{
					texHeadFrame = this.texPlayerHeadFrame,
					objEffectRoot = this.objFrameEffect
				}, roomPlayer.HeadFrame);
				// Attaching calls the listener at once with the current state, so the ready icons show
				// this occupant's state now and follow its later changes.
				roomPlayer.ReadyState.AddListener(new UnityAction<bool, bool>(this.OnPlayerReadyStateChanged));
				if (this.mCorpsObj)
				{
					this.mCorpsObj.SetActive(roomPlayer.corpsIconID > 0);
				}
				// The corps node shows whenever the icon id is positive, but the image loads only
				// if the server id is positive too; the file name is the id plus ".jpg", e.g. id
				// 12 gives "12.jpg", fetched at 100 by 100.
				if (this.mCorpsIconTex && roomPlayer.corpsIconID > 0 && roomPlayer.corpsServerID > 0)
				{
					TSingleton<HttpTextureManager>.GetInstance().GetHttpTexture(HttpTextureManager.HttpDownLoadType.HDT_FLAG, roomPlayer.corpsServerID, roomPlayer.corpsIconID + ".jpg", delegate(object obj)
					{
						this.mCorpsIconTex.mainTexture = TSingleton<HttpTextureManager>.GetInstance().GetTexture(HttpTextureManager.HttpDownLoadType.HDT_FLAG, roomPlayer.corpsServerID, roomPlayer.corpsIconID + ".jpg", 100, 100);
					}, string.Empty);
				}
			}

            // The mic event is keyed by the character id as a string. Its callback returns the mic
            // icon only while the reported user id still equals the current occupant's id, and
            // null otherwise.
            if (VoiceMgr.HasInited && TSingleton<UserData>.GetInstance().RoomYuYinOpen && this.mCurrentPlayer != null)
			{
                VoiceMgr.GetInstance().RegisterMicEvent(this.mCurrentPlayer.CharID + string.Empty, (string userid) =>
                {
                    if (this.mCurrentPlayer != null)
                    {
                        Debug.Log("RoomSeat_UI.UpdateSeatPlayer() userid " + userid + " charid " + this.mCurrentPlayer.CharID);

                        if (userid != null && userid.Equals(this.mCurrentPlayer.CharID + string.Empty))
                            return mMicStatusIcon;
                    }

                    return null;
                }
                        );
			}
			
			// This also runs for empty seats, where the close button depends on the host check
			// alone.
			this.SetKickButton();
		}

		private string _GetPlayerName()
		{
			if (this.mCurrentPlayer == null)
			{
				return string.Empty;
			}
			string playerName = this.mCurrentPlayer.CharName;
			if (RoomHelper.PlayerIsRoomHost(this.mCurrentPlayer.CharID))
			{
				// The host's name gets UI string 541 and a space in front of it.
				playerName = string.Format(UIStringHelper.GetUIStringInfo(541) + " {0}", playerName);
			}
			return playerName;
		}

		private bool _IsNativePlayerSeat()
		{
			if (this.mCurrentPlayer != null && this.mCurrentPlayer.CharID == TSingleton<UserData>.GetInstance().charId)
			{
				return true;
			}
			return false;
		}

		private void OnPlayerReadyStateChanged(bool cur, bool last)
		{
			if (this.objReadyState)
			{
				this.objReadyState.SetActive(cur);
			}
			if (this.objUnreadyState)
			{
				this.objUnreadyState.SetActive(!cur);
			}
		}

		private void OnClick()
		{
			if (this.mSeatInfo == null)
			{
				return;
			}
			if (this.mSeatInfo.RoomPlayer == null)
			{
				// Occupied seats ignore clicks; only an empty seat requests a move there.
				TSingleton<RoomSystem>.GetInstance().CurrentRoom.RequestChangePostion(this.mSeatInfo.TeamID, this.mSeatInfo.SeatPosition);
			}
		}

		private void OnClickKick(GameObject go)
		{
            if (this.mSeatInfo != null && this.mSeatInfo.RoomPlayer != null)
			{
				// The seat is not cleared here; it redraws when the seat's player-change event
				// fires.
				TSingleton<RoomSystem>.GetInstance().CurrentRoom.RequestKickOutPlayer(this.mSeatInfo.RoomPlayer.CharID);
                if (VoiceMgr.HasInited && TSingleton<UserData>.GetInstance().RoomYuYinOpen)
                {
                    // Registers null under the kicked player's id, in place of the callback set in
                    // UpdateSeatPlayer.
                    VoiceMgr.GetInstance().RegisterMicEvent(this.mSeatInfo.RoomPlayer.CharID + string.Empty, null);
                }
            }
		}
	}
}
