/*
 * Fills the gold and credit labels once, in Start. Awake first copies the enabled state and label
 * references from an XDataPlayerInfo_UI on the same GameObject, when one exists, overriding
 * inspector values.
 */
using selneRo.Project.Assets.Scripts.DataManager;
using cybeZo;
using UnityEngine;

namespace selneRo.Project.UIScript
{
	public class PlayerInfo_UI : MonoBehaviour
	{
		public UILabel userGold;

		public UILabel userTicket;

		public UILabel userReputation;

		private void Start()
		{
			UpdateUserInfo();
		}

		private void UpdateUserInfo()
		{
			if (userGold != null)
			{
				userGold.text = UserData.GetInstance().charGold.ToString();
			}
			if (userTicket != null)
			{
				userTicket.text = UserData.GetInstance().charCredit.ToString();
			}
		}

		private void Awake()
		{
			var componentInParent = GetComponent<XDataPlayerInfo_UI>();
			if (componentInParent != null)
			{
				// A disabled source disables this component too, so Start and the label fill wait
				// until it is enabled.
				enabled=(componentInParent.enabled);
				userGold = componentInParent.userGold;
				userTicket=componentInParent.userTicket;
				userReputation=componentInParent.userReputation;
			}
		}
	}
}
