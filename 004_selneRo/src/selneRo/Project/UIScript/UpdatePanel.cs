/*
 * Shows progress while the game installs, checks for updates or downloads resource updates, with a
 * rotating tip line underneath. Callers choose a phase through ShowInstall, ShowUpdate,
 * ShowCheckUpdate or ShowLoadConfig; each one resets some of the shared timers and flags and opens
 * the panel if it is hidden. While m_bIsProcess is set, Update raises a displayed percentage by
 * one per frame toward a target that blends a random head start with GameUpdateSystem's real
 * download rate, and records the time it reaches 100. Callers then poll CanHide or
 * CanHideCheckUpdate, which turn true only after a short delay. A coroutine started in Awake
 * cycles the tips with a fade every six seconds.
 */
namespace selneRo.Project.UIScript
{
    using UnityEngine;

    using System;
    using System.Collections.Generic;
    using selneRo.DataManager.Tips;
    using Assets.Scripts.UIDataManager;
    using selneRo.DataManager.UIString;
    using selneRo.DataManager;
    using selneRo.GameLogic.Others;

	public class UpdatePanel : NGUIBasePanel
	{
        #region 成员变量

        /// <summary>
        /// Tips category ID passed to TipsDataManager in _Init to fetch the tips shown on this
        /// panel.
        /// </summary>
        private const int LOGIN_UPDATETYPE = 14;
        private string m_strText = string.Empty;
        private Animation m_loadingAni = null;
        private GameObject m_objLoadingFlag = null;
        private GameObject m_objLoadingPoint = null;
        private UILabel m_lbText = null;
		private UILabel m_labTips;
		private UISlider m_sliderUpdate;
		private List<TipsData> TipsList;

        private bool m_bIsProcess = false;
        private float m_fTimeUpdateBeg = 0f;
        private float m_fTimeCheckUpdate = 0f;
        private float m_fTimeBegShowProcess = 0f;
        /// <summary>
        /// Zero means 100% has not been reached in the current run; canEndProcess relies on this.
        /// </summary>
        private float m_fTimeEndShowProcess = 0f;//用于计算最后需要显示的时间

        /// <summary>
        /// Displayed percentage, 0 to 100, raised by one per frame in Update. m_nRandProcess is the
        /// random head start the bar heads for before any real progress arrives.
        /// </summary>
        private int m_nRateVirtual = 0;
        private int m_nRandProcess = 0;

        /// <summary>
        /// Fade state shared by ShowTips and SwitchTipsAlpha: Alpha1 while fading out, Alpha0 while
        /// fading back in, Normal when idle.
        /// </summary>
        private TipsState tipsAlphaState;

        private enum TipsState
        {
            Normal,
            Alpha0,
            Alpha1,            
        };

        #endregion 成员变量

        #region 公开接口
       

        /// <summary>
        /// 显示安装
        /// </summary>
        public void ShowInstall()
        {
            // Random.Range with int arguments excludes the upper bound, so the head start is 40 to
            // 59 percent.
            m_nRandProcess = 40 + UnityEngine.Random.Range(0, 20);
            m_nRateVirtual = 0;
            m_fTimeEndShowProcess = 0f;

            m_bIsProcess = true;
            m_objLoadingFlag.SetActive(false);
            m_objLoadingPoint.SetActive(true);

            m_strText = UIHelper.getString(342);

            m_lbText.text = m_strText + "(" + m_nRateVirtual + "%)";
            m_sliderUpdate.value = m_nRateVirtual / 100.0f;

            // The progress dot's x is set to the label's x plus half its width, so the dot follows
            // the label as its text grows.
            float fPosX = m_lbText.transform.position.x + m_lbText.width / 2;
            m_objLoadingPoint.transform.localPosition = new Vector3(fPosX, m_objLoadingPoint.transform.localPosition.y, m_objLoadingPoint.transform.localPosition.z);

            m_loadingAni.Play("UpdateAnimation");

            if (IsActive == false)
            {
                Show();
            }
        }

