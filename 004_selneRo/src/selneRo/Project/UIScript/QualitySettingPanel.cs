/*
 * Runs the graphics quality settings panel and also an account-binding section. Awake loads the
 * stored model, effect and scene quality and the resolution scale through SystemSettingManager,
 * lowering HIGH to MIDDLE when UserData reports no HD support. Each OnEnable starts InitShow. On
 * the first show it waits for the end of the frame, finds or adds the selector controllers listed
 * by XDataQualitySettingPanel and runs _Init. It then pushes the stored values into the selectors.
 * OnDisable reads the selectors back, applies them to QualityManager and saves them. The login and
 * logout buttons go through ThirdPtfMgr, and logging out reloads language data and fonts.
 */
using UnityEngine;
using System.Collections;
using cybeZo;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.Others.GemSystem;
using selneRo.Project.Assets.Scripts.DataManager;
using PlayerUIManager;

namespace selneRo.Project.UIScript
{
	public class QualitySettingPanel : NGUIBasePanel
	{
		/// <summary>
		/// Set by _Init. It limits the controller lookup and setup in InitShow to the first show.
		/// </summary>
		private bool mInit = false;
		
		/// <summary>
		/// Overall quality selector. Its choice is saved as model quality, and also as effect and
		/// scene quality when those rows are missing.
		/// </summary>
		private SettingEffectController mQualityController = null;
		private SettingScreenSolutionController mResolutionController=null;
		private SettingEffectController mEffectController = null;
		private SettingEffectController mSceneController = null;
		private SettingEffectController mModelController = null;
		
		/// <summary>
		/// These values are loaded in _ReadSetting, refreshed from the controllers in _SaveSetting,
		/// and shown again on each enable.
		/// </summary>
		public SetterEnum modelQuality {get;private set;}
		public SetterEnum effectQuality {get;private set;}
		public SetterEnum sceneQuality  {get;private set;}
		
		public SetterEnum resolutionScale  {get;private set;}

		protected override void Awake()
		{
			base.Awake();
			
			_ReadSetting();
		}
		
		private void OnEnable()
		{
			// Unity refuses to start a coroutine on an inactive GameObject, so the start is
			// guarded by the object's own active flag.
			if (gameObject.activeSelf)
			{
				//协程用于更新切换按钮状态
				StartCoroutine("InitShow");
			}
		}
		
		private IEnumerator InitShow()
		{
			if (!mInit)
			{
				yield return new WaitForEndOfFrame();
				
				var xData = GetComponent<XDataQualitySettingPanel>();
				if (xData != null)
				{
					enabled = xData.enabled;
					// qualitySetting is used without a presence check, so the config must assign
					// it. The resolution, effect, scene and model rows are optional.
					mQualityController = xData.qualitySetting.gameObject.GetComponent<SettingEffectController>();
					if(mQualityController==null)
					{
						mQualityController=xData.qualitySetting.gameObject.AddComponent<SettingEffectController>();
					}
					// Through this callback, a change of the overall level is passed on to the
					// effect, scene and model rows by QulityCallBack.
					mQualityController.clickCallBack=new SettingEffectController.CallBack(QulityCallBack);
					
					//不支持高品质则禁用
					if (!TSingleton<UserData>.GetInstance().HDEnable)
					{
						mQualityController.DisableLevel(SetterEnum.HIGH,true);
					}
					else
					{
						mQualityController.DisableLevel(SetterEnum.HIGH,false);
					}
					
					
					
					if(xData.ResolutionSetting)
					{
						mResolutionController= xData.ResolutionSetting.gameObject.GetComponent<SettingScreenSolutionController>();
						if(mResolutionController==null)
						{
							mResolutionController=xData.ResolutionSetting.gameObject.AddComponent<SettingScreenSolutionController>();
						}
					}

					
					if (xData.effectSetting)
					{
						mEffectController = xData.effectSetting.gameObject.GetComponent<SettingEffectController>();
						if (mEffectController == null)
						{
							mEffectController = xData.effectSetting.gameObject.AddComponent<SettingEffectController>();
						}
						
						// The detail rows only display a value. Clicks on them are turned off, and
						// they change only through QulityCallBack or _InitWhenShow.
						mEffectController.clickEnable = false;
					}
					
					if (xData.sceneSetting)
					{
						mSceneController = xData.sceneSetting.gameObject.GetComponent<SettingEffectController>();
						if (mSceneController == null)
						{
							mSceneController = xData.sceneSetting.gameObject.AddComponent<SettingEffectController>();
						}
						
						mSceneController.clickEnable = false;
					}
					
					if (xData.modelSetting)
					{
						mModelController = xData.modelSetting.gameObject.GetComponent<SettingEffectController>();
						if (mModelController == null)
						{
							mModelController = xData.modelSetting.gameObject.AddComponent<SettingEffectController>();
						}
						
						mModelController.clickEnable = false;
					}
				}
				
				// This runs even when xData is missing, so mInit still becomes true and the
				// refresh below runs with whatever controllers exist.
				_Init();
			}

			// This is not an else branch. On the first show, setup and refresh both run in the
			// same pass of the coroutine.
			if (mInit)
			{
				_InitWhenShow();
			}
		}
		
