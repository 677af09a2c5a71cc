/*
 * Shows the hero-select countdown as a stopwatch label and a filled sprite. OnEnable subscribes to
 * the time manager's current time, total time and final-countdown event, and OnDisable removes all
 * three. The fill is current time over total time. The bar is reset to white on each enable and
 * turns green at the final countdown.
 */
namespace selneRo.Project.UIScript
{
	using UnityEngine;
	using selneRo.Project.Assets.Scripts.Utility;
	using GameLogic.UILogic;
	using Object = UnityEngine.Object;
    using selneRo.GameLogic.GameHallLogic.SelectHero;
	using UnityEngine.Events;
	using cybeZo;

    public class Sel_Timer : MonoBehaviour
    {
		/// <summary>
		/// Floor for mMaxTime so the fill never divides by zero: a total of 0 becomes 0.1.
		/// </summary>
		const float MaxDefault = 0.1f;

    	public UILabel lbTime = null;
        public UISprite filledSprite = null;

		float mCurTime;
		/// <summary>
		/// Stays at 1 until a total time arrives.
		/// </summary>
		float mMaxTime = 1f;

        void Awake()
        {
            XDataSel_Timer pXDataSel_Timer = GetComponent<XDataSel_Timer>();
            if (null != pXDataSel_Timer)
            {
                this.enabled = pXDataSel_Timer.enabled;
				this.lbTime = pXDataSel_Timer.lbTime;
                this.filledSprite = pXDataSel_Timer.filledSprite;
            }
        }

		void OnEnable()
		{
			SetProgressBarColor(false);
			TSingleton<SelectHeroSystem>.GetInstance().TimeMgr.CurTime.AddListener(OnTimeChanged);
			TSingleton<SelectHeroSystem>.GetInstance().TimeMgr.CurTotalTime.AddListener(OnTotalTimeChanged);
			TSingleton<SelectHeroSystem>.GetInstance().TimeMgr.OnFinalCountDown += OnRunFinalCountdown;
		}

		void OnDisable()
		{
			TSingleton<SelectHeroSystem>.GetInstance().TimeMgr.OnFinalCountDown -= OnRunFinalCountdown;
			TSingleton<SelectHeroSystem>.GetInstance().TimeMgr.CurTotalTime.RemoveListener(OnTotalTimeChanged);
			TSingleton<SelectHeroSystem>.GetInstance().TimeMgr.CurTime.RemoveListener(OnTimeChanged);
		}

		void OnTimeChanged(float cur, float last)
		{
			mCurTime = cur;
			ShowTimeLabel();
			ShowTimeCircle();
		}

		void OnTotalTimeChanged(float cur, float last)
		{
			// With a total of 30 and a current time of 15, the fill is 15 / 30 = 0.5.
			mMaxTime = Mathf.Max(cur, MaxDefault);
			ShowTimeCircle();
		}

		void ShowTimeLabel()
		{
			if (lbTime)
			{
				// Seconds become milliseconds for the formatter, so 12.5 becomes 12500.
				lbTime.text = TimerFun.getStopwatchString(mCurTime * 1000);
			}
		}

		void ShowTimeCircle()
		{
			if (filledSprite)
			{
				filledSprite.fillAmount = mCurTime / mMaxTime;
			}
		}

		void OnRunFinalCountdown()
		{
			SetProgressBarColor(true);
		}

		/// <summary>
		/// True here means the final countdown has started, not a player's ready state.
		/// </summary>
		void SetProgressBarColor(bool readyState)
		{
			if(null == filledSprite)
			{
				return;
			}

			if(readyState)
			{
				filledSprite.color = Color.green;
			}
			else
			{
				filledSprite.color = Color.white;
			}
		}
    }
}
