/*
 * Daily-task panel that shows a recycled scroll list of task entries, an activity-score bar with
 * an award button, and quick jumps to other game states. Initialize builds the panel in three
 * steps: it finds components, then sets up the list and score, then registers manager and
 * user-data listeners, which OnDestroy removes again. Show plays the in animation, builds the list
 * from the manager's cached data and asks the server side to refresh task state. Manager callbacks
 * then reorder or rebuild the list, and user-data events redraw the score. Once any list has been
 * handed over, LateUpdate keeps calling DynamicLoad on the scroll view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using selneRo.DataManager.Others;
using selneRo.GameLogic.Others.PackageSystem;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using cybeZo;
using PlayerUIManager;

namespace selneRo.Project.UIScript {
public class EverydayTaskPanel : NGUIBasePanel {

	#region

	private UIScrollView mScrollView;
	private UIGrid mGrid;
	private UISlider mActiveNumSlider;
	private UILabel lbNowActiveNum;
	private UILabel lbNeedActiveNum;
	private GameObject objGainAward;
	private GameObject objExchangeChip;
	private GameObject objGainTips;
	private GameObject objReturnButton;
	private Animation mAnim;
	private bool mIsInitList = false;
	private UILabel mTitleLabel;
	/// <summary>
	/// Stays false until a list has been passed to the dynamic scroll view, so LateUpdate loads
	/// nothing before that.
	/// </summary>
	private bool mIsLateUpdate = false;

	#endregion

	private List<EverydayTaskItemInfo> mEverydayTaskItemList = new List<EverydayTaskItemInfo>();

	public string itemPath = "UIPrefab/MainInterface/TaskSelectReward";
	/// <summary>
	/// Holds the default of 100 until InitData replaces it with the manager's value; UpdateScore
	/// divides by it.
	/// </summary>
	private int needScore = 100;

	public bool isInitShow {
	get ;
	set ;
	}

	string mInAnimaStr = "TaskAnimation";
	string mOutAnimaStr = "TaskBackAnimation";

	private void Awake() {
		var x = GetComponent<XDataEverydayTaskPanel>();
		if (x != null) {
			enabled = x.enabled;
			mActiveNumSlider = x.activeNumSlider;
			lbNowActiveNum = x.lbNowActiveNum;
			lbNeedActiveNum = x.lbNeedActiveNum;
			objGainAward = x.objGainAward;
			objExchangeChip = x.objExchangeChip;
			objGainTips = x.objGainTips;
			objReturnButton = x.objReturnButton;
			mAnim = x.mAnim;
		}
		// The handler ignores its arguments, so null is passed just to show the current score
		// right away.
		UpdateUserInfo(null, null);
	}

	public void Show() {
		base.Show();
		UIHelper.PlayAnimationForward(mAnim, mInAnimaStr);
		InitShow();
		// The back-key registration is keyed by instance ID; Update checks it and Hide resets it
		// with the same ID.
		ThirdPtfMgr.Instance.SetCheckKeyBack(this.GetInstanceID(), this.gameObject.name);
	}

	public void Update() {
		if (ThirdPtfMgr.Instance.IsSupportKeyBack(this.GetInstanceID())) {
			// Escape acts like the return button, but only while the platform manager reports
			// back-key support for this panel.
			if (Input.GetKeyUp(KeyCode.Escape)) {
				ReturnClick(null);
			}
		}
	}

	public override bool Hide() {
		// Returns true at once, while the real base.Hide happens in DelayHide after the out
		// animation. The coroutine is started by name, so it depends on the method name DelayHide.
		StartCoroutine("DelayHide");
		ThirdPtfMgr.Instance.ResetKeyCheckOnly(this.GetInstanceID(), this.gameObject.name);
		return true;
	}

	private void LateUpdate() {
		if (mIsLateUpdate && mDynamicSV != null) {
			mDynamicSV.DynamicLoad();
		}
	}

	protected override void Initialize() {
		base.Initialize();
		// The order matters: InitData needs mScrollView from InitComponent, and the listeners
		// should only fire once the list setup exists.
		InitComponent();
		InitData();
		InitListener();
	}

	private void InitComponent() {
		Transform trans = transform;
		Transform tfScrollView = trans.Find("Center/ListPanel");
		if (tfScrollView) {
			mScrollView = tfScrollView.GetComponent<UIScrollView>();
		}

		Transform tfGrid = trans.Find("ListPanel/Root");
		if (tfGrid) {
			mGrid = tfGrid.GetComponent<UIGrid>();
		}

		// The parent menu panel is looked up only if it hasn't been set yet.
		if (mMenuPanel == null) {
			mMenuPanel = NGUITools.FindInParents<PackageMenuPanel>(gameObject);
		}
		if (objGainAward) {
			UIEventListener.Get(objGainAward).onClick = this.GainAwardClick;
		}
		if (objExchangeChip) {
			UIEventListener.Get(objExchangeChip).onClick = this.ExchangeChipClick;
		}
		if (objReturnButton) {
			UIEventListener.Get(objReturnButton).onClick = this.ReturnClick;
		}

		// These two show how many awards the current score covers, and UpdateScore toggles them.
		mCouldGetCountTag = UITools.GetUIGameObject(trans, "TaskStatus/Status/Point");
		mCouldGetCountLb = UITools.GetUIComponent<UILabel>(trans, "TaskStatus/Status/Point/Label");

		mGetEffect = UITools.GetUIGameObject(trans, "Box/effect_trail01");
		Transform tf = trans.Find("TaskStatus/Icon");
		if (tf != null) {
			// The world position of the status icon is where the award fly-effect ends.
			mEffectEndPos = tf.position;
		}
	}

	private void InitData() {
		// 注册动态滚动条
		itemPath = UIPrefabManager.UIDefine["TaskItem"];
		GameObject prefab = (GameObject)FS.LoadUI(itemPath, typeof(GameObject));
		mDynamicSV = new DynamicScrollView<EverydayTaskItemInfo>();
		// mDynamicSV is always created, so the later null checks pass. Init only runs when both
		// the prefab and the scroll view were found.
		if (prefab != null && mScrollView != null) {
			mDynamicSV.Init(prefab, mScrollView, null);
		}
		if (objGainTips) {
			objGainTips.SetActive(false);
		}

		UITools.SetActive(mCouldGetCountTag, false);
		isInitShow = true;
		// UpdateScore divides by this with integer division, so the manager has to supply a
		// nonzero value.
		needScore = TSingleton<PackageSystem>.GetInstance().everydayTaskMgr.NeedScoreGainAward;
		if (lbNeedActiveNum) {
			lbNeedActiveNum.text = "/" + needScore.ToString();
		}
		UpdateScore(TSingleton<UserData>.GetInstance().charTaskScore);
	}

	private void InitListener() {
		// Each subscription made here has a matching removal in RemoveListener.
		PackageSystem.GetInstance().everydayTaskMgr.AddEverydayTaskListChangedListener(OnNotifyEverydayTaskListChanged);
		PackageSystem.GetInstance().everydayTaskMgr.AddEverydayTaskInfoChangedListener(OnNotifyEverydayTaskInfoChanged);
		PackageSystem.GetInstance().everydayTaskMgr.AddGainEverydayTaskAwardListener(OnNotifyGainEverydayTaskAward);
		TSingleton<UserData>.GetInstance().AddEventListener("USER_DATA_UPDATECHARINFO", UpdateUserInfo);
		PackageSystem.GetInstance().everydayTaskMgr.onGetEverydayTaskAward += OnGetEverydayTaskAward;
	}

	private void RemoveListener() {
		PackageSystem.GetInstance().everydayTaskMgr.RemoveEverydayTaskListChangedCallback(OnNotifyEverydayTaskListChanged);
		PackageSystem.GetInstance().everydayTaskMgr.RemoveEverydayTaskInfoChangedListener(OnNotifyEverydayTaskInfoChanged);
		PackageSystem.GetInstance().everydayTaskMgr.RemoveGainEverydayTaskAwardListener(OnNotifyGainEverydayTaskAward);
		TSingleton<UserData>.GetInstance().RemoveEventListener("USER_DATA_UPDATECHARINFO", UpdateUserInfo);
		PackageSystem.GetInstance().everydayTaskMgr.onGetEverydayTaskAward -= OnGetEverydayTaskAward;
	}

	private void InitShow() {
		InitList();
		// The list is first drawn from cached data; the refresh request later comes back through
		// the change listeners.
		PackageSystem.GetInstance().everydayTaskMgr.RequestUpdateTaskState();
		if (isInitShow) {
			isInitShow = false;
		}
	}

	private void InitList() {
		List<EverydayTaskItemInfo> list = PackageSystem.GetInstance().everydayTaskMgr.dayTaskInfo.everydayTaskItemList;
		// A null list from the manager leaves the current entries untouched.
		if (list != null) {
			mEverydayTaskItemList.Clear();
			mEverydayTaskItemList.AddRange(GetNewList(list));
			ShowListInfo(mEverydayTaskItemList);
			// The grid is laid out again before the scroll view is reset to its start, so the
			// reset uses the new layout.
			Repostion();
			ResetPosition();
		}
	}


	private void OnNotifyEverydayTaskListChanged() {
		mIsInitList = true;
		InitList();
	}

	/// <summary>
	/// 根据id初始化单独数据
	/// </summary>
	private void OnNotifyEverydayTaskInfoChanged(int id) {
		// The whole list is reordered first because a changed task can change position. After that
		// only the matching visible item is redrawn, and GetItemByID does not find off-screen
		// entries.
		UpdateList();
		EverydayTaskItem item = GetItemByID(id);
		if (item != null) {
			item.ShowItemInfo(PackageSystem.GetInstance().everydayTaskMgr.GetItemInfoByID(id));
		}
	}

	private void OnNotifyGainEverydayTaskAward() {
		MessageOKPanel panel = UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true);
		// The OK callback GainChipOK hides the reward-selection panel.
		panel.ShowMessage(UIStringHelper.GetUIStringInfo(609), GainChipOK, MessageTipType.Default);
	}

	private void UpdateUserInfo(object sender, System.EventArgs param) {
		UpdateScore(TSingleton<UserData>.GetInstance().charTaskScore);
	}

	private void GainAwardClick(GameObject go) {
		TaskSelectRewardPanel panel = UIManager.Instance.GetPanel<TaskSelectRewardPanel>(UIPrefabManager.UIDefine["TaskSelectReward"], true);
		panel.Show();
	}

	private void ExchangeChipClick(GameObject go) {
		TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.AdvencementState);
	}

	private void ReturnClick(GameObject go) {
		TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.mainmenu);
	}

	private IEnumerator DelayHide() {
		if (mAnim != null) {
			UIHelper.PlayAnimationForward(mAnim, mOutAnimaStr);
			// Waits for the length of the out animation; with no Animation component the panel
			// hides at once.
			yield return new WaitForSeconds(mAnim[mOutAnimaStr].length);
		}
		base.Hide();
	}

	private void GainChipOK() {
		TaskSelectRewardPanel panel = UIManager.Instance.GetPanel<TaskSelectRewardPanel>(UIPrefabManager.UIDefine["TaskSelectReward"], true);
		panel.Hide();
	}

	/// <summary>
	/// 更新界面积分等的显示
	/// </summary>
	private void UpdateScore(int score) {
		if (lbNowActiveNum) {
			lbNowActiveNum.text = score.ToString();
		}
		if (mActiveNumSlider) {
			// Score 250 with needScore 100 gives a slider value of 2.5, a count label of "2" and
			// visible tips. Score 99 gives a count of 0, so the tips and the tag are hidden.
			mActiveNumSlider.value = score / (needScore * 1.0f);
		}
		if (mCouldGetCountLb) {
			mCouldGetCountLb.text = (score / needScore).ToString();
		}

		if (score / needScore >= 1) {
			mCanGainAward = true;
			if (objGainTips) {
				objGainTips.SetActive(true);
			}
			UITools.SetActive(mCouldGetCountTag, true);
		} else {
			mCanGainAward = false;
			if (objGainTips) {
				objGainTips.SetActive(false);
			}
			UITools.SetActive(mCouldGetCountTag, false);
		}
	}

	/// <summary>
	/// 刷新当前列表
	/// </summary>
	private void UpdateList() {
		List<EverydayTaskItemInfo> list = PackageSystem.GetInstance().everydayTaskMgr.dayTaskInfo.everydayTaskItemList;
		if (list != null) {
			mEverydayTaskItemList.Clear();
			mEverydayTaskItemList.AddRange(GetNewList(list));
			UpdateListInfo(mEverydayTaskItemList);
		}
	}

	private void ShowListInfo(List<EverydayTaskItemInfo> list) {
		if (list == null) {
			Debug.LogError("The list is null!");
			return;
		}
		if (mDynamicSV != null) {
			mDynamicSV.InitData(list, OnInitItem);
		}
		mIsLateUpdate = true;
	}

	private void UpdateListInfo(List<EverydayTaskItemInfo> list) {
		if (list == null) {
			Debug.LogError("The list is null!");
			return;
		}
		if (mDynamicSV != null) {
			// Uses UpdateDataList instead of InitData, so no item-init callback is passed here,
			// unlike in ShowListInfo.
			mDynamicSV.UpdateDataList(list, true);
		}
		mIsLateUpdate = true;
	}

	private void OnInitItem(DynamicScrollItem item, EverydayTaskItemInfo data) {
		if (item != null && data != null) {
			// The name comes from the data index padded to four digits, so index 7 becomes "0007".
			item.name = item.dataIndex.ToString("D4");
			EverydayTaskItem taskItem = item.GetComponent<EverydayTaskItem>();
			if (taskItem != null) {
				taskItem.ShowItemInfo(data);
			}
		}
	}

	/// <summary>
	/// Builds a new list with unclaimed tasks first and claimed ones after, then sorts it, so Sort
	/// decides the final order. The manager's list itself is not changed.
	/// </summary>
	private List<EverydayTaskItemInfo> GetNewList(List<EverydayTaskItemInfo> list) {
		List<EverydayTaskItemInfo> localList = new List<EverydayTaskItemInfo>();
		localList.Clear();
		for (int i = 0; i < list.Count; i++) {
			if (!list[i].isGotAward) {
				localList.Add(list[i]);
			}
		}
		for (int i = 0; i < list.Count; i++) {
			if (list[i].isGotAward) {
				localList.Add(list[i]);
			}
		}
		localList.Sort(Sort);
		return localList;
	}


	protected override void OnDestroy() {
		RemoveListener();
		base.OnDestroy();
	}

	/// <summary>
	/// Claimable tasks come first, tasks whose award is already claimed come last, and all others
	/// sit in between, each group ordered by ID. For example, a claimable a against a claimed b
	/// returns -1, so a goes first.
	/// </summary>
	private int Sort(EverydayTaskItemInfo a , EverydayTaskItemInfo b) {
		if (a == null || b == null) {
			return 1;
		}
		if (a.isCanGet) {
			if (b.isCanGet) {
				return a.ID.CompareTo (b.ID);
			} else {
				return -1;
			}
		}
		if (a.isGotAward) {
			if (b.isGotAward) {
				return a.ID.CompareTo (b.ID);
			} else {
				return 1;
			}
		}
		if (b.isCanGet) {
			return 1;
		}
		if (b.isGotAward) {
			return -1;
		}
		return a.ID.CompareTo(b.ID);
	}

	#region 任务快速跳转相关

	/// <summary>
	/// Charge and Club only open a panel on top of this one. The store and gem jumps first set the
	/// starting page and EverydayTask as the return state, then tell an open MenuPanel to exit,
	/// then change state. Types not listed do nothing.
	/// </summary>
	public static void QuickJumpPanel(ButtonJumpType type , object param = null) {
		switch (type) {
			case ButtonJumpType.Charge:
				UIManager.Instance.GetPanel<ChargePanel>(UIPrefabManager.UIDefine["ChargePanel"], true).Show();
				break;
			case ButtonJumpType.Pve:
				TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.SceneMap);
				break;
			case ButtonJumpType.Advance:
				UIJumpStateManager.GetInstance().storeInitPanel = DataManager.UI.UIMenuData.StoreItemType.CharPanel;
				StorePanelJumpMgr.GetInstance().QuitJumpState = GameState.EverydayTask;
				if (UIManager.Instance.GetPanelWithType<MenuPanel>()) {
					UIManager.Instance.GetPanel<MenuPanel>().OnExitState();
				}
				TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.store);
				break;
			case ButtonJumpType.WeaponMake:
				UIJumpStateManager.GetInstance().storeInitPanel = DataManager.UI.UIMenuData.StoreItemType.WeaponPanel;
				StorePanelJumpMgr.GetInstance().QuitJumpState = GameState.EverydayTask;
				if (UIManager.Instance.GetPanelWithType<MenuPanel>()) {
					UIManager.Instance.GetPanel<MenuPanel>().OnExitState();
				}
				TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.store);
				break;
			case ButtonJumpType.WeaponUpgrade:
				UIJumpStateManager.GetInstance().storeInitPanel = DataManager.UI.UIMenuData.StoreItemType.WeaponUpgradePanel;
				StorePanelJumpMgr.GetInstance().QuitJumpState = GameState.EverydayTask;
				if (UIManager.Instance.GetPanelWithType<MenuPanel>()) {
					UIManager.Instance.GetPanel<MenuPanel>().OnExitState();
				}
				TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.store);
				break;
			case ButtonJumpType.GemUpgrade:
				UIJumpStateManager.GetInstance().gemInitPanel = GemPage.Upgrade;
				UIJumpStateManager.GetInstance().gemReturnState = GameState.EverydayTask;
				if (UIManager.Instance.GetPanelWithType<MenuPanel>()) {
					UIManager.Instance.GetPanel<MenuPanel>().OnExitState();
				}
				TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.GemPanel);
				break;
			case ButtonJumpType.GemDeompose:
				UIJumpStateManager.GetInstance().gemInitPanel = GemPage.Decompose;
				UIJumpStateManager.GetInstance().gemReturnState = GameState.EverydayTask;
				if (UIManager.Instance.GetPanelWithType<MenuPanel>()) {
					UIManager.Instance.GetPanel<MenuPanel>().OnExitState();
				}
				TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.GemPanel);
				break;
			case ButtonJumpType.Shop:
				UIJumpStateManager.GetInstance().storeInitPanel = DataManager.UI.UIMenuData.StoreItemType.ShopPanel;
				StorePanelJumpMgr.GetInstance().QuitJumpState = GameState.EverydayTask;
				if (UIManager.Instance.GetPanelWithType<MenuPanel>()) {
					UIManager.Instance.GetPanel<MenuPanel>().OnExitState();
				}
				TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.store);
				break;
			case ButtonJumpType.Activation:
				UIJumpStateManager.GetInstance().storeInitPanel = DataManager.UI.UIMenuData.StoreItemType.ChestPanel;
				StorePanelJumpMgr.GetInstance().QuitJumpState = GameState.EverydayTask;
				if (UIManager.Instance.GetPanelWithType<MenuPanel>()) {
					UIManager.Instance.GetPanel<MenuPanel>().OnExitState();
				}
				TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.store);
				break;
			case ButtonJumpType.Club:
				UIManager.Instance.GetPanel<StoreCardPanel>(UIPrefabManager.UIDefine["StoreCardPanel"], true).Show();
				break;
		}
	}

	/// <summary>
	/// Only scroll items currently in use are checked, so the result is null if no visible entry
	/// has that ID.
	/// </summary>
	private EverydayTaskItem GetItemByID(int id) {
		EverydayTaskItem item = null;
		if (mDynamicSV != null) {
			List<DynamicScrollItem> list = mDynamicSV.itemList;
			if (list != null) {
				for (int i = 0, count = list.Count; i < count; i++) {
					if (list[i].isUsing) {
						EverydayTaskItem target = list[i].GetComponent<EverydayTaskItem>();
						if (target != null && target.ID == id) {
							item = target;
							break;
						}
					}
				}
			}
		}
		return item;
	}

	#endregion

	#region 特效相关

	private void Repostion() {
		if (mGrid != null) {
			mGrid.Reposition();
		}
	}

	private void ResetPosition() {
		if (mScrollView != null) {
			mScrollView.ResetPosition();
		}
	}

	/// <summary>
	/// The effect starts from the claimed item only if it is visible. Then the list is rebuilt so
	/// the claimed task moves to its new place.
	/// </summary>
	private void OnGetEverydayTaskAward(int id) {
		EverydayTaskItem item = GetItemByID(id);

		if (item != null) {
			PlayEffect(item.beginPos);
		}
		InitList();
	}

	#endregion


	#region Effect

	private bool mCanGainAward = false;
	private GameObject mCouldGetCountTag;
	private UILabel mCouldGetCountLb;
	private GameObject mGetEffect;
	private TweenPosition mGetEffectTweenPosition;
	private static int mCurEverydayTaskPage = 0;
	Vector3 mEffectEndPos = Vector3.zero;

	private DynamicScrollView<EverydayTaskItemInfo> mDynamicSV = null;
	PackageMenuPanel mMenuPanel = null;
	private bool mIsOpen = false;


	public void PlayEffect(Vector3 beginPos) {
		if (mGetEffect != null) {
			mGetEffect.transform.position = beginPos;
			mGetEffect.SetActive(true);
			// Moves the effect to the status icon over 0.5 seconds in world space, which matches
			// the world positions used for beginPos and mEffectEndPos.
			TweenPosition tween = TweenPosition.Begin(mGetEffect, 0.50f, mEffectEndPos, true);
			// The finish callback is attached only to the first tween returned, and that tween is
			// kept in mGetEffectTweenPosition.
			if (mGetEffectTweenPosition == null) {
				mGetEffectTweenPosition = tween;
				mGetEffectTweenPosition.AddOnFinished(
					delegate () {
						OnEffectFinished();
					});
			}
		}
	}

	private void OnEffectFinished() {
		// Coroutines cannot start on an inactive object, so if the panel is hidden the effect is
		// left as it is.
		if (gameObject.activeInHierarchy) {
			StartCoroutine("DelayEffectFinished");
		}
	}

	private IEnumerator DelayEffectFinished() {
		// The effect stays visible for 0.3 seconds after it arrives, then it is hidden.
		yield return new WaitForSeconds(0.3f);
		mGetEffect.SetActive(false);
	}
	#endregion
}
}