		private void OnDisable()
		{
			_SaveSetting();
		}
		
		private void _Init()
		{
			_InitComponent();
			_InitListener();
			
			mInit = true;
		}
		
		private void _InitComponent()
		{
			Transform tr = transform;

			initComponent();
		}

		private void _InitListener()
		{}
		
		/// <summary>
		/// The overall selector is shown modelQuality, because _SaveSetting stores that selector's
		/// choice as model quality. Each setter skips a controller that is null.
		/// </summary>
		private void _InitWhenShow()
		{
			_SetQuality(modelQuality);
			_SetEffectQuality(effectQuality);
			_SetSceneQuality(sceneQuality);
			_SetModelQuality(modelQuality);
			
			_SetResolution(resolutionScale);
		}
		
		/// <summary>
		/// Passes the level just picked on the overall selector to the three detail rows. Only
		/// mEffectController is tested, so the scene and model rows are expected whenever the
		/// effect row exists.
		/// </summary>
		public void QulityCallBack(SetterEnum effectQuality)
		{
			if(mEffectController)
			{
				mEffectController.UpdateInfoShow(effectQuality);
				mSceneController.UpdateInfoShow(effectQuality);
				mModelController.UpdateInfoShow(effectQuality);
			}
		}
		
		private void _SetQuality(SetterEnum quality)
		{
			if (mQualityController != null)
			{
				mQualityController.UpdateInfoShow(quality);
			}
		}
		
		private void _SetResolution(SetterEnum quality)
		{
			if (mResolutionController != null)
			{
				mResolutionController.UpdateInfoShow(quality);
			}
		}
		
		
		private void _SetEffectQuality(SetterEnum quality)
		{
			if (mEffectController != null)
			{
				mEffectController.UpdateInfoShow(quality);
			}
		}
		
		private void _SetSceneQuality(SetterEnum quality)
		{
			if (mSceneController != null)
			{
				mSceneController.UpdateInfoShow(quality);
			}
		}
		
		private void _SetModelQuality(SetterEnum quality)
		{
			if (mModelController != null)
			{
				mModelController.UpdateInfoShow(quality);
			}	
		}
		
		//支持高品质情况下读取设置，否则读取中等品质
		//先获取上一次退出时保存的设置
		private void _ReadSetting()
		{
			// Stored values come back as floats and are cast to SetterEnum, so they must be whole
			// numbers that match enum members.
			modelQuality = (SetterEnum) TSingleton<SystemSettingManager>.GetInstance().GetSettingValue(SettingDefine.ModelQuality);
			effectQuality = (SetterEnum) TSingleton<SystemSettingManager>.GetInstance().GetSettingValue(SettingDefine.EffectQuality);
			sceneQuality = (SetterEnum) TSingleton<SystemSettingManager>.GetInstance().GetSettingValue(SettingDefine.SceneQuality);
			
            // A stored scale below 1 is overwritten with 3 and saved before it is read. For
            // example, a stored 0 becomes 3, and resolutionScale is then (SetterEnum)3.
            if(TSingleton<SystemSettingManager>.GetInstance().GetSettingValue(SettingDefine.ScreenConsolutionScale)<1f)
            {
                TSingleton<SystemSettingManager>.GetInstance().SaveSetting(SettingDefine.ScreenConsolutionScale, 3f);
            }
            resolutionScale = (SetterEnum)TSingleton<SystemSettingManager>.GetInstance().GetSettingValue(SettingDefine.ScreenConsolutionScale);
			
			//质量设置
			if (!TSingleton<UserData>.GetInstance().HDEnable)
			{
				if (modelQuality == SetterEnum.HIGH)
				{
					modelQuality = SetterEnum.MIDDLE;
				}
				
				if (effectQuality == SetterEnum.HIGH)
				{
					effectQuality = SetterEnum.MIDDLE;
				}
				
				if (sceneQuality == SetterEnum.HIGH)
				{
					sceneQuality = SetterEnum.MIDDLE;
				}
			}
		}
		
