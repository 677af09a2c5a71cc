/*
 * Shows one selectable reward entry and lets the player claim it. Awake copies UI references from
 * a sibling XDataTaskSelectRewardItme component and hooks up the select button. UpdateInfo then
 * fills in the icon, name, count and a class-based description from a TaskAwardData, and stores
 * that award's ID. Clicking select asks the everyday task manager to claim the stored ID, so
 * UpdateInfo has to run before a click does anything.
 */
using UnityEngine;
using selneRo.GameLogic.Others.PackageSystem;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.DataManager.Others;
using selneRo.GameLogic.UILogic;
using cybeZo;

public class TaskSelectRewardItme : MonoBehaviour {

	private GameObject objIconRoot;
	private UILabel lbName;
	private GameObject objSelectButton;
	private UILabel lbNum;
	private UILabel lbDes;

	/// <summary>
	/// Award ID from the last UpdateInfo call; it stays 0 until then, and selectButtonClick ignores
	/// 0.
	/// </summary>
	private int ID;

	/// <summary>
	/// String-table IDs that SetItemDes passes to UIStringHelper.GetUIStringInfo to get the
	/// description for each prop class.
	/// </summary>
	int heroStrID = 3242;
	int weaponStrID = 3243;
	int skinStrID = 3244;
	int talentStrID = 3245;

	private void Awake() {
		var x = GetComponent<XDataTaskSelectRewardItme>();
		if (x != null) {
			enabled = x.enabled;
			objIconRoot = x.objIconRoot;
			lbName = x.lbName;
			objSelectButton = x.objSelectButton;
			lbNum = x.lbNum;
			lbDes = x.lbDes;
		}
		if (objSelectButton) {
			// Assigning with = replaces any earlier onClick handler on the button instead of
			// adding to it.
			UIEventListener.Get(objSelectButton).onClick = this.selectButtonClick;
		}
	}

	public void UpdateInfo(TaskAwardData data) {
		ID = data.ID;
		// The prop record gives the displayed name and the class type that SetItemDes uses to pick
		// the description.
		BattleProp prop = BattlePropManager.GetInstance().GetData(data.ItemID);
		if (objIconRoot != null) {
			// Any earlier icon is removed before the new child icon is added.
			for (int i = objIconRoot.transform.childCount - 1; i >= 0; i--) {
				Destroy(objIconRoot.transform.GetChild(i).gameObject);
			}
			AddAwardItem(objIconRoot, data.ItemID, data.num);
		}
		if (lbName) {
			lbName.text = prop.Name;
		}
		if (lbNum) {
			lbNum.text = data.num.ToString();
		}
		SetItemDes(prop.ClassType);
	}

	private void SetItemDes(PropClassType type) {
		// A class type not listed in the switch leaves strId at 0, and 0 is still passed to the
		// string lookup whenever lbDes exists.
		int strId = 0;
		switch (type) {
			case PropClassType.Skin:
				strId = heroStrID;
				break;
			case PropClassType.SkinOld:
				strId = skinStrID;
				break;
			case PropClassType.Weapon:
				strId = weaponStrID;
				break;
			case PropClassType.Talent:
				strId = talentStrID;
				break;
		}
		if (lbDes) {
			lbDes.text = UIStringHelper.GetUIStringInfo(strId);
		}
	}

	private void AddAwardItem(GameObject root, int itemId, int itemCount) {
		GameObject prefab = AwardManager.Instance.GetAwardPrefabByItemID (AwardItemSize.BIG, itemId);
		
		// Nothing is added when the BIG-size prefab lookup or the root gives null.
		if (prefab != null && root != null) {
			GameObject go = NGUITools.AddChild(root.gameObject, prefab);
			if (go != null) {
				go.SetActive (true);
				BaseAward baseAward = go.GetComponent<BaseAward> ();
				if (baseAward != null) {
					baseAward.ShowItemInfo (itemId, itemCount);
					baseAward.SetShow (false);
				}
			}
		}
	}

	private void selectButtonClick(GameObject go) {
		// IDs of zero or below send no request, and that includes the default before UpdateInfo
		// has run.
		if (ID <= 0) {
			return;
		}
		TSingleton<PackageSystem>.GetInstance().everydayTaskMgr.RequestGetAward(ID);
	}
}
