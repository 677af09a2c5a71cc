/*
 * Runs a small panel with settings and logout buttons. Awake copies button references and the
 * enabled flag from an attached XDataBjPanel before base setup, then wires the buttons once.
 * Hiding is delayed by a coroutine when the panel has an Animation, and Show cancels that pending
 * hide. Logout reloads language configuration and fonts, resets several managers, re-reads
 * third-party clan data, and exits the SDK.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using cybeZo;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.GameLogic.Others.GemSystem;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.RemoteScript;

namespace selneRo.Project.UIScript
{
    public class BjPanel : NGUIBasePanel
    {
        public GameObject logoutBtn;
        public GameObject setBtn;

        bool _bInit = false;

        Animation mAnimation;
        protected override void Awake()
        {
            XDataBjPanel xdata = GetComponent<XDataBjPanel>();
            if (xdata != null)
            {
                // Values from XDataBjPanel override the inspector fields when that component
                // exists.
                enabled = xdata.enabled;

                logoutBtn = xdata.logoutBtn;
                setBtn = xdata.setBtn;
            }
            base.Awake();

            if (!_bInit)
            {
                _Init();
            }
        }

        //设置此界面UI
        public override void Show()
        {
            base.Show();
            if(gameObject.activeInHierarchy)
            {
                // Stopping all coroutines first cancels a pending _DelayHide from an earlier Hide.
                StopAllCoroutines();
                StartCoroutine("_InitWhenShow");
            }
        }

        IEnumerator _InitWhenShow()
        {
            // Before _Init has run it waits to the end of the frame, then always waits 0.1
            // seconds.
            if (!_bInit)
            {
                yield return new WaitForEndOfFrame();
            }

            yield return new WaitForSeconds(0.1f);

            if(mAnimation != null)
            {
            }

            yield break;
        }

        public override bool Hide()
        {
            // Also stops _InitWhenShow and any running WaitReload started on this panel.
            StopAllCoroutines();

            if (IsShow)
            {
            }

            StartCoroutine("_DelayHide");

            // Returns true at once; the base Hide happens later in _DelayHide.
            return true;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        IEnumerator _DelayHide()
        {
            if (mAnimation != null)
            {
                // The one-second wait applies only when the GameObject has an Animation.
                yield return new WaitForSeconds(1);
            }

            base.Hide();

            yield break;
        }
        private void _Init()
        {
            _InitComponent();

            _bInit = true;
        }

        void _InitComponent()
        {
            Transform t = transform;

            // Legacy animation shortcut; a null result skips the delay tied to mAnimation.
            mAnimation = t.animation;

            if (setBtn != null)
            {
                UIEventListener.Get(setBtn).onClick = OnClickSet;
            }

            if (logoutBtn != null)
            {
                UIEventListener.Get(logoutBtn).onClick = OnClickLogout;
            }
        }

        void OnClickSet(GameObject go)
        {
            ThirdPtfMgr.Instance.AfreecaTv_setclan();
        }

        IEnumerator DelayBjHideLoading(float t)
        {
            yield return new WaitForSeconds(t);
            PlayerUIManager.UIManager.Instance.GetPanel<LoadingGrayPanel>(string.Empty, true).Hide();
        }
        public IEnumerator WaitReload()
        {
            PlayerUIManager.UIManager.Instance.GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"], true).Show();

            //切换语言，请注意，切换语言会有资源破坏，注意加载资源顺序
            yield return StartCoroutine( LanguageManager.GetInstance().SynReLoadConfig());
            // Set only after the configuration reload finishes, so the current language name is
            // already the new one.
            ThirdPtfMgr.Instance.SetLanguage(LanguageManager.GetInstance().GetCurLanguageName());

            TitleFont.InitTitleFont();

            // Japanese picks one font bundle, Korean another, and other languages clear
            // UILabel.FontEn; a missing bundle leaves the previous font in place.
            if (LanguageManager.GetInstance().GetCurLanguageId() == (int)ELang.jp)//日文字体
            {
                GameObject FontGo = FS.LoadFromAssetBundle(null, "FontEn/brandon_reg") as GameObject;
                if (FontGo != null)
                {
                    UILabel.FontEn = FontGo.GetComponent<UIFont>();
                }
            }
            else if (LanguageManager.GetInstance().GetCurLanguageId() == (int)ELang.kr)//韩文字体
            {
                GameObject FontGo = FS.LoadFromAssetBundle(null, "FontEn/ko") as GameObject;
                if (FontGo != null)
                {
                    UILabel.FontEn = FontGo.GetComponent<UIFont>();
                }
            }
            else
            {
                UILabel.FontEn = null;
            }

            //重新加载外部文件
            DragPanelItemCreator.Instance.Dispose();

            // The loading panel is hidden before the reload event and the manager disposals, which
            // run in the same frame.
            PlayerUIManager.UIManager.Instance.GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"], true).Hide();
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.LogicEvent_ReloadScriptTable, null);
            RemoteManager.GetInstance().Dispose();
            GemSystem.GetInstance().Dispose();

            InitSwicthLanguageData(); 
        }

        /// <summary>
        /// 初始化切语言会重置的数据(Afreeca)
        /// </summary>
        void InitSwicthLanguageData()
        {
            //初始化afreetv的数据
            AfreecaMgr.GetInstance().enabled = ThirdPtfMgr.Instance.GetChannelType() == 1205;
            // Clan name and head are read from the third-party manager's fields and passed to
            // InitMyAfreecaInfo.
            string classname = ThirdPtfMgr.Instance.s_AfreecaTv_ClanName;
            string clanhead = ThirdPtfMgr.Instance.s_AfreecaTv_clanhead;
            AfreecaMgr.GetInstance().InitMyAfreecaInfo(classname, clanhead);
        }

        void OnClickLogout(GameObject go)
        {
            // StartCoroutine runs WaitReload up to its first yield, so ExitSDK is called while the
            // language reload is still pending.
            StartCoroutine(WaitReload());

            ThirdPtfMgr.Instance.ExitSDK();
        }
    }
}