		private void _SaveSetting()
		{
			if (mQualityController != null)
			{
				// The overall selector's current level becomes the model quality.
				modelQuality = mQualityController.CurrentEffectQuality;
				
				float level = TSingleton<SystemSettingManager>.GetInstance().GetSettingValue(SettingDefine.ModelQuality);
				
				if (level != (int) modelQuality)
				{
					byte lockFrame = (TSingleton<SystemSettingManager>.GetInstance().GetSettingValue(SettingDefine.LockFrame) == 1)?(byte)1:(byte)0;
					byte qualityLevel = (byte)(modelQuality);
					
				}
				
				// The level is applied to QualityManager and saved on every disable, whether or
				// not it changed since the last read.
				TSingleton<galvaTra.FX.QualityManager>.GetInstance().QualityModel = (galvaTra.FX.EffectQuality)modelQuality;
				TSingleton<SystemSettingManager>.GetInstance().SaveSetting(SettingDefine.ModelQuality, (int)modelQuality);
			}
			if(mResolutionController!=null)
			{
				// The resolution selector's level is saved as an int under ScreenConsolutionScale,
				// which _ReadSetting reads back on the next Awake.
				resolutionScale= mResolutionController.CurrentEffectQuality;
				TSingleton<SystemSettingManager>.GetInstance().SaveSetting(SettingDefine.ScreenConsolutionScale, (int)resolutionScale);
			}
			
			
            if (mEffectController != null)
			{
				effectQuality = mEffectController.CurrentEffectQuality;
				
				TSingleton<galvaTra.FX.QualityManager>.GetInstance().QualitySetter = (galvaTra.FX.EffectQuality)effectQuality;
				TSingleton<SystemSettingManager>.GetInstance().SaveSetting(SettingDefine.EffectQuality, (int)effectQuality);
			}
			else if (mQualityController != null)
			{
				// Without an effect row, effect quality falls back to the overall selector when
				// mQualityController is set.
				effectQuality = mQualityController.CurrentEffectQuality;
				
				TSingleton<galvaTra.FX.QualityManager>.GetInstance().QualitySetter = (galvaTra.FX.EffectQuality)effectQuality;
				TSingleton<SystemSettingManager>.GetInstance().SaveSetting(SettingDefine.EffectQuality, (int)effectQuality);
			}
			
			if (mSceneController != null)
			{
				sceneQuality = mSceneController.CurrentEffectQuality;
				
				TSingleton<galvaTra.FX.QualityManager>.GetInstance().QualityScene = (galvaTra.FX.EffectQuality)sceneQuality;
				TSingleton<SystemSettingManager>.GetInstance().SaveSetting(SettingDefine.SceneQuality, (int)sceneQuality);
			}
			else if (mQualityController != null)
			{
				// This is the same fallback as for effect quality: with no scene row, the overall
				// selector's level is used.
				sceneQuality = mQualityController.CurrentEffectQuality;
				
				TSingleton<galvaTra.FX.QualityManager>.GetInstance().QualityScene = (galvaTra.FX.EffectQuality)sceneQuality;
				TSingleton<SystemSettingManager>.GetInstance().SaveSetting(SettingDefine.SceneQuality, (int)sceneQuality);
			}
		}

        private void initComponent()
        {
            Transform tr = transform;
            
            // Both paths are dereferenced directly, so the "Google/Button_Landing" and
            // "Google/Button_Log" children must exist under this panel.
            loginBtn = tr.Find("Google/Button_Landing").gameObject;
            logoutBtn = tr.Find("Google/Button_Log").gameObject;

            // Assigning replaces any earlier handler, so this panel receives bind results only
            // while it is the most recently initialised one.
            ThirdPtfMgr.Instance.OnSDKAccountBind = new ThirdPtfMgr.NotifyHandler(OnAccountBind);

            var googleContainer = tr.Find("Google").gameObject;
            // The container is hidden first and shown again only for the four listed channel
            // types.
            if (googleContainer!=null)
                googleContainer.SetActive(false);

            if (ThirdPtfMgr.Instance.GetChannelType() == (int)ThirdPtfMgr.XSdkChannelType.Android_Google_Play
                || ThirdPtfMgr.Instance.GetChannelType() == (int)ThirdPtfMgr.XSdkChannelType.iOS_TW_JALVOTRA
                || ThirdPtfMgr.Instance.GetChannelType() == (int)ThirdPtfMgr.XSdkChannelType.iOS_JALVOTRA
                || ThirdPtfMgr.Instance.GetChannelType() == (int)ThirdPtfMgr.XSdkChannelType.iOS_JP_ValraVo)
            {
                if (googleContainer != null)
                    googleContainer.SetActive(true);
                if (loginBtn)
                    loginBtn.SetActive(!(PlayerPrefs.GetInt("is_gs", 0) == 1));
                if (logoutBtn)
                    logoutBtn.SetActive((PlayerPrefs.GetInt("is_gs", 0) == 1));
            }
            else
            {
                if (loginBtn)
                    loginBtn.SetActive(false);
                
                if (logoutBtn)
                    logoutBtn.SetActive(false);
            }



            // Click handlers are attached even when the buttons are hidden, so they are ready if a
            // later call to initComponent shows them.
            if (loginBtn)
                UIEventListener.Get(loginBtn).onClick = OnClickLogin;
            if (logoutBtn)
                UIEventListener.Get(logoutBtn).onClick = OnClickLogout;
        }

