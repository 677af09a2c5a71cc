/*
 * An activation code panel. Clicking the button checks that the entered code is not empty and is
 * at most 20 characters long, shows the loading panel, and raises a send event that carries the
 * code. When the result event arrives, the loading panel is hidden, and a result of 0 closes this
 * panel and shows a message. The result listener is added during Initialize and removed in
 * OnDestroy.
 */
using UnityEngine;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using cybeZo;
namespace selneRo.Project.UIScript
{
    /// <summary>
    /// 游戏激活码界面
    /// </summary>
    public class GameActive : NGUIBasePanel
    {
        protected override void Awake()
        {
            base.Awake();
        }

        public override void Show()
        {
            base.Show();
        }

        public override bool Hide()
        {
            base.Hide();
            return true;
        }

        protected override void OnDestroy()
        {
            _RemoveListener();
            base.OnDestroy();
        }

        protected override void Initialize()
        {
            _Init();
            _InitListener();
        }
        /// <summary>
        /// Assumes the child objects "InputActiveCode" and "Btn_Active" exist; if either is
        /// missing, Find returns null and the next access throws.
        /// </summary>
        private void _Init()
        {
            Transform root = base.transform;
            
            //get input
            _inputActive = root.Find("InputActiveCode").GetComponent<UIInput>();
            _objBtnActive = root.Find("Btn_Active").gameObject;
            UIEventListener.Get(_objBtnActive).onClick = _OnClickActive;
        }
        private void _InitListener()
        {
            //UI事件
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.GameActive_CDKEYResult, _OnNotifyActiveResult);
        }

        private void _RemoveListener()
        {
            //UI事件
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.GameActive_CDKEYResult, _OnNotifyActiveResult);
        }

        /// <summary>
        /// 点击激活
        /// </summary>
        /// <param name="go"></param>
        private void _OnClickActive(GameObject go)
        {
            // An empty code and a code longer than 20 characters each show their own message and
            // stop before anything is sent.
            if (string.Empty == _inputActive.value)
            {
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(327), MessageTipType.Default);
                return;
            }
            if (_inputActive.value.Length > 20)
            {
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(328), MessageTipType.Default);
                return;
            }
            // The loading panel stays visible until _OnNotifyActiveResult hides it, so that method
            // must run for every request.
            PlayerUIManager.UIManager.Instance.GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"] , true).Show();
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.GameActive_SendCDKEY, _inputActive.value);
        }

        /// <summary>
        /// 收到激活结果返回
        /// </summary>
        /// <param name="param"></param>
        private void _OnNotifyActiveResult(object param)
        {
            Debug.Log("_OnNotifyActiveResult:" + (int)param);
            PlayerUIManager.UIManager.Instance.GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"], true).Hide();
            int result =(int)param;
            // A result other than 0 only hides the loading panel; this panel stays open and no
            // message is shown.
            if (result == 0)
            {
                Hide();
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(329), MessageTipType.Default);
            }

        }

        private UIInput _inputActive;
        private GameObject _objBtnActive;
    }
}