        /// <summary>
        /// 显示更新
        /// </summary>
        /// <param name="bContinue">是否是预更新至更新之间的间隔</param>
        public void ShowUpdate(bool bContinue)
        {
            // When bContinue is true, the percentage and head start carry over, so the bar does
            // not drop back to 0 between the pre-update and the update.
            if (bContinue == false)
            {
                m_nRandProcess = 40 + UnityEngine.Random.Range(0, 20);
                m_nRateVirtual = 0;
            }
            m_fTimeEndShowProcess = 0f;
            // Starts the one-second delay that canStartProcess checks before the percentage begins
            // to climb.
            m_fTimeBegShowProcess = Time.time;

            m_bIsProcess = true;
            m_objLoadingFlag.SetActive(false);
            m_objLoadingPoint.SetActive(true);

            UIStringData uiStringData = null;
            // If the string lookup fails, m_strText keeps the text set earlier.
            if (UIStringDataManager.GetInstance().GetData((int)UIString.STR_38, ref uiStringData))
            {
                m_strText = uiStringData.Content;
            }
            
            m_lbText.text = m_strText + "(" + m_nRateVirtual + "%)";
            if (m_sliderUpdate != null)
            {
                m_sliderUpdate.value = m_nRateVirtual / 100.0f;
            }
            m_fTimeUpdateBeg = Time.time;

            float fPosX = m_lbText.transform.position.x + m_lbText.width / 2;
            m_objLoadingPoint.transform.localPosition = new Vector3(fPosX, m_objLoadingPoint.transform.localPosition.y, m_objLoadingPoint.transform.localPosition.z);

            m_loadingAni.Play("UpdateAnimation");

            if (IsActive == false)
            {
                Show();
            }            
        }

        //请求资源更新地址
        public void ShowCheckUpdate()
        {            
            // Stops Update from advancing the percentage and swaps the progress dot for the
            // loading image.
            m_bIsProcess = false;
            m_fTimeEndShowProcess = 0f;
            m_objLoadingFlag.SetActive(true);
            m_objLoadingPoint.SetActive(false);

            UIStringData uiStringData = null;
            if (UIStringDataManager.GetInstance().GetData((int)UIString.STR_37, ref uiStringData))
            {
                m_strText = uiStringData.Content;
            }
            
            // CanHideCheckUpdate measures its half-second minimum from this time.
            m_fTimeCheckUpdate = Time.time;

            if (IsActive == false)
            {
                Show();
            }
        }

        //加载配置脚本
        public void ShowLoadConfig()
        {
            // Only the stored text and visibility change here; the progress state stays as it was.
            m_strText = UIHelper.getString(343);

            if (IsActive == false)
            {
                Show();
            }
        }

        #endregion 公开接口

        #region 继承于MonoBehaviour

        protected override void Awake()
	    {
	        base.Awake();
            _Init();        
	    }

        #endregion 继承于MonoBehaviour

        #region 重载

		public override void Show()
		{
			base.Show();
		}

		/// <summary>
		/// Always reports success after hiding.
		/// </summary>
		public override bool Hide()
		{
            base.Hide();
            return true;
		}

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        #endregion 重载