        private void OnClickLogin(GameObject go)
        {
            ThirdPtfMgr.Instance.AccountBind();
        }

        /// <summary>
        /// The result string is split on commas. isSuccess becomes false only when there are at
        /// least four fields and the third is exactly "need_bind". For example, "a,b,need_bind,c"
        /// stores the prefs and redraws the buttons, while "ok" or "a,b" goes to the logout path
        /// and reloads.
        /// </summary>
        private void OnAccountBind(string param)
        {
            Debug.Log("OnAccountBind");
            string[] content = param.Split(',');
            bool isSuccess = true;
            if (content.Length >= 4 && content[2] == "need_bind")
            {
                isSuccess = false;
            }

            if (isSuccess)
            {
                Debug.Log("not guest so relogin");
                OnClickLogout(null);
            }
            else
            {
                //绑定成功
                PlayerPrefs.SetInt("need_bind", 0);
                PlayerPrefs.SetInt("is_gs", 1);
                // This reruns initComponent, which reads "is_gs" again to swap the buttons and
                // registers the bind handler once more.
                _InitComponent();
            }
        }

        /// <summary>
        /// Waits t seconds of scaled game time, then hides LoadingGrayPanel.
        /// </summary>
        private IEnumerator DelayBjHideLoading(float t)
        {
            yield return new WaitForSeconds(t);
            UIManager.Instance.GetPanel<LoadingGrayPanel>("", true).Hide();
        }

        /// <summary>
        /// The loading panel stays visible while the language config reloads. Only after that
        /// finishes are the SDK language, title fonts and FontEn updated, the gem page list and
        /// drag item creator cleared, the loading panel hidden, RequestActivity raised and the
        /// remote manager disposed.
        /// </summary>
        public IEnumerator WaitReload()
        {
            UIManager.Instance.GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"], true).Show();
            yield return StartCoroutine(TSingleton<selneRo.Project.Assets.Scripts.DataManager.LanguageManager>.GetInstance().SynReLoadConfig());
            ThirdPtfMgr.Instance.SetLanguage(TSingleton<selneRo.Project.Assets.Scripts.DataManager.LanguageManager>.GetInstance().GetCurLanguageName());
            TitleFont.InitTitleFont();

            //set en font
            if (TSingleton<selneRo.Project.Assets.Scripts.DataManager.LanguageManager>.GetInstance().GetCurLanguageId() == 3)
            {
                GameObject FontGo = FS.LoadFromAssetBundle(null, "FontEn/brandon_reg") as GameObject;
                // If the asset fails to load, FontEn keeps whatever value it had before.
                if (FontGo != null)
                    UILabel.FontEn = FontGo.GetComponent<UIFont>();
            }
            else if (TSingleton<selneRo.Project.Assets.Scripts.DataManager.LanguageManager>.GetInstance().GetCurLanguageId() == 4)
            {
                GameObject FontGo = FS.LoadFromAssetBundle(null, "FontEn/ko") as GameObject;
                if (FontGo != null)
                    UILabel.FontEn = FontGo.GetComponent<UIFont>();
            }
            else
            {
                UILabel.FontEn = null;
            }
            TSingleton<GemSystem>.GetInstance().pageMgr.pageList.Clear();
            DragPanelItemCreator.Instance.Dispose();
            UIManager.Instance.GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"], true).Hide();
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.RequestActivity, null);
            TSingleton<selneRo.Project.Assets.Scripts.RemoteScript.RemoteManager>.GetInstance().Dispose();
            InitSwicthLanguageData();
        }

        private void InitSwicthLanguageData()
        {
        }

        private void OnClickLogout(GameObject go)
        {
            // StartCoroutine runs WaitReload up to its first yield, so the loading panel is shown
            // and the config reload has begun before GoogleLogOut is called. The reload runs on
            // this panel and stops if the panel is deactivated.
            StartCoroutine(WaitReload());

            ThirdPtfMgr.Instance.GoogleLogOut();

        }

        /// <summary>
        /// These are assigned again on every initComponent call, which replaces any value set in
        /// the inspector.
        /// </summary>
        public GameObject logoutBtn = null;
        public GameObject loginBtn = null;
	}
}
