/*
 * Shows one operator activity as text plus a downloaded picture: a title, a time line, an intro
 * and an optional jump button, all read from PackageSystem's activity dictionary. Awake copies
 * widget references from an XData companion, and Show reloads content only when the type changes.
 * The time line is a fixed date range or a coroutine that counts down each second to the start
 * time and then to the end time. For items whose activity type is 499, the picture is fetched over
 * HTTP and assigned when the download callback runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using cybeZo;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.Others.PackageSystem;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Helper;
using selneRo.Project.Assets;
using selneRo.GameLogic;
using selneRo.GameLogic.GameStrategy;
using selneRo.Project.UIScript;
using selneRo.GameLogic.UILogic;

public class TempTextureActivityPanel : NGUIBasePanel {

	#region mActivityItemList
	
	private List<OperatorActivityItemInfo> mActivityItemList = new List<OperatorActivityItemInfo>();
	
	#endregion
	
	#region activityItemInfo
	
	public OperatorActivityItemInfo activityItemInfo {
		get { return mActivityItemInfo ; }
		private set { mActivityItemInfo = value ; }
	}
	
	private OperatorActivityItemInfo mActivityItemInfo = null;
	
	#endregion
	
	#region activityType
	
	/// <summary>
	/// Starts at 0, so a first Show(0) matches it and skips loading.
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
	
	// 跳转按钮
	GameObject mGoBtn = null;
	
	// 按钮名称
	UILabel mGoBtnName  = null;
	
	// 说明内容
	UILabel mIntroLb  = null;

	// 图片
	UITexture mTexture = null;

	// 说明Sv
	UIScrollView mIntroSv = null;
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
	/// Copies widget references from the XData companion before base.Awake; without the companion
	/// every widget stays null and the null checks later skip it.
	/// </summary>
	protected override void Awake() 
	{
		
		// 将脚本挂在同样的物体上
		XDataTempTextureActivityPanel _self = gameObject.GetComponent<XDataTempTextureActivityPanel>();
		if(_self!=null)
		{
			enabled = _self.enabled;
			mTitleLb = _self.title;
			mTimeLb = _self.time;
			mGoBtn = _self.goBtn;
			mGoBtnName = _self.goBtnName;
			mIntroLb = _self.intro;
			mTexture = _self.texture;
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
			UIEventListener.Get(mGoBtn).onClick = OnClickJump;
		}
	}
	
	/// <summary>
	/// The intro scroll view is taken from the intro label's parent and stays null if that parent
	/// has none.
	/// </summary>
	private void InitComponent(){

		if(mIntroLb != null)
		{
		    Transform parent = mIntroLb.cachedTransform.parent;
			if(parent != null)
			{
				mIntroSv = parent.GetComponent<UIScrollView>();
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
	/// Repeating the same type keeps the loaded content; only the intro scroll position is reset on
	/// every call.
	/// </summary>
	private void InitShow(int type)
	{
		if(activityType != type)
		{
			activityType = type;
			InitInfo();
		}
		
		ResetIntroSvPosition();
	}
	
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
					// Stopping by name matches the coroutine that ShowActivityTime started by
					// name, which Unity needs in order to stop it.
					StopCoroutine("TimeCountDown");
					if(info.endTime.Ticks == 0)
					{
						mTimeLb.text = string.Empty;
					}
					else
					{
						ShowActivityTime(info.beginTime, info.endTime);
					}
				}

				if(mIntroLb != null)
				{
				    // The intro comes from the activity itself, so it is set even when the item
				    // list is empty.
				    mIntroLb.text = UIStringHelper.GetLanguageString(info.intro);
				}

				List<OperatorActivityItemInfo> itemList = info.activityItemList;
				if(itemList != null && itemList.Count > 0)
				{
					OperatorActivityItemInfo itemInfo = itemList[0];
					if(itemInfo != null)
					{
						activityItemInfo = itemInfo;
						
						// 按钮
						UITools.SetActive(mGoBtn, itemInfo.hasButton);
						
						// 按钮名称
						if(itemInfo.hasButton && mGoBtnName && itemInfo.data != null)
						{
							mGoBtnName.text = EnumHelper.OperatorActivityItemButtonDesc(itemInfo.data.buttonJumpType);
						}

						// 说明
						if(itemInfo.data != null && itemInfo.data.activityType == 499)
						{
							// The description is used as the download address, and the file is
							// keyed by the item ID plus .jpg (ID 12 → 12.jpg). The callback reads
							// the texture back at 710 by 395 and assigns it to mTexture. It
							// captures itemInfo and this panel, so it writes to mTexture whenever
							// the download ends, even after the type has changed.
							string imgUrl = itemInfo.data.description;
							if(mTexture != null && !string.IsNullOrEmpty(imgUrl)){
								TSingleton<HttpTextureManager>.GetInstance().GetHttpTexture(HttpTextureManager.HttpDownLoadType.OperatorActivity, -1, itemInfo.data.ID + ".jpg", (obj) => {
									Texture2D tex = TSingleton<HttpTextureManager>.GetInstance().GetTexture(
										HttpTextureManager.HttpDownLoadType.OperatorActivity,
										-1,
										itemInfo.data.ID + ".jpg", 
										710, 
										395);
									mTexture.mainTexture = tex;
								}, imgUrl);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Writes a date range when IsChina holds and the tag is not Vip; otherwise it starts the
	/// countdown, but only while the object is active, since Unity cannot start coroutines on an
	/// inactive one.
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
	/// MaxValue or MinValue ends the loop after a fixed text. When the open phase reaches zero it
	/// sets MinValue, which stops the loop on the next pass. When the not-open phase reaches zero
	/// it switches to the span until mEndTime at once.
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
	/// Shows days, hours and minutes only when nonzero, and always shows seconds; a negative span
	/// gives an empty string.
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
	
	private void OnClickJump(GameObject go)
	{
		if(activityItemInfo != null && activityItemInfo.data != null)
		{
			OperatorActivityPanel.QuickJumpPanel(activityItemInfo.data.buttonJumpType, null);
		}
	}

	#endregion
	
	#region 辅助
	
	private void ResetIntroSvPosition()
	{
		if(mIntroSv != null)
		{
			mIntroSv.ResetPosition();
		}
	}
	
	#endregion
	
	#endregion
}
