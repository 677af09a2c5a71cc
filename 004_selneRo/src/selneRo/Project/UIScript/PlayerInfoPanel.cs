/*
 * Hall panel that refreshes the gold and credit labels on each "USER_DATA_UPDATECHARINFO" event
 * from UserData. It also wires the optional hero, shop and bag buttons; hero and bag switch
 * GameStateManager to their states.
 */
using System;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using cybeZo;
using UnityEngine;

namespace selneRo.Project.UIScript
{
	public class PlayerInfoPanel : NGUIBasePanel
	{
		public UILabel goldLabel;

		public UILabel diamondLabel;

		public GameObject heroBtn;

		public GameObject shopBtn;

		public GameObject bagBtn;

		protected override void Awake()
		{
			base.Awake();
			UserData.GetInstance().AddEventListener("USER_DATA_UPDATECHARINFO", UpdateUserInfo);
			// Each button is optional, and unassigned ones are skipped, so any subset can be wired
			// in the inspector.
			if (heroBtn != null)
			{
				UIHelper.Register(heroBtn).onClick = OnClickHero;
			}
			if (shopBtn != null)
			{
				UIHelper.Register(shopBtn).onClick = OnClickShop;
			}
			if (bagBtn != null)
			{
				UIHelper.Register(bagBtn).onClick = OnClickBag;
			}
		}

		/// <summary>
		/// Values are shown with plain ToString, e.g. 1500 displays as "1500".
		/// </summary>
		private void UpdateUserInfo(object sender, EventArgs param)
		{
			if (goldLabel != null)
			{
				goldLabel.text = UserData.GetInstance().charGold.ToString();
			}
			if (diamondLabel != null)
			{
				diamondLabel.text = UserData.GetInstance().charCredit.ToString();
			}
		}

		private void OnClickHero(GameObject go)
		{
			GameStateManager.GetInstance().ChangeState(GameState.HeroState);
		}

		private void OnClickShop(GameObject go)
		{
		}

		private void OnClickBag(GameObject go)
		{
            GameStateManager.GetInstance().ChangeState(GameState.BagState);
		}
	}
}
