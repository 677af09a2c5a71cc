/*
 * Copies the user's gold and credit into two optional labels each time UserData raises
 * "USER_DATA_UPDATECHARINFO"; until the first event the labels keep their existing text.
 */
using System;
using selneRo.Project.Assets.Scripts.DataManager;
using cybeZo;
using UnityEngine;

public class PlayerInfo : MonoBehaviour
{
	public UILabel goldLabel;

	public UILabel diamondLabel;

	private void Awake()
	{
		UserData.GetInstance().AddEventListener("USER_DATA_UPDATECHARINFO", UpdateUserInfo);
	}

	private void Update()
	{
	}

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
}
