/*
 * Displays one room in a scrollable room list and lets the player join it. UpdateItemInfo receives
 * a RoomInfo, keeps it in mCurRoomInfo and fills in the ID, name, mode badge, lock icon and
 * occupancy labels; a later click reads that stored room. A click on an open room joins at once
 * through RoomSystem with an empty password. For a password room it first opens the shared
 * InputPanel, and OnSubmitPassword then joins with the typed text. Every widget reference is
 * checked before use, so a prefab that lacks a widget simply leaves that part out.
 */
using selneRo.GameLogic.GameHallLogic.RoomSystem;
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using cybeZo;

namespace selneRo.Project.UIScript
{
	public class RoomItem : DragPanelItem
	{
		public UILabel lbRoomID;

		public UILabel lbRoomName;

		public GameObject objRoomMode_1v1;

		public GameObject objRoomMode_2v2;

		public GameObject objRoomMode_3v3;

		public GameObject objRoomMode_5v5;

		public GameObject objRoomMode_TianTi;

		public GameObject objRoomMode_TianTi_5v5;

		public GameObject objRoomMode_Relax;

		public UILabel lbCurrentPlayerNum;

		public UILabel lbCurrentOBNum;

		public GameObject objLockIcon;

		/// <summary>
		/// Room last passed to UpdateItemInfo; it stays null until then, so clicks before the first
		/// update do nothing.
		/// </summary>
		private RoomInfo mCurRoomInfo;

		private void Awake()
		{
			// When an XDataRoomItem sits on the same object, its references replace the serialized
			// ones; without it the fields keep their inspector values.
			XDataRoomItem xData = base.GetComponent<XDataRoomItem>();
			if (xData != null)
			{
				this.enabled = xData.enabled;
				this.lbRoomID = xData.lbRoomID;
				this.lbRoomName = xData.lbRoomName;
				this.objRoomMode_1v1 = xData.objRoomMode_1v1;
				this.objRoomMode_2v2 = xData.objRoomMode_2v2;
				this.objRoomMode_3v3 = xData.objRoomMode_3v3;
				this.objRoomMode_5v5 = xData.objRoomMode_5v5;
				this.objRoomMode_TianTi = xData.objRoomMode_TianTi;
				this.objRoomMode_TianTi_5v5 = xData.objRoomMode_TianTi_5v5;
				this.objRoomMode_Relax = xData.objRoomMode_Relax;
				this.lbCurrentPlayerNum = xData.lbCurrentPlayerNum;
				this.lbCurrentOBNum = xData.lbCurrentOBNum;
				this.objLockIcon = xData.objLockIcon;
			}
		}

		public override string GetItemType()
		{
			// Same string that RoomListPanel passes to UpdateItems for its room rows.
			return "RoomItem";
		}

		public override void UpdateItemInfo(object data)
		{
			// Data that is not a RoomInfo, including null, only logs and leaves the previous room
			// and labels in place.
			RoomInfo roomInfo = data as RoomInfo;
			if (roomInfo == null)
			{
				MonoBehaviour.print("UpdateItemInfo error ");
				return;
			}
			this.mCurRoomInfo = roomInfo;
			if (this.lbRoomID)
			{
				this.lbRoomID.text = roomInfo.RoomID.ToString();
			}
			if (this.lbRoomName)
			{
				this.lbRoomName.text = roomInfo.RoomName;
			}
			this._ShowRoomMode(roomInfo.RoomMode);
			if (this.objLockIcon)
			{
				this.objLockIcon.SetActive(roomInfo.NeedPassword);
			}
			// The player label reads current over the mode's maximum, e.g. 3 players in a mode
			// whose maximum is 10 give "(3/10)"; the observer label's second figure is a fixed 3
			// and does not depend on the mode.
			int roomMaxPlayerNum = RoomHelper.GetRoomMaxPlayerNum(roomInfo.RoomMode);
			if (this.lbCurrentPlayerNum)
			{
				this.lbCurrentPlayerNum.text = string.Format("({0}/{1})", roomInfo.CurrentPlayerNum, roomMaxPlayerNum);
			}
			if (this.lbCurrentOBNum)
			{
				this.lbCurrentOBNum.text = string.Format("({0}/{1})", roomInfo.CurrentOBNum, 3);
			}
		}

