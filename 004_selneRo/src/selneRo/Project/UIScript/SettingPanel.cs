/*
 * Settings panel with account-bind and logout handlers. Awake runs _Init once, guarded by _bInit.
 * OnAccountBind reads a comma-separated result. A successful bind logs out, which starts
 * WaitReload and then signs out of Google. WaitReload reloads config behind a loading panel, picks
 * a font by language id, disposes the drag-item cache and RemoteManager, and raises
 * SystemChangeLanguageSuccess.
 */
namespace selneRo.Project.UIScript 
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.Events;
    using selneRo.GameLogic.UILogic;
	using selneRo.Project.Assets.Scripts.DataManager;
    using selneRo.Project.Assets.Scripts.RemoteScript;
	
	public class SettingPanel : NGUIBasePanel
	{
        private bool _bInit;

		#region MonoBehaviour  function

		protected override void Awake()
		{
            base.Awake();
            // The _bInit flag keeps _Init from running again if Awake is called a second time.
            if (!_bInit)
            {
                _Init();
            }
		}

        private void _Init()
        {
            _InitComponent();
            _bInit = true;
        }

        private void _InitComponent()
        {
        }

		#endregion

        #region 点击处理
        /// <summary>
        /// 点击Login按钮
        /// </summary>
        /// <param name="go"></param>
        void OnClickLogin(GameObject go)
        {
            ThirdPtfMgr.Instance.AccountBind();
        }

        void OnAccountBind(string param)
        {
            Debug.Log("OnAccountBind");
            string[] parma_arry = param.Split(',');
            bool is_Success = true;
            // The bind counts as failed only when there are at least four fields and the third is
            // exactly "need_bind". So "a,b,need_bind,c" fails, but "a,b,need_bind" is treated as a
            // success.
            if (parma_arry.Length >= 4 && parma_arry[2] == "need_bind")
            {
                is_Success = false;
            }
            if (is_Success)
            {
                Debug.Log("not guest so relogin");
                OnClickLogout(null);
            }
            else
            {
                // On a failed bind, need_bind is stored as 0 and is_gs as 1, and the components
                // are initialised again.
                PlayerPrefs.SetInt("need_bind", 0);
                PlayerPrefs.SetInt("is_gs", 1);
                _InitComponent();
            }
        }

        private IEnumerator DelayBjHideLoading(float t)
        {
            yield return new WaitForSeconds(t);
            PlayerUIManager.UIManager.Instance.GetPanel<LoadingGrayPanel>(string.Empty, true).Hide();
        }

        public IEnumerator WaitReload()
        {
            GameObject FontGo;
            PlayerUIManager.UIManager.Instance.GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"], true).Show();
            //reload  all  configUI
            yield return StartCoroutine(LanguageManager.GetInstance().SynReLoadConfig());

            ThirdPtfMgr.Instance.SetLanguage(LanguageManager.GetInstance().GetCurLanguageName());
            // 设置标题字体/使标题隐藏或显示/修改按钮文字位置.
            TitleFont.InitTitleFont();

            // Language id 3 loads the brandon_reg font and id 4 loads the ko font, on every
            // reload. Any other id clears UILabel.FontEn.
            if (LanguageManager.GetInstance().GetCurLanguageId() == 3)
            {
                FontGo = (GameObject)cybeZo.FS.LoadFromAssetBundle(null, "FontEn/brandon_reg");
                if (FontGo != null)
                {
                    UILabel.FontEn = FontGo.GetComponent<UIFont>();
                }
            }
            else if (LanguageManager.GetInstance().GetCurLanguageId() == 4)
            {
                FontGo = (GameObject)cybeZo.FS.LoadFromAssetBundle(null, "FontEn/ko");
                if (FontGo != null)
                {
                    UILabel.FontEn = FontGo.GetComponent<UIFont>();
                }
            }
            else
            {
                UILabel.FontEn = null;
            }
            DragPanelItemCreator.Instance.Dispose();
            // The loading panel is hidden before the success event is raised and RemoteManager is
            // disposed.
            PlayerUIManager.UIManager.Instance.GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"], true).Hide();
            cybeZo.TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.SystemChangeLanguageSuccess, null);
            cybeZo.TSingleton<RemoteManager>.GetInstance().Dispose();

            InitSwicthLanguageData();
        }

        /// <summary>
        /// 用于切换语言时重新初始化语言数据
        /// </summary>
        private void InitSwicthLanguageData()
        {
        }

        /// <summary>
        /// 点击切换帐号按钮
        /// </summary>
        /// <param name="go"></param>
        void OnClickLogout(GameObject go)
        {
            // StartCoroutine runs WaitReload up to its first yield, so the loading panel is
            // already shown when GoogleLogOut is called. The reload keeps going on later frames.
            StartCoroutine(WaitReload());
            ThirdPtfMgr.Instance.GoogleLogOut();
        }
        #endregion
    }
}