        #region 消息处理
        private void Update()
        {
            // Any active LoadingPanel is hidden every frame so it does not show at the same time
            // as this panel.
            if (PlayerUIManager.UIManager.Instance.GetPanelWithType<LoadingPanel>())
                if (PlayerUIManager.UIManager.Instance.GetPanelWithType<LoadingPanel>().IsActive)
                {
                    PlayerUIManager.UIManager.Instance.GetPanel<LoadingPanel>().Hide();
                }

            if (m_bIsProcess)
            {
                int nRateClient = global::Assets.GameScripts.Others.GameUpdateSystem.instance.DownLoadRate;

                // The target is the head start plus the real rate scaled into the remaining range,
                // in integer math. With a head start of 50 and a real rate of 40, the target is 50
                // + 40*50/100 = 70, so the bar reaches 70 while the download is at 40. At a real
                // rate of 100 the target is 100. The second test stops the bar from falling behind
                // the real rate.
                if (m_nRateVirtual < m_nRandProcess + nRateClient * (100 - m_nRandProcess) / 100 || m_nRateVirtual < nRateClient)
                {
                    if (canStartProcess() && m_nRateVirtual < 100)
                    {
                        m_nRateVirtual++;

                        // The percentage only rises by one and is capped at 100, so this time is
                        // stamped once per run; CanHide reports true one second later.
                        if (m_nRateVirtual == 100)
                        {
                            m_fTimeEndShowProcess = Time.time;
                        }

                        m_lbText.text = m_strText + "(" + m_nRateVirtual + "%)";
                        if (m_sliderUpdate != null)
                        {
                            m_sliderUpdate.value = m_nRateVirtual / 100.0f;
                        }

                        float fPosX = m_lbText.transform.position.x + m_lbText.width / 2;
                        // The dot is moved and its animation restarted only when the label's width
                        // has changed the target x.
                        if (m_objLoadingPoint.transform.localPosition.x != fPosX)
                        {
                            m_objLoadingPoint.transform.localPosition = new Vector3(fPosX, m_objLoadingPoint.transform.localPosition.y, m_objLoadingPoint.transform.localPosition.z);

                            m_loadingAni.Play("UpdateAnimation");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each pass shows tip idx/4 for six seconds, then starts a fade and adds 4 to idx, so tips
        /// advance by one per pass. Once idx/4 is past the last tip, idx resets to 0 and the label
        /// keeps its current text for that pass. An empty list never changes the label.
        /// </summary>
        System.Collections.IEnumerator ShowTips()
        {
            int idx = 0;
            while (true)
            {
                int tipsValue = idx / 4;
                if(TipsList.Count-1 >= tipsValue)
                {
                    if(m_labTips)
                    m_labTips.text = TipsList[tipsValue].Content;
                }
                else
                {
                    idx = 0;
                }                
                yield return new WaitForSeconds(6);
                tipsAlphaState = TipsState.Alpha1;
                StartCoroutine(SwitchTipsAlpha(m_labTips,0.02f));
                idx+=4;
            }
            
        }

        /// <summary>
        /// The parameter shadows the field of the same name. Each step waits time seconds and moves
        /// alpha by time*10; with 0.02 that is 0.2 per step, about five steps out and five back in.
        /// The fade-in loop runs only if the fade-out loop ended in Alpha0.
        /// </summary>
        System.Collections.IEnumerator SwitchTipsAlpha(UILabel m_labTips,float time)
        {
            while (m_labTips.alpha > 0 && tipsAlphaState == TipsState.Alpha1)
            {
                yield return new WaitForSeconds(time);
                m_labTips.alpha -= time * 10;
                if(m_labTips.alpha<=0)
                {
                    tipsAlphaState = TipsState.Alpha0;
                }
            }
            while (m_labTips.alpha < 1 && tipsAlphaState == TipsState.Alpha0)
            {
                yield return new WaitForSeconds(time);
                m_labTips.alpha += time * 10;
                if (m_labTips.alpha >= 1)
                {
                    tipsAlphaState = TipsState.Normal;
                }
            }
        }

        #endregion 消息处理

        #region 属性

        /// <summary>
        /// 能不能关闭更新面板
        /// </summary>
        /// <returns></returns>
        public bool CanHide()
        {
            // True once the percentage has reached 100 and more than a second has passed since
            // then.
            return canEndProcess();
        }

        //请求资源更新地址
        public bool CanHideCheckUpdate()
        {
            float fTimeCurrent = Time.time;
            // Keeps the check-update state on screen for at least half a second after
            // ShowCheckUpdate.
            if (fTimeCurrent - m_fTimeCheckUpdate > 0.5)
            {
                return true;
            }

            return false;
        }

        #endregion 属性

        #region 辅助方法

        private bool canStartProcess()
        {
            float fTimeCurrent = Time.time;
            if (fTimeCurrent - m_fTimeBegShowProcess > 1)
            {
                return true;
            }

            return false;
        }

        private bool canEndProcess()
        {
            // A zero stamp means 100% has not been reached yet. ShowInstall, ShowUpdate and
            // ShowCheckUpdate reset it to zero, so CanHide stays false until the new run finishes.
            if (m_fTimeEndShowProcess != 0 && Time.time - m_fTimeEndShowProcess > 1)
            {
                return true;
            }

            return false;
        }

        private void _Init()
        {
            var thisTrans = transform;

            m_objLoadingFlag = thisTrans.Find("Loading_img").gameObject;
            m_objLoadingPoint = thisTrans.Find("Loading").gameObject;
            m_lbText = thisTrans.Find("Update_Label").GetComponent<UILabel>();
			// The tips label is optional: ShowTips is started only if this label is found.
			m_labTips = GetComponent<UILabel>("Update_LabelTips");

			// The first UISlider among the children. Update and ShowUpdate check it for null
			// before writing to it.
			m_sliderUpdate = thisTrans.GetComponentInChildren<UISlider>();

			m_loadingAni = m_objLoadingPoint.animation;
			m_strText = UIHelper.getString(342);
            TipsList = TipsDataManager.GetInstance().GetTipsListByTypeID(LOGIN_UPDATETYPE);
            tipsAlphaState = TipsState.Normal;
            if(m_labTips)
            StartCoroutine(ShowTips());
        }

        #endregion 辅助方法
    }

}