		private void OnClick()
		{
			if (this.mCurRoomInfo != null)
			{
				if (this.mCurRoomInfo.NeedPassword)
				{
					// The join waits for the password dialog; OnSubmitPassword sends it for the
					// room stored when the password is submitted.
					RoomItem.ShowPasswordInput(new InputPanel.SubmitHandler(this.OnSubmitPassword));
				}
				else
				{
					RoomDataDefine.RoomVerifyInfo roomVerifyInfo;
					roomVerifyInfo.roomMode = this.mCurRoomInfo.RoomMode;
					roomVerifyInfo.hasPassword = this.mCurRoomInfo.NeedPassword;
					// Open rooms still go through the verified join, with an empty password.
					TSingleton<RoomSystem>.GetInstance().RequestJoinRoomWithVerification(this.mCurRoomInfo.RoomID, roomVerifyInfo, string.Empty);
				}
			}
		}

		private static void ShowPasswordInput(InputPanel.SubmitHandler onSubmitHandler)
		{
			PlayerUIManager.UIManager.Instance.GetPanel<InputPanel>(UIPrefabManager.UIDefine["InputPanel"], true).Show(PlayerUIManager.UIManager.Instance.GetPanel<InputPanel>(UIPrefabManager.UIDefine["InputPanel"], true).roomPw, PlayerUIManager.UIManager.Instance.GetPanel<InputPanel>(UIPrefabManager.UIDefine["InputPanel"], true).into_roomPw, 10, onSubmitHandler, 1f);

			// The password field is limited to alphanumeric text with the default keyboard, but
			// only when the panel exposes a current input.
			if (InputPanel.CurrentInput != null)
			{
				InputPanel.CurrentInput.validation = UIInput.Validation.Alphanumeric;
				InputPanel.CurrentInput.keyboardType = UIInput.KeyboardType.Default;
			}
		}

		private void OnSubmitPassword()
		{
			if (this.mCurRoomInfo != null)
			{
				// Reads the first input field of the panel opened by ShowPasswordInput.
				string password = InputPanel.InputContent[0];
				RoomDataDefine.RoomVerifyInfo roomVerifyInfo;
				roomVerifyInfo.roomMode = this.mCurRoomInfo.RoomMode;
				roomVerifyInfo.hasPassword = this.mCurRoomInfo.NeedPassword;
				TSingleton<RoomSystem>.GetInstance().RequestJoinRoomWithVerification(this.mCurRoomInfo.RoomID, roomVerifyInfo, password);
			}
		}

		/// <summary>
		/// Exactly one badge is active for modes 1 to 7, e.g. mode 4 shows only the TianTi badge;
		/// any other value hides them all.
		/// </summary>
		private void _ShowRoomMode(int roomMode)
		{
			if (this.objRoomMode_1v1)
			{
				this.objRoomMode_1v1.SetActive(roomMode == 1);
			}
			if (this.objRoomMode_2v2)
			{
				this.objRoomMode_2v2.SetActive(roomMode == 2);
			}
			if (this.objRoomMode_3v3)
			{
				this.objRoomMode_3v3.SetActive(roomMode == 3);
			}
			if (this.objRoomMode_TianTi)
			{
				this.objRoomMode_TianTi.SetActive(roomMode == 4);
			}
			if (this.objRoomMode_5v5)
			{
				this.objRoomMode_5v5.SetActive(roomMode == 5);
			}
			if (this.objRoomMode_TianTi_5v5)
			{
				this.objRoomMode_TianTi_5v5.SetActive(roomMode == 6);
			}
			if (this.objRoomMode_Relax)
			{
				this.objRoomMode_Relax.SetActive(roomMode == 7);
			}
		}
	}
}
