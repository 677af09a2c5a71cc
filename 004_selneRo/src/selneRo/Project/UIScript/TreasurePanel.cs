/*
 * Runs a chest raffle page with a coin pair and a diamond pair of buttons, each offering a single
 * draw (Excavate) and a bulk draw (Depth). Awake copies inspector values, looks up child widgets
 * by path and subscribes to the free-time and raffle-result events plus the two UITimer tick
 * callbacks. Show asks TreasureSystem for free times; the reply starts both countdowns, and each
 * tick rewrites its label until it hits zero and the button shows its free-draw text. A click
 * sends a raffle request, with diamond clicks going through a confirm dialog first. The result
 * event plays the box opening, then shows TreasureResultPanel, whose GetAwardEvent closes the box
 * and requests free times again; mCostType, mRaffleType and bTreasureSwitch carry the state across
 * that cycle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using selneRo;
using PlayerUIManager;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.DataManager;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.Others.TreasureSystem;
using selneRo.DataManager.Treasure;
using selneRo.Project.Helper;
using cybeZo;
using galvaTra.Audio;
using LuaInterface;
namespace selneRo.Project.UIScript
{
	public class TreasurePanel : MonoBehaviour 
	{
		public enum TreasureType
		{
			House = 1,		// 圣器
			Relic = 2,		// 遗物 
		}

		/// <summary>
		/// Sound IDs passed to AudioController.PlayAudio: the open IDs are played in
		/// _PlayTreasureAnimation and the close IDs in _Reset. Awake overwrites all four when an
		/// XDataTreasurePanel sits on the same object.
		/// </summary>
		public int OpenLeftBoxAudioID;
		public int OpenRightBoxAudioID;
		public int CloseLeftBoxAudioID;
		public int CloseRightBoxAudioID;

		bool bInit = false;
		/// <summary>
		/// Set by a timer tick that reaches zero, so the _Show*Info methods stop putting the unit
		/// price back over the free-draw text; Show clears both flags.
		/// </summary>
		bool bFreeCoin = false;
		bool bFreeDiamond = false;
		bool bAddReaultListener = false;
		/// <summary>
		/// Set by either diamond click and checked only there; cleared by dialog cancel, a null
		/// result, _Reset and HideImmediately, so diamond draws cannot overlap.
		/// </summary>
		bool bTreasureSwitch = false;
		
		public GameObject objPageRoot;

		GameObject objLeftBoxEffect;
		GameObject objRightBoxEffect;

		/// <summary>
		/// Choice from the last click, read later by _OnClickMsgOK, the result handler,
		/// _DelayShowResult and _Reset, so a newer click changes which box _Reset closes.
		/// </summary>
		CostType mCostType = CostType.Coin;
		RaffleType mRaffleType = RaffleType.Excavate;

		UILabel lbCoin;
		UILabel lbDiamond;

		// Coin Text
		UILabel lbCoinFreeTimeDown;
		UITimer mCoinTimer;
		UILabel lbUnitCoinCount;
		UILabel lbWholesellCoinCount;
		UILabel lbLeftad;

		// Diamond Text
		UILabel lbDiamondFreeTimeDown;
		UITimer mDiamondTimer;
		UILabel lbUnitDiamondCount;
		UILabel lbWholesellDiamondCount;
		UILabel lbRightad;

		/// <summary>
		/// The same list instance is handed to _DelayShowResult; it is cleared and refilled on
		/// every result.
		/// </summary>
		List<TreasureResultItemData> mListAwardItemData = new List<TreasureResultItemData>();
		string strLeftBoxOpenAnimation = "attack";
		string strLeftBoxResetAnimation = "close";
		string strRightBoxOpenAnimation = "attack";
		string strRightBoxResetAnimation = "close";
		
		TreasureResultPanel mTreasureResultPanel;
		LoadingGrayPanel mLoadingPanel;

		public Animation pageAnim;
		Animation mLeftBoxAnimation;
		Animation mRightBoxAnimation;
		
		/// <summary>
		/// The back key is registered under this instance ID and object name; HideImmediately
		/// releases it with the same pair.
		/// </summary>
		public void Show()
		{
			if(objPageRoot)
			{
				objPageRoot.SetActive(true);
			}

			if(pageAnim != null)
			{
				pageAnim.Stop();
				pageAnim.Play("TreasureAnimation");
			}

			_InitWhenShow();

			ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);
		}

		public void HideImmediately()
		{
			ThirdPtfMgr.Instance.ResetKeyCheckOnly(GetInstanceID(), gameObject.name);

			// Clearing the lock here stops a draw cut short by hiding from leaving both diamond
			// buttons dead on the next Show.
			bTreasureSwitch = false;

			if(pageAnim != null)
			{
				pageAnim.Stop();
			}

			if(objPageRoot != null)
			{
				objPageRoot.SetActive(false);
			}
		}

		/// <summary>
		/// Only plays the exit clip; unlike HideImmediately it neither deactivates the root nor
		/// releases the back key.
		/// </summary>
		public void HideWithAnimation()
		{
			if(pageAnim != null)
			{
				pageAnim.Stop();
				pageAnim.Play("TreasureBackAnimation");
			}
		}

		void OnDestroy()
		{
			// Both UILogicManager listeners are removed here, along with the award handler if the
			// result panel was ever created.
			_RemoveListener();
		}

		void Awake() 
		{
			XDataTreasurePanel dataInfo = GetComponent<XDataTreasurePanel>();
			if(dataInfo != null)
			{
				// The enabled flag is copied too, so a disabled data component also disables this
				// script's Update-driven callbacks.
				this.enabled = dataInfo.enabled;

				this.OpenLeftBoxAudioID = dataInfo.OpenLeftBoxAudioID;
				this.OpenRightBoxAudioID = dataInfo.OpenRightBoxAudioID;
				this.CloseLeftBoxAudioID = dataInfo.CloseLeftBoxAudioID;
				this.CloseRightBoxAudioID = dataInfo.CloseRightBoxAudioID;

				this.objPageRoot = dataInfo.objPageRoot;
				this.pageAnim = dataInfo.pageAnim;
			}
			
			Initialize();
		}

		void Initialize()
		{
			_InitComponent();

			_InitListener();
		}

		/// <summary>
		/// Each path must exist under this transform, since a missing child makes the following
		/// .gameObject or GetComponent access throw. Btn_1 is Excavate and Btn_2 is Depth for both
		/// the coin group and the diamond group.
		/// </summary>
		void _InitComponent()
		{
			Transform t = this.transform;

			GameObject objCoinBtnExcavate = t.Find("PageRoot/Coin/Btn_1").gameObject;
			UIEventListener.Get(objCoinBtnExcavate).onClick = _OnClickExcavateByCoin;

			GameObject objCoinBtnDepth = t.Find("PageRoot/Coin/Btn_2").gameObject;
			UIEventListener.Get(objCoinBtnDepth).onClick = _OnClickDepthByCoin;

			// Text Coin
			lbCoinFreeTimeDown = t.Find("PageRoot/Coin/Btn_1/Time").GetComponent<UILabel>();
			mCoinTimer = lbCoinFreeTimeDown.transform.GetComponent<UITimer>();
			lbUnitCoinCount = t.Find("PageRoot/Coin/Btn_1/Num").GetComponent<UILabel>();
			lbWholesellCoinCount = t.Find("PageRoot/Coin/Btn_2/Num").GetComponent<UILabel>();
			lbLeftad = t.Find("PageRoot/Coin/Tips").GetComponent<UILabel>();

			// The store pages' money bar return (in the page root, which the page's hide turns off).
			GameObject objReturn = t.Find("PageRoot/UserMoney/ReturnButton/ReturnButton").gameObject;
			UIEventListener.Get(objReturn).onClick = _OnClickReturn;

			GameObject objDiamondBtnExcavate = t.Find("PageRoot/Btn_1").gameObject;
			UIEventListener.Get(objDiamondBtnExcavate).onClick = _OnClickExcavateByDiamond;

			GameObject objDiamondBtnDepth = t.Find("PageRoot/Btn_2").gameObject;
			UIEventListener.Get(objDiamondBtnDepth).onClick = _OnClickDepthByDiamond;

			// Text Diamond
			lbDiamondFreeTimeDown = t.Find("PageRoot/Btn_1/Time").GetComponent<UILabel>();
			mDiamondTimer = lbDiamondFreeTimeDown.transform.GetComponent<UITimer>();
			lbUnitDiamondCount = t.Find("PageRoot/Btn_1/Num").GetComponent<UILabel>();
			lbWholesellDiamondCount = t.Find("PageRoot/Btn_2/Num").GetComponent<UILabel>();
			lbRightad = t.Find("PageRoot/Crystal/Label").GetComponent<UILabel>();

			// Animation
			mLeftBoxAnimation = t.Find("PageRoot/Coin/chest02").animation;
			mRightBoxAnimation = t.Find("PageRoot/Crystal/chest01").animation;

			objLeftBoxEffect = t.Find("PageRoot/Coin/UIxiaobaoxiang_dakai").gameObject;
			objRightBoxEffect = t.Find("PageRoot/Crystal/UIbaoxiang_dakai").gameObject;
		}

		/// <summary>
		/// Registered once from Awake, so the handlers stay live while the page is hidden; the
		/// timers' onChanged callbacks drive the countdown labels.
		/// </summary>
		void _InitListener()
		{
			UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.TreasureFreeTime, _OnNotifyTreasureFreeTime);
			UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.TreasureRaffleResult, _OnNotifyTreasureRaffleResult);

			if(mCoinTimer != null)
			{
				EventDelegate.Add(mCoinTimer.onChanged, _UpdateCoinShowTime);
			}

			if(mDiamondTimer != null)
			{
				EventDelegate.Add(mDiamondTimer.onChanged, _UpdateDiamondShowTime);
			}
		}

		void _RemoveListener()
		{
			UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.TreasureFreeTime, _OnNotifyTreasureFreeTime);
			UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.TreasureRaffleResult, _OnNotifyTreasureRaffleResult);

			if(mTreasureResultPanel != null)
			{
				mTreasureResultPanel.GetAwardEvent -= _GetAwardEvent;
			}
		}

		void _InitWhenShow()
		{
			bFreeCoin = false;
			bFreeDiamond = false;

			// Puts placeholder countdown text on the diamond label until
			// RequestTreasurteFreeTime's reply arrives and restarts the timers.
			DefaultShowDiamondTime();
			TreasureSystem.GetInstance().RequestTreasurteFreeTime();

			if(!bInit)
			{
				bInit = true;
			}

			_ShowCoinInfo();
			_ShowDiamondInfo();
		}

		/// <summary>
		/// The coin single draw sends the request at once, with no confirm dialog, lock check,
		/// loading panel or preloaded result panel.
		/// </summary>
		void _OnClickExcavateByCoin(GameObject go)
		{
			mCostType = CostType.Coin;
			mRaffleType = RaffleType.Excavate;

			TreasureSystem.GetInstance().RequestTreasureRaffle(mCostType, mRaffleType);
		}
		void _OnClickDepthByCoin(GameObject go)
		{
			mCostType = CostType.Coin;
			mRaffleType = RaffleType.Depth;

			// Creates the result panel hidden ahead of time so it already exists when
			// _DelayShowResult runs.
			if(mTreasureResultPanel == null)
			{
				mTreasureResultPanel = UIManager.Instance.GetPanel<TreasureResultPanel>(UIPrefabManager.UIDefine["TreasureResultPanel"], true);
				mTreasureResultPanel.Hide();
			}

			TreasureSystem.GetInstance().RequestTreasureRaffle(mCostType, mRaffleType);
		}

		void _OnClickExcavateByDiamond(GameObject go)
		{
			if(bTreasureSwitch)
			{
				return;
			}

			bTreasureSwitch = true;

			mCostType = CostType.Diamond;
			mRaffleType = RaffleType.Excavate;

			_MakeSurePanel(mRaffleType);
		}
		void _OnClickDepthByDiamond(GameObject go)
		{
			if(bTreasureSwitch)
			{
				return;
			}

			bTreasureSwitch = true;

			mCostType = CostType.Diamond;
			mRaffleType = RaffleType.Depth;

			_MakeSurePanel(mRaffleType);
		}

		/// <summary>
		/// The request itself is sent only from _OnClickMsgOK, using the mCostType and mRaffleType
		/// stored by the click.
		/// </summary>
		void _MakeSurePanel(RaffleType type)
		{
			string strMsg = string.Empty;

			if(type == RaffleType.Excavate)
			{
				strMsg = UIStringHelper.GetUIStringInfo((int)UIString.TreasureExcavateMsg);
			}
			else if(type == RaffleType.Depth)
			{
				strMsg = UIStringHelper.GetUIStringInfo((int)UIString.TreasureDepthMsg);
			}

			MessageCheckPanel mMsgPanel = UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"], true);
			mMsgPanel.ShowMessage(strMsg, _OnClickMsgOK, _OnClickMsgCancel);
			
			// The coroutine is started by name, and only while the object is active, because
			// StartCoroutine fails on an inactive object.
			if(mTreasureResultPanel == null && gameObject.activeInHierarchy)
			{
				StartCoroutine("_LoadResultPanel");
			}
		}

		IEnumerator _LoadResultPanel()
		{
			yield return new WaitForSeconds(0.6f);

			// Checked again after the 0.6 s wait in case another path created the panel in the
			// meantime.
			if(mTreasureResultPanel == null)
			{
				mTreasureResultPanel = UIManager.Instance.GetPanel<TreasureResultPanel>(UIPrefabManager.UIDefine["TreasureResultPanel"], true);
				mTreasureResultPanel.Hide();
			}
		}

		void _OnClickMsgOK()
		{
			TreasureSystem.GetInstance().RequestTreasureRaffle(mCostType, mRaffleType);

			// 控制请求时的状态遮罩加载面板
			if(mLoadingPanel == null)
			{
				mLoadingPanel = UIManager.Instance.GetPanel<LoadingGrayPanel>(UIPrefabManager.UIDefine["LoadingGrayPanel"], true);
			}
			if(mLoadingPanel != null)
			{
				mLoadingPanel.Show();
			}
		}
		void _OnClickMsgCancel()
		{
			bTreasureSwitch = false;
		}

		void _OnClickReturn(GameObject go)
		{
			GameStateManager.GetInstance().ChangeState(GameState.Main);
		}

		void _OnNotifyTreasureFreeTime(object param)
		{
			// The cast assumes the event always carries a FreeTime.
			FreeTime mTime = (FreeTime)param;
			
			int nLeftTimer = mTime.CoinTime;
			int nRightTimer = mTime.DiamondTime;

			if(mCoinTimer != null)
			{
				// Re-shown because a previous tick that reached zero hid the label.
				NGUITools.SetActive(lbCoinFreeTimeDown.cachedGameObject, true);
				// A value of zero or less means the draw is free now: the countdown is blanked and
				// the unit-price label gets the free-draw text. Either way the timer is restarted
				// with the value.
				if(nLeftTimer <= 0)
				{
					lbCoinFreeTimeDown.text = string.Empty;
					lbUnitCoinCount.text = UIStringHelper.GetUIStringInfo((int)UIString.TreasureFreeExcavate);
				}
				else
				{
					TreasureData cData = TreasureDataManager.GetInstance().GetData((int)CostType.Coin);
					if(cData != null)
					{
						if(lbUnitCoinCount)
						{
							lbUnitCoinCount.text = string.Format("{0}", cData.UnitPrice);
						}
					}
				}
				mCoinTimer.Timer(nLeftTimer);
			}

			if(mDiamondTimer != null)
			{
				NGUITools.SetActive(lbDiamondFreeTimeDown.cachedGameObject, true);
				if(nRightTimer <= 0)
				{
					lbDiamondFreeTimeDown.text = string.Empty;

					lbUnitDiamondCount.text = UIStringHelper.GetUIStringInfo((int)UIString.TreasureFreeExcavate);
				}
				else
				{
					TreasureData tData = TreasureDataManager.GetInstance().GetData((int)CostType.Diamond);
					if(tData != null)
					{
						if(lbUnitDiamondCount)
						{
							lbUnitDiamondCount.text = string.Format("{0}", tData.UnitPrice);
						}
					}
				}
				mDiamondTimer.Timer(nRightTimer);
			}
		}

		/// <summary>
		/// Handles the server's draw result.
		/// </summary>
		void _OnNotifyTreasureRaffleResult(object param)
		{
			List<TreasureResultItemData> itemList = (List<TreasureResultItemData>)param;
			// On a null result the loading panel is hidden and the diamond lock is released, so
			// the user can try again.
			if(itemList == null)
			{
				Debug.LogError("The Treasure Result is Null!");
				if(mLoadingPanel != null)
				{
					mLoadingPanel.Hide();
				}
				bTreasureSwitch = false;
				return;
			}

			if(mLoadingPanel != null)
			{
				// The loading panel switches to its waiting state instead of hiding, and stays up
				// until _DelayShowResult runs.
				mLoadingPanel.UpdateShow(LoadingShowType.WaitAnim);
			}

			mListAwardItemData.Clear();
			mListAwardItemData.AddRange(itemList);

			if(gameObject.activeInHierarchy)
			{
				// Stopping by name works only because both coroutines are started by name; this
				// cancels any run still waiting from an earlier result.
				StopCoroutine("_PlayTreasureAnimation");
				StopCoroutine("_DelayShowResult");
				StartCoroutine("_PlayTreasureAnimation", mRaffleType);
				StartCoroutine("_DelayShowResult", mListAwardItemData);
			}
		}

		/// <summary>
		/// The box is chosen by raffle type, not cost: Excavate opens the left (Coin) box and Depth
		/// the right (Crystal) box. The glow effect turns on 0.2 s after the open clip starts.
		/// </summary>
		IEnumerator _PlayTreasureAnimation(RaffleType type)
		{
			// 宝箱打开
			if(type == RaffleType.Excavate)
			{
				if(mLeftBoxAnimation != null)
				{
					UIAnimationHelper.Instance.PlayAnimation(mLeftBoxAnimation, strLeftBoxOpenAnimation);
				}

				AudioController.GetInstance().PlayAudio(OpenLeftBoxAudioID);
			}
			else if(type == RaffleType.Depth)
			{
				if(mRightBoxAnimation != null)
				{
					UIAnimationHelper.Instance.PlayAnimation(mRightBoxAnimation, strRightBoxOpenAnimation);
				}

				AudioController.GetInstance().PlayAudio(OpenRightBoxAudioID);
			}

			yield return new WaitForSeconds(0.2f);

			// 宝箱光效
			if(type == RaffleType.Excavate)
			{
				if(objLeftBoxEffect != null)
				{
					objLeftBoxEffect.SetActive(true);
				}
			}
			else if(type == RaffleType.Depth)
			{
				if(objRightBoxEffect != null)
				{
					objRightBoxEffect.SetActive(true);
				}
			}
		}

		/// <summary>
		/// With the opening starting at 0 s and the glow at 0.2 s, the result panel appears 1.2 s
		/// after the result event, using mRaffleType as it stands then.
		/// </summary>
		IEnumerator _DelayShowResult(List<TreasureResultItemData> itemList)
		{
			if(itemList == null)
			{
				yield break;
			}

			yield return new WaitForSeconds(1.2f);

			// Covers the coin single draw, which never preloads the panel, and the case where the
			// 0.6 s preload never ran.
			if(mTreasureResultPanel == null)
			{
				mTreasureResultPanel = UIManager.Instance.GetPanel<TreasureResultPanel>(UIPrefabManager.UIDefine["TreasureResultPanel"], true);
			}
			mTreasureResultPanel.Show(mRaffleType, itemList);

			if(mLoadingPanel != null)
			{
				mLoadingPanel.Hide();
			}

			// bAddReaultListener is never set to true here, so this branch runs after every result;
			// _GetAwardEvent is removed first so it stays subscribed only once.
			if(!bAddReaultListener && mTreasureResultPanel != null)
			{
				mTreasureResultPanel.GetAwardEvent -= _GetAwardEvent;
				mTreasureResultPanel.GetAwardEvent += new TreasureResultPanel.GetAwardHandler(_GetAwardEvent);
			}
		}

		/// <summary>
		/// Called when the result panel is dismissed. It closes the opened box, unlocks the diamond
		/// buttons and re-requests free times, because a draw may have used up a free one.
		/// </summary>
		void _GetAwardEvent(TreasureResultHideType type)
		{
			// 重置抽奖状态
			_Reset();
			// 请求奖励等待时间
			TreasureSystem.GetInstance().RequestTreasurteFreeTime();

			// 继续抽奖按钮需要控制抽奖加载面板显示
			if(type == TreasureResultHideType.HideAll)
			{
				if(mLoadingPanel != null)
				{
					mLoadingPanel.Hide();
				}
			}
		}

		/// <summary>
		/// Closes whichever box matches the current mRaffleType, and also turns off its glow and
		/// plays its close sound.
		/// </summary>
		void _Reset()
		{
			// 宝箱关闭
			if(mRaffleType == RaffleType.Excavate)
			{
				if(mLeftBoxAnimation != null)
				{
					UIAnimationHelper.Instance.PlayAnimation(mLeftBoxAnimation, strLeftBoxResetAnimation);
				}
				if(objLeftBoxEffect != null)
				{
					objLeftBoxEffect.SetActive(false);
				}

				AudioController.GetInstance().PlayAudio(CloseLeftBoxAudioID);
			}
			else if(mRaffleType == RaffleType.Depth)
			{
				if(mRightBoxAnimation != null)
				{
					UIAnimationHelper.Instance.PlayAnimation(mRightBoxAnimation, strRightBoxResetAnimation);
				}
				if(objRightBoxEffect != null)
				{
					objRightBoxEffect.SetActive(false);
				}

				AudioController.GetInstance().PlayAudio(CloseRightBoxAudioID);
			}

			// 可抽状态
			bTreasureSwitch = false;
		}

		/// <summary>
		/// The ad text and bulk price are always written, but the unit price only while no free
		/// coin draw is pending.
		/// </summary>
		void _ShowCoinInfo()
		{
			TreasureData cData = TreasureDataManager.GetInstance().GetData((int)CostType.Coin);
			if(cData != null)
			{
				string strAd = UIStringHelper.GetUIStringInfo((int)UIString.TreasureCoinAD);

				if(lbLeftad)
				{
					lbLeftad.text = strAd;
				}
				if(lbUnitCoinCount && !bFreeCoin)
				{
					lbUnitCoinCount.text = string.Format("{0}", cData.UnitPrice);
				}
				if(lbWholesellCoinCount)
				{
					lbWholesellCoinCount.text = string.Format("{0}", cData.WholesalePrice);
				}
			}
		}

		void _ShowDiamondInfo()
		{
			TreasureData dData = TreasureDataManager.GetInstance().GetData((int)CostType.Diamond);
			if(dData != null)
			{
				string strAd = UIStringHelper.GetUIStringInfo((int)UIString.TreasureDiamondAD);

				if(lbRightad)
				{
					lbRightad.text = strAd;
				}
				if(lbUnitDiamondCount && !bFreeDiamond)
				{
					lbUnitDiamondCount.text = string.Format("{0}", dData.UnitPrice);
				}
				if(lbWholesellDiamondCount)
				{
					lbWholesellDiamondCount.text = string.Format("{0}", dData.WholesalePrice);
				}
			}
		}

		/// <summary>
		/// On each tick with startTime still above zero, the label reads the timer's timeString
		/// followed by a localized suffix. When it reaches zero, the free flag is set, the label is
		/// hidden and the unit label shows the free-draw text.
		/// </summary>
		void _UpdateCoinShowTime()
		{
			if(mCoinTimer != null)
			{
				if(mCoinTimer.startTime > 0)
				{
					if(lbCoinFreeTimeDown != null)
					{
					    lbCoinFreeTimeDown.text = string.Format("{0}{1}", mCoinTimer.timeString, UIHelper.getString(379));
				    }
				}
				else
				{
					bFreeCoin = true;

					if(lbCoinFreeTimeDown != null)
					{
						NGUITools.SetActive(lbCoinFreeTimeDown.cachedGameObject, false);

						lbUnitCoinCount.text = UIStringHelper.GetUIStringInfo((int)UIString.TreasureFreeExcavate);
					}
				}
			}
		}

		void DefaultShowDiamondTime()
		{
			// Fixed placeholder text, shown until the server's free-time reply starts the real
			// countdown.
			string strTime = "00:01:00";

			if(lbDiamondFreeTimeDown != null)
			{
			    lbDiamondFreeTimeDown.text = string.Format("{0}{1}", strTime, UIHelper.getString(379));
            }
		}

		/// <summary>
		/// Mirrors _UpdateCoinShowTime for the diamond timer and labels.
		/// </summary>
		void _UpdateDiamondShowTime()
		{
			if(mDiamondTimer != null)
			{
				if(mDiamondTimer.startTime > 0)
				{
					if(lbDiamondFreeTimeDown != null)
					{
					    lbDiamondFreeTimeDown.text = string.Format("{0}{1}", mDiamondTimer.timeString, UIHelper.getString(379));
						}
				}
				else
				{
					bFreeDiamond = true;

					NGUITools.SetActive(lbDiamondFreeTimeDown.cachedGameObject, false);

					lbUnitDiamondCount.text = UIStringHelper.GetUIStringInfo((int)UIString.TreasureFreeExcavate);
				}
			}
		}
	}
}
