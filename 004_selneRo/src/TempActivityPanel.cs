/*
 * Shows one operator activity in an NGUI panel: a title, a time line, an intro text and, when the
 * activity's first item has awards, a row of award icons with a button that jumps elsewhere,
 * claims the award or shows it as claimed. Awake copies widget references from an XData companion
 * component on the same object, and Initialize wires the buttons and finds the scroll views. Show
 * loads content from PackageSystem's activity dictionary only when the type changes, then
 * refreshes the buttons and scroll positions. The time line is either a fixed date range or a
 * countdown coroutine that ticks each second, first to the start time and then to the end time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.Others.PackageSystem;
using selneRo.DataManager.Others;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Helper;
using selneRo.Project.Assets;
using selneRo.GameLogic;
using selneRo.GameLogic.GameStrategy;
using selneRo.Project.UIScript;
using selneRo.GameLogic.UILogic;

public class TempActivityPanel : NGUIBasePanel {


	#region mActivityItemList

	private List<OperatorActivityItemInfo> mActivityItemList = new List<OperatorActivityItemInfo>();

	#endregion

	#region activityItemInfo

	/// <summary>
	/// Set from the first entry of the activity's item list in InitInfo and read by both click
	/// handlers; it keeps its last value when the activity that was looked up has no items.
	/// </summary>
	public OperatorActivityItemInfo activityItemInfo {
		get { return mActivityItemInfo ; }
		private set { mActivityItemInfo = value ; }
	}

	private OperatorActivityItemInfo mActivityItemInfo = null;

	#endregion

	#region activityType

	/// <summary>
	/// Holds the type loaded last and starts at 0, so a first Show(0) finds it equal and loads
	/// nothing.
	/// </summary>
	public int activityType { 
		get; 
		private set ;
	}

	#endregion

	#region 公告控件

	// 标题
	UILabel mTitleLb = null;

	// 活动时间
	UILabel mTimeLb  = null;

	// 无说明Tag
	GameObject mNoAwardIntroTag = null;

	// 有说明Tag
	GameObject mHasAwardIntroTag = null;
	
	// 说明内容
	UILabel mNoAwardIntroLb  = null;

	// 说明内容
	UILabel mHasAwardIntroLb  = null;

	// 奖品Tag
	GameObject mAwardTag = null;

	// 奖品
	GameObject mAwardRoot = null;

	// 跳转按钮
	GameObject mGoBtn = null;

	// 按钮名称
	UILabel mGoBtnName  = null;

	// 可领取按钮
	GameObject mCanGetBtn = null;

	// 已领取按钮
	GameObject mGotBtn = null;

	// 按钮Tag
	GameObject mBtnTag = null;

	// grid
	UIGrid mGrid = null;

	// Sv
	UIScrollView mAwardSv = null;

	// 说明Sv
	UIScrollView mNoAwardIntroSv = null;

	// 有说明Sv
	UIScrollView mHasAwardIntroSv = null;

	#endregion

	#region 参数
	
	// 是否有奖品
	private bool mHasAward = false;
	
	// 是否开启
	private bool mIsOpen = false;
	
	// 活动结束时间
	private DateTime mEndTime;
	
	// 玩家Tag
	private UserTag mTag;
	
	#endregion

	#region 初始化
	
	/// <summary>
	/// Copies the widget references from the XData companion; Initialize reads them to wire events
	/// and find scroll views, so they must be filled before it runs. Without the companion every
	/// widget stays null, and each later step skips it through its own null check.
	/// </summary>
	protected override void Awake() 
	{

		// 将脚本挂在同样的物体上
		XDataTempActivityPanel _self = gameObject.GetComponent<XDataTempActivityPanel>();
		if(_self!=null)
		{
			enabled = _self.enabled;
			mTitleLb = _self.title;
			mTimeLb = _self.time;
			mNoAwardIntroTag = _self.noAwardIntroTag;
			mHasAwardIntroTag = _self.hasAwardIntroTag;
			mNoAwardIntroLb = _self.noAwardIntro;
			mHasAwardIntroLb = _self.hasAwardIntro;
			mAwardTag = _self.awardTag;
			mAwardRoot = _self.awardRoot;
			mBtnTag = _self.btnTag;
			mGoBtn = _self.goBtn;
			mGoBtnName = _self.goBtnName;
			mCanGetBtn = _self.canGetBtn;
			mGotBtn = _self.gotBtn;
		}
		
		base.Awake();
	}
	
	protected override void Initialize()
	{
		base.Initialize();
		
		InitButtonEvent();
		
		InitComponent();
	}
	
	private void InitButtonEvent()
	{
		if(mGoBtn)
		{
			// Assigning onClick replaces any earlier delegate, so running this again does not add
			// a second handler.
			UIEventListener.Get(mGoBtn).onClick = OnClickJump;
		}

		if(mCanGetBtn)
		{
			UIEventListener.Get(mCanGetBtn).onClick = OnClickGot;
		}
	}
	
	/// <summary>
	/// The companion does not hold the scroll views; each one is taken from the parent of its
	/// content (the award grid or an intro label) and stays null if that parent has none.
	/// </summary>
	private void InitComponent(){
		if(mAwardRoot != null)
		{
			mGrid = mAwardRoot.GetComponent<UIGrid>();
			Transform parent = mAwardRoot.transform.parent;
			if(parent != null){
				mAwardSv = parent.GetComponent<UIScrollView>();
			}
		}

		if(mNoAwardIntroLb != null)
		{
		    Transform parent = mNoAwardIntroLb.cachedTransform.parent;
			if(parent != null)
			{
				mNoAwardIntroSv = parent.GetComponent<UIScrollView>();
			}
		}

		if(mHasAwardIntroLb != null)
		{
		    Transform parent = mHasAwardIntroLb.cachedTransform.parent;
			if(parent != null)
			{
				mHasAwardIntroSv = parent.GetComponent<UIScrollView>();
			}
		}
	}

	#endregion

	#region 显示
	
	public void Show(int activityType) 
	{
		base.Show();
		
		InitShow (activityType);
	}

	#region 初始化显示

	/// <summary>
	/// Texts and awards are reloaded only when the type changes, so showing the same type again
	/// keeps them. The button state and scroll positions are still refreshed on every call, which
	/// picks up a claim made since the last show.
	/// </summary>
	private void InitShow(int type)
	{
		if(activityType != type)
		{
			activityType = type;
			InitInfo();
		}

		if(activityItemInfo != null && activityItemInfo.data != null)
		{
			SetButtonState(activityItemInfo.isGotAward, activityItemInfo.finishNum, activityItemInfo.data.conditionCount);
		}
		
		ResetIntroSvPosition();
		
		ResetAwardSvPosition();
	}
	
	/// <summary>
	/// A missing or null dictionary entry leaves every widget as it was. Only the first item of the
	/// activity's list decides the awards, the button and which intro layout is used.
	/// </summary>
	private void InitInfo()
	{
		if(PackageSystem.Instance.operatorActivityMgr.activityDic.ContainsKey(activityType))
		{
			OperatorActivityInfo info = PackageSystem.Instance.operatorActivityMgr.activityDic[activityType];
			if(info != null)
			{
				mTag = (UserTag)info.tag;
				if(mTitleLb){
					mTitleLb.text = UIStringHelper.GetLanguageString(info.mainTitle);	
				}

				if(mTimeLb != null)
				{
					// Stops a countdown left over from an earlier activity before the time line is
					// rewritten; Unity stops a coroutine by name only if it was started by name,
					// as ShowActivityTime does.
					StopCoroutine("TimeCountDown");
					// An end time with zero ticks, the default DateTime, clears the time line
					// instead of showing a range or a countdown.
					if(info.endTime.Ticks == 0)
					{
						mTimeLb.text = string.Empty;
					}
					else
					{
						ShowActivityTime(info.beginTime, info.endTime);
					}
				}

				List<OperatorActivityItemInfo> itemList = info.activityItemList;
				if(itemList != null && itemList.Count > 0)
				{
					OperatorActivityItemInfo itemInfo = itemList[0];
					if(itemInfo != null)
					{
						activityItemInfo = itemInfo;
   
						// 奖品
						UITools.SetActive(mAwardTag, itemInfo.hasAward);

						// 按钮
						UITools.SetActive(mBtnTag, itemInfo.hasButton);
						
						// 按钮名称
						if(itemInfo.hasButton && mGoBtnName && itemInfo.data != null)
						{
							mGoBtnName.text = EnumHelper.OperatorActivityItemButtonDesc(itemInfo.data.buttonJumpType);
						}
						
						mHasAward = itemInfo.hasAward;
						// Exactly one of the two intro layouts is visible, chosen by whether the
						// first item has awards; ResetIntroSvPosition later uses the same flag.
						UITools.SetActive(mNoAwardIntroTag, !mHasAward);
						UITools.SetActive(mHasAwardIntroTag, mHasAward);

						if(mHasAward)
						{
							// 设置奖品
							SetItemAwards(itemInfo.data.awardList);

							// 说明
							if(mHasAwardIntroLb){
								mHasAwardIntroLb.text = UIStringHelper.GetLanguageString(info.intro);
							}
						}
						else
						{
							// 说明
							if(mNoAwardIntroLb){
								mNoAwardIntroLb.text = UIStringHelper.GetLanguageString(info.intro);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Writes a fixed begin–end date line when the server reports IsChina and the player tag is not
	/// Vip; otherwise it starts the countdown. The coroutine starts only while the object is
	/// active, because Unity cannot run coroutines on an inactive one, and in that case the label
	/// keeps its old text.
	/// </summary>
	private void ShowActivityTime(DateTime beginTime, DateTime endTime)
	{
		if(ServerInfoManager.GetInstance().IsChina && mTag != UserTag.Vip)
		{
			if(mTimeLb)
			{
				mTimeLb.text = string.Format(UIStringHelper.GetUIStringInfo(608), beginTime.ToString("yyyy/MM/dd"), endTime.ToString("yyyy/MM/dd"));
			}
		}
		else
		{
			if(gameObject.activeSelf)
			{
				StopCoroutine("TimeCountDown");
			
				mEndTime = endTime;
				// Before the start time the countdown runs toward beginTime with mIsOpen false,
				// and TimeCountDown switches to mEndTime once that span reaches zero. Example:
				// begin at 10:00 and server time 09:58 gives about two minutes of the not-open
				// phase first.
				if(DateTime.Compare(ServerTime.CurServerTime, beginTime) < 0)
				{
					mIsOpen = false;
					TimeSpan remainTime = ActiveProfilePanel.GetRemainTime(ServerTime.CurServerTime, beginTime);
					StartCoroutine("TimeCountDown", remainTime);
				}
				else
				{
					mIsOpen = true;
					TimeSpan remainTime = ActiveProfilePanel.GetRemainTime(ServerTime.CurServerTime, mEndTime);
					StartCoroutine("TimeCountDown", remainTime);
				}
			}
		}
	}

	/// <summary>
	/// Ends after writing a fixed text when the span equals TimeSpan.MaxValue or TimeSpan.MinValue.
	/// In the open phase, reaching zero sets MinValue, so the next pass writes the closing text and
	/// stops. In the not-open phase, reaching zero flips mIsOpen and recomputes the span to
	/// mEndTime without waiting, so the prefix changes at once.
	/// </summary>
	private IEnumerator TimeCountDown(TimeSpan remainTime)
	{
		while (true) 
		{
			string strTime = string.Empty;
			if(remainTime >= TimeSpan.MaxValue)
			{
				strTime = UIHelper.getString(843);
				if(mTimeLb)
				{
					mTimeLb.text = strTime;
				}
				break;
			}
			
			if(remainTime <= TimeSpan.MinValue)
			{
				strTime = UIHelper.getString(596);
				if(mTimeLb)
				{
					mTimeLb.text = strTime;
				}
				break;
			}

			if(mIsOpen)
			{
				if(remainTime.TotalSeconds <= 0)
				{
					remainTime = TimeSpan.MinValue;
				}
				else
				{
					yield return new WaitForSeconds(1.0f);
					// The span counts down locally, one second per wait, and ServerTime is not
					// read again.
					remainTime = remainTime - TimeSpan.FromSeconds(1.0d);
				}
			}
			else
			{
				if(remainTime.TotalSeconds <= 0)
				{
					mIsOpen = true;
					remainTime = ActiveProfilePanel.GetRemainTime(ServerTime.CurServerTime, mEndTime);
				}
				else
				{
					yield return new WaitForSeconds(1.0f);
					remainTime = remainTime - TimeSpan.FromSeconds(1.0d);
				}
			}
			
			if(mTimeLb)
			{
				mTimeLb.text = (mIsOpen ? UIStringHelper.GetUIStringInfo(937) : UIStringHelper.GetUIStringInfo(3183)) + GetTimeString(remainTime);
			}
		}
	}

	/// <summary>
	/// Days, hours and minutes appear only when they are nonzero, and seconds always appear. For
	/// example, 1 day 0 h 3 min 7 s gives 1, 3 and 7, each followed by its unit string. A negative
	/// span gives an empty string.
	/// </summary>
	private string GetTimeString(TimeSpan remainTime)
	{
		string strTime = string.Empty;
		if(remainTime.TotalSeconds >= 0)
		{
			int day = remainTime.Days;
			if(day > 0)
			{
				strTime = strTime + day + UIStringHelper.GetUIStringInfo(282);
			}
			
			int hour = remainTime.Hours;
			if(hour > 0)
			{
				strTime = strTime + hour + UIStringHelper.GetUIStringInfo(283);
			}
			
			int min = remainTime.Minutes;
			if(min > 0)
			{
				strTime = strTime + min + UIStringHelper.GetUIStringInfo(284);
			}
			
			strTime = strTime + remainTime.Seconds + UIStringHelper.GetUIStringInfo(285);
		}
		
		return strTime;
	}

	// 设置奖励物品
	private void SetItemAwards(IList<OperatorActivityAward> list)
	{
		// Old icons are removed first, so a reload does not add a second set under the grid.
		ClearAwardItem();
		
		if(mAwardRoot != null)
		{
			int size = list.Count;
			for(int i = 0; i < size; i++)
			{
				AddAwardItem(mAwardRoot, list[i], i);
			}
		}
		
		// After the children change, the grid is repositioned and the scroll view reset, so the
		// new icons are laid out from the start.
		Reposition();
		
		ResetAwardSvPosition();
	}

	/// <summary>
	/// Creates one award icon under root from AwardManager's size-80 prefab for the item ID. A
	/// positive endTime is read as seconds and shown as a rounded-up day count inside an NGUI color
	/// tag: 90000 / 86400 = 1.04 → 2. The child is named with a four-digit index (7 → 0007) so the
	/// names sort in list order.
	/// </summary>
	private void AddAwardItem(GameObject root, OperatorActivityAward data, int index)
	{
		int itemId = data.itemID;
		int count = data.itemCount;
		string date = data.endTime <= 0 ? string.Empty : "[fff183](" + Mathf.CeilToInt(data.endTime * 1.0f / (24 * 3600)) + " " + UIStringHelper.GetUIStringInfo(740) + ")";
		
		GameObject item = AwardManager.Instance.GetAwardPrefabByItemID(AwardItemSize.Size_80, itemId);
		if(item != null && root != null)
		{
			GameObject itemInst = NGUITools.AddChild(root, item);
			if(itemInst != null)
			{
				itemInst.SetActive(true);
				itemInst.name = index.ToString("D4");
				
				BaseAward baseAward = itemInst.GetComponent<BaseAward>();
				if(baseAward != null)
				{
					if(data.endTime > 0)
					{
						baseAward.ShowItemInfo(itemId, count, date);
					}
					else
					{
						baseAward.ShowItemInfo(itemId, count);
					}
				}
			}
		}
	}

	private void ClearAwardItem()
	{
		if(mAwardRoot != null)
		{
			UITools.DestroyImmediateChildren(mAwardRoot.transform);
		}
	}

	/// <summary>
	/// Shows exactly one of three buttons: the claimed button if the award was taken, the claimable
	/// button once finishNum reaches the condition count, and otherwise the jump button. Example: 3
	/// of 3 → claimable, 2 of 5 → jump.
	/// </summary>
	private void SetButtonState(bool bGotAward, int finishNum, int conditionNum)
	{
		UITools.SetActive(mGoBtn, false);
		UITools.SetActive(mGotBtn, false);
		UITools.SetActive(mCanGetBtn, false);
		if(bGotAward)
		{
			UITools.SetActive(mGotBtn, true);
		}
		else
		{
			if(finishNum >= conditionNum)
			{
				UITools.SetActive(mCanGetBtn, true);
			}
			else
			{
				UITools.SetActive(mGoBtn, true);
			}
		}
	}

	private void OnClickJump(GameObject go)
	{
		if(activityItemInfo != null && activityItemInfo.data != null)
		{
			OperatorActivityPanel.QuickJumpPanel(activityItemInfo.data.buttonJumpType, null);
		}
	}

	/// <summary>
	/// The claim request is sent on a click on the claimable button.
	/// </summary>
	private void OnClickGot(GameObject go)
	{
		if(activityItemInfo != null)
		{	
			// This only sends the request; in this class the buttons are set from isGotAward only
			// in InitShow.
			PackageSystem.Instance.operatorActivityMgr.RequestGetAward(activityItemInfo.ID);
		}
	}

	#endregion

	#region 辅助

	private void Reposition()
	{
		if(mGrid)
		{
			mGrid.repositionNow = true;
		}
	}

	private void ResetAwardSvPosition()
	{
		if(mAwardSv != null)
		{
			mAwardSv.ResetPosition();
		}
	}

	/// <summary>
	/// Resets whichever intro scroll view the last load made visible, following mHasAward.
	/// </summary>
	private void ResetIntroSvPosition()
	{
		if(mHasAward)
		{
			if(mHasAwardIntroSv != null)
			{
				mHasAwardIntroSv.ResetPosition();
			}
		}
		else
		{
			if(mNoAwardIntroSv != null)
			{
				mNoAwardIntroSv.ResetPosition();
			}
		}
	}

	#endregion
	
	#endregion
}
