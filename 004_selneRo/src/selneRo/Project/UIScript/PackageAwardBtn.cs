/*
 * Drives the hall's package button. It shows a red point while a package reward can be claimed or
 * a new activity exists, switches to the Package state on click, and plays an attention animation.
 * Awake subscribes to game-state changes and LoginFinished. The first change into Hall
 * unsubscribes, registers the package and config listeners, and requests the activity config and
 * state. The first LoginFinished of the process starts a HallActivityPanelCtrl, and later ones may
 * show a one-time gem prompt; two static flags carry this across button instances.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.GameLogic.Others.PackageSystem;
using selneRo.GameLogic.ConfigFile;
using cybeZo;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Helper;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.UIDataManager;
using galvaTra.Audio;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.Others.GemSystem;

namespace selneRo.Project.UIScript
{
    // 礼包按钮
    public class PackageAwardBtn : MonoBehaviour
    {
        public GameObject objPackageRedPoint;

        #region 充值领礼包
        int chargeAwardNum = 0;
        bool bFirstChargeAward = false;
        bool bAccuChargeAward = false;
        #endregion
        GameObject trailObj;//背后扫光

        bool mHasInitEvent;

        string mActiveActivityAnim = "ActivitiesPackageAnimation";

        /// <summary>
        /// Static, so only the first LoginFinished in the whole process creates the activity panel
        /// controller, even if this button is destroyed and recreated.
        /// </summary>
        static bool mIsFirstLogin = true;

        /// <summary>
        /// Static, so the gem slot prompt appears at most once per process.
        /// </summary>
        static bool mGemAutoOpenSlot = false;

        int mActiveAudioID;

        HallActivityPanelCtrl mActivituyPanelCtrl;

        Animation mAnimation;

        void Awake()
        {
            var xui = GetComponent<XDataPackageAwardBtn>();
            if (xui != null)
            {
                enabled = xui.enabled;
                objPackageRedPoint = xui.objPackageRedPoint;
                mActiveAudioID = xui.activeAudioID;
                trailObj = xui.trailObj;
            }

            TSingleton<GameStateManager>.GetInstance().CurrentStateNotifier.AddListener(_OnGameStateChanged);

            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.LoginFinished, OnNotifyLoginFinished);
        }

        /// <summary>
        /// Removes itself on the first Hall state, so the setup below runs once per instance;
        /// InitEvent also guards with mHasInitEvent.
        /// </summary>
        private void _OnGameStateChanged(GameState cur, GameState last)
        {
            if (cur == GameState.Hall)
            {
                TSingleton<GameStateManager>.GetInstance().CurrentStateNotifier.RemoveListener(_OnGameStateChanged);

                InitEvent();
                Init();
            }
        }

        void Init()
        {
            InitComponent();
            TSingleton<ServerConfigFileManager>.GetInstance().activityConfigMgr.RequestActivityConfig();
            TSingleton<PackageSystem>.GetInstance().operatorActivityMgr.RequestUpdateActivityState();
        }

        /// <summary>
        /// mAnimation stays null if this object has no legacy Animation component, and
        /// ActiveActivity then does nothing.
        /// </summary>
        void InitComponent()
        {
            var tr = transform;
            var containerTr = tr;
            if (containerTr)
            {
                mAnimation = containerTr.animation;
            }
        }

        void InitEvent()
        {
            if (mHasInitEvent)
            {
                return;
            }
            mHasInitEvent = true;

            TSingleton<PackageSystem>.GetInstance().hasGotWarn.AddListener(OnChangePackageCanGetState);
            TSingleton<ServerConfigFileManager>.GetInstance().onLoadFileFinished += OnLoadFileFineshed;
            TSingleton<ServerConfigFileManager>.GetInstance().activityConfigMgr.activityState.haveNewNotifier.AddListener(OnHaveNewActivity);
        }

        /// <summary>
        /// Runs from OnDestroy whether or not InitEvent ran. It also stops the activity panel
        /// controller that the first login created.
        /// </summary>
        void RemoveEvent()
        {
            TSingleton<PackageSystem>.GetInstance().hasGotWarn.RemoveListener(OnChangePackageCanGetState);
            TSingleton<ServerConfigFileManager>.GetInstance().onLoadFileFinished -= OnLoadFileFineshed;
            TSingleton<PackageSystem>.GetInstance().warnMgr.RemoveOperatorActivityListener();
            if (mActivituyPanelCtrl != null)
            {
                mActivituyPanelCtrl.OnDestroy();
            }
            TSingleton<ServerConfigFileManager>.GetInstance().activityConfigMgr.activityState.haveNewNotifier.RemoveListener(OnHaveNewActivity);
        }

        void OnDestroy()
        {
            TSingleton<GameStateManager>.GetInstance().CurrentStateNotifier.RemoveListener(_OnGameStateChanged);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.LoginFinished, OnNotifyLoginFinished);
            RemoveEvent();
        }

        void OnClick()
        {
            OnClickPackageAward();
        }

        void OnClickPackageAward()
        {
            TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.Package);
        }

        bool bCanGet = false;
        bool bNew = false;
        bool bRedPointState = false;
        /// <summary>
        /// bCanGet and bNew each mirror one notifier; CheckRedPointState combines them.
        /// </summary>
        void OnChangePackageCanGetState(bool cur, bool last)
        {
            bCanGet = cur;
            CheckRedPointState();
        }

        /// <summary>
        /// Each time the Activity config file finishes loading, the operator activity listener is
        /// removed and added again.
        /// </summary>
        void OnLoadFileFineshed(ServerConfigFileManager.FileType type)
        {
            if (type == ServerConfigFileManager.FileType.Activity)
            {
                TSingleton<PackageSystem>.GetInstance().warnMgr.RemoveOperatorActivityListener();
                TSingleton<PackageSystem>.GetInstance().warnMgr.AddOperatorActivityListener();
            }
        }

        #region MessageOKPanel
        /// <summary>
        /// Unsubscribes at once, so each instance handles only the first LoginFinished after its
        /// Awake.
        /// </summary>
        void OnNotifyLoginFinished(object param)
        {
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.LoginFinished, OnNotifyLoginFinished);

            //检查大区版本更新 端游创角界面/活动界面
            VersionDisplay.UpdateBigVersion();

            if (mIsFirstLogin)
            {
                mActivituyPanelCtrl = new HallActivityPanelCtrl();
                mActivituyPanelCtrl.OnStart();
                mIsFirstLogin = false;
            }
            else
            {
                CheckGemAutoOpenSlot();
            }
        }

        /// <summary>
        /// Shows the prompt only when autoOpenSlot is 3 and it has not yet been shown in this
        /// process. The flag is set when the prompt opens, not when it is confirmed. Confirming
        /// selects the page list and switches to the Gem state.
        /// </summary>
        private void CheckGemAutoOpenSlot()
        {
            if (TSingleton<GemSystem>.GetInstance().pageMgr.autoOpenSlot == 3)
            {
                if (!mGemAutoOpenSlot)
                {
                    var panel = PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true);
                    var tipText = UIStringHelper.GetUIStringInfo(3464);
                    panel.ShowMessage(tipText, () =>
                    {
                        TSingleton<UIJumpStateManager>.GetInstance().gemInitPanel = GemPage.PageList;
                        TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.Gem);
                    }, MessageTipType.Default);
                    mGemAutoOpenSlot = true;
                }
            }
        }
        #endregion
        /// <summary>
        /// Restarts the button animation and, if present, the trail animation. The trail clip name
        /// is the base name with 2 appended, "ActivitiesPackageAnimation2". Nothing plays until
        /// InitComponent has found an Animation.
        /// </summary>
        public void ActiveActivity()
        {
            if (mAnimation != null)
            {
                if (mAnimation.isPlaying)
                {
                    mAnimation.Stop();
                }

                if (trailObj)
                {
                    trailObj.animation.Stop();
                    UIAnimationHelper.Instance.PlayAnimation(trailObj.animation, mActiveActivityAnim + 2, true);
                }

                TSingleton<AudioController>.GetInstance().PlayAudio(mActiveAudioID);
                UIAnimationHelper.Instance.PlayAnimation(mAnimation, mActiveActivityAnim, true);
            }
        }

        void OnHaveNewActivity(bool cur, bool last)
        {
            bNew = cur;
            CheckRedPointState();
        }

        /// <summary>
        /// Example: with no claimable reward but a new activity (bCanGet false, bNew true), the red
        /// point is still shown.
        /// </summary>
        void CheckRedPointState()
        {
            bRedPointState = bNew || bCanGet;
            UITools.SetActive(objPackageRedPoint, bRedPointState);
        }
    }
}
