/*
 * Shows the presell advertisement for activity 1003: a downloaded picture, a jump to the package
 * screen, a close button and a "don't show" checkbox stored in PlayerPrefs. IsShow and
 * hasTempPresellActivity are static, so callers can decide whether to open the panel at all. Show
 * syncs the checkbox with IsShow and loads the picture. Checking the box stores a flag and the
 * server time, which IsShow reads to keep the ad hidden until a day has passed or the date has
 * changed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using cybeZo;
using selneRo.GameLogic.Others.PackageSystem;
using System.Text;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Helper;
using selneRo.Project.Assets;
using selneRo.GameLogic;
using selneRo.GameLogic.GameStrategy;
using selneRo.GameLogic.UILogic;

namespace selneRo.Project.UIScript {
	public class TempPresellActivityPanel : NGUIBasePanel {

		#region 活动类容
		
		#region 公告控件		
		// 内容
		UITexture mTexture  = null;
		
		// 勾选框
		GameObject mCheckBox = null;
		
		// 跳转按钮
		GameObject mJumpBtn = null;

		// 勾搭标记
		GameObject mCheckTag = null;

		// 关闭按钮
		GameObject mReturnBtn = null;
		
		#endregion		

		bool mIsActiveCheck = false;

		public static string ShowPresellAd = "showPresellAd";
		public static string NoShowPresellAdTime = "noShowPresellAdTime";
		
		/// <summary>
		/// Shows the ad by default when the flag is unset or positive. When the flag is 0, the ad
		/// returns once a full day has passed or the calendar date has moved on. Example: hidden at
		/// 23:00, checked again at 00:30 the next day → shown. If the stored time cannot be parsed,
		/// the ad stays hidden.
		/// </summary>
		public static bool IsShow()
		{
			bool isShow = false;
			isShow = PlayerPrefs.GetInt(ShowPresellAd, 1) > 0;

			if(!isShow)
			{
				DateTime time;
				if(DateTime.TryParse(PlayerPrefs.GetString(NoShowPresellAdTime, "0"), out time))
				{
					// 大于一天或者第二天
					isShow = (ServerTime.CurServerTime - time).TotalDays >= 1 || (ServerTime.CurServerTime.Date > time.Date);
				}
			}

			return isShow;
		}

		/// <summary>
		/// True only when activity 1003 exists, is not null and has at least one item.
		/// </summary>
		public static bool hasTempPresellActivity
		{
			get
			{
				int activityType = 1003;
			if(PackageSystem.Instance.operatorActivityMgr.activityDic.ContainsKey(activityType))
			{
				OperatorActivityInfo info = PackageSystem.Instance.operatorActivityMgr.activityDic[activityType];
				if(info != null)
				{
					List<OperatorActivityItemInfo> itemList = info.activityItemList;
					if(itemList != null && itemList.Count > 0)
					{
						return true;
					}
				}
			}

				return false;
			}
		}
		
		#endregion

		#region 初始化

		protected override void Awake() 
		{
			XDataTempPresellActivityPanel _self = gameObject.GetComponent<XDataTempPresellActivityPanel>();
			if(_self!=null)
			{
				enabled = _self.enabled;
				mTexture = _self.tex;
				mCheckBox = _self.checkBox;
				mJumpBtn = _self.jumpBtn;
				mCheckTag = _self.checkTag;
				mReturnBtn = _self.returnBtn;
			}

			base.Awake();
		}
		
		protected override void Initialize()
		{
			base.Initialize();
		
			if(mJumpBtn)
			{
				UIEventListener.Get(mJumpBtn).onClick = OnClickJump;
			}

			if(mCheckBox)
			{
				UIEventListener.Get(mCheckBox).onClick = OnClickCheck;
			}

			if(mReturnBtn)
			{
				UIEventListener.Get(mReturnBtn).onClick = OnClickReturn;
			}
		}

		public override void Show()
		{
			base.Show();

			// The checkbox shows ticked when IsShow says the ad is currently suppressed.
			mIsActiveCheck = !IsShow();
			SetCheckBoxState(mIsActiveCheck);

			InitShow();
		}

		private void InitShow()
		{
			InitInfo ();
		}

		private void InitInfo()
		{
			int activityType = 1003;
		if(PackageSystem.Instance.operatorActivityMgr.activityDic.ContainsKey(activityType))
		{
			OperatorActivityInfo info = PackageSystem.Instance.operatorActivityMgr.activityDic[activityType];
			if(info != null)
			{
				List<OperatorActivityItemInfo> itemList = info.activityItemList;
				if(itemList != null && itemList.Count > 0)
				{
					OperatorActivityItemInfo itemInfo = itemList[0];
					if(itemInfo != null && itemInfo.data != null && itemInfo.data.activityType == 499)
					{
						string imgUrl = itemInfo.data.description;
						if(mTexture != null && !string.IsNullOrEmpty(imgUrl)){
							// Same download flow as the texture panel: the item ID plus .jpg is
							// the key and the description is the address, but the texture is read
							// back at 100 by 100.
							TSingleton<HttpTextureManager>.GetInstance().GetHttpTexture(HttpTextureManager.HttpDownLoadType.OperatorActivity, -1, itemInfo.data.ID + ".jpg", (obj) => {
								Texture2D tex = TSingleton<HttpTextureManager>.GetInstance().GetTexture(
									HttpTextureManager.HttpDownLoadType.OperatorActivity,
									-1,
									itemInfo.data.ID + ".jpg", 
									100, 
									100);
								mTexture.mainTexture = tex;
							}, imgUrl);
						}
					}
				}
			}
		}
	}
		
		private void OnClickJump(GameObject go)
		{
			// 跳转礼包
			UIJumpStateManager.GetInstance().packageInitPanelState = PackageType.Presell;

			// The presell package type is stored before the state change to the profile state,
			// then this panel hides itself.
			GameStateManager.GetInstance().ChangeState(GameState.UINewStateProfile);

			Hide();
		}
		
		private void OnClickCheck(GameObject go)
		{
			mIsActiveCheck = !mIsActiveCheck;
			SetCheckBoxState(mIsActiveCheck);

			// A tick stores 0 and the current server time in the format IsChina-independent IsShow
			// parses back; unticking stores 1, which makes IsShow true whatever time is left
			// stored.
			PlayerPrefs.SetInt(ShowPresellAd, mIsActiveCheck ? 0 : 1);

			if(mIsActiveCheck)
			{
				PlayerPrefs.SetString(NoShowPresellAdTime, ServerTime.CurServerTime.ToString("yyyy-MM-dd HH:mm:ss"));
			}
		}

		private void OnClickReturn(GameObject go)
		{
			Hide();
		}

		private void SetCheckBoxState(bool bActive)
		{
			UITools.SetActive(mCheckTag, bActive);
		}

		#endregion
	}
}
