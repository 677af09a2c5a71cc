/*
 * Drives a registration form: the Next button checks the mail and both password fields, shows the
 * loading panel and passes the account to LoginRegMgr_LY for registration. While the panel is
 * shown it listens to that manager's registration-finished and login-finished events. A
 * registration result of 0 saves the account name and starts a login with the same credentials,
 * and a login result of 0 raises a client login event built from the mail and the manager's
 * AutoCode. A nonzero result on either only hides the loading panel. A public-login event with 0,
 * subscribed from Initialize until destruction, hides this panel.
 */
using UnityEngine;
using cybeZo;
using System.Timers;
using selneRo.GameLogic.UILogic;

using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.Project.UIScript
{
	public class RegisterPanel : NGUIBasePanel
	{
		private UIInput _inputMail;
		private UIInput _inputPwd;
		private UIInput _inputPwdEnsure;
		/// <summary>
		/// Warning strip under the inputs. ShowMessage writes its label and plays its animation,
		/// and Show and a valid Next click collapse it by zeroing its X and Y scale.
		/// </summary>
		private GameObject _warnObj;
		
		public RegisterPanel() : base()
		{
		}
		
		protected override void Awake()
		{
			base.Awake();
		}

        public override void Show()
        {
            // These subscriptions last only while the panel is shown, because Hide removes the
            // same two handlers, so results that arrive while it is hidden are not handled here.
            PlayerUIManager.UIManager.Instance.GetPanel<LoginRegMgr_LY>(UIPrefabManager.UIDefine["LoginRegMgr_LY"], true).AddEventListener(LoginRegMgr_LY.LRMgrEvent.LRMgrEvent_RegFinished, _OnNotifyRegSuccess);
            PlayerUIManager.UIManager.Instance.GetPanel<LoginRegMgr_LY>(UIPrefabManager.UIDefine["LoginRegMgr_LY"], true).AddEventListener(LoginRegMgr_LY.LRMgrEvent.LRMgrEvent_LoginFinished, _OnNotifyLoginSuccess);
            base.Show();
            _warnObj.transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
			return;
		}
		
		public override bool Hide()
		{
            PlayerUIManager.UIManager.Instance.GetPanel<LoginRegMgr_LY>(UIPrefabManager.UIDefine["LoginRegMgr_LY"], true).RemoveEventListener(LoginRegMgr_LY.LRMgrEvent.LRMgrEvent_RegFinished, _OnNotifyRegSuccess);
            PlayerUIManager.UIManager.Instance.GetPanel<LoginRegMgr_LY>(UIPrefabManager.UIDefine["LoginRegMgr_LY"], true).RemoveEventListener(LoginRegMgr_LY.LRMgrEvent.LRMgrEvent_LoginFinished, _OnNotifyLoginSuccess);
            base.Hide();
			// Reports true whatever base.Hide returned.
			return true;
		}

        protected override void OnDestroy()
        {
            // Undoes the public-login subscription made in Initialize; the manager handlers are
            // dropped in Hide instead.
            this._RemoveListener();
            base.OnDestroy();
        }
				
		protected override void Initialize()
		{
            _Init();
			_InitListener();
		}
		
		private void _Init()
		{
			var trans = this.transform;
			// Widgets are found by fixed child paths; if a path is absent, Find returns null and
			// the chained call throws.
			_inputMail = trans.Find("input/InputMail").GetComponent<UIInput>();
			_inputPwd = trans.Find("input/InputPwd").GetComponent<UIInput>();
			_inputPwdEnsure = trans.Find("input/InputPwdEnsure").GetComponent<UIInput>();
			_warnObj = trans.Find("input/Warn").gameObject;
			var btnReturn = trans.Find("Btn/Btn_Return/Btn_Return").gameObject;
			var btnNext = trans.Find("Btn/Btn_Next").gameObject;
			UIEventListener.Get(btnNext).onClick = this._OnClickReg;
			UIEventListener.Get(btnReturn).onClick = this._OnClickReturn;
		}
		
		private void _InitListener()
		{
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EUILogicEvent_PublicLogin, this._OnNotifyPublicLoginSuc);
		}
		
		private void _RemoveListener()
		{
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.EUILogicEvent_PublicLogin, this._OnNotifyPublicLoginSuc);
		}
		
		private void _OnNotifyPublicLoginSuc(object param)
		{
			// Only a result of 0 closes the panel; any other value leaves the form open.
			if ((int)param == 0)
			{
				this.Hide();
			}
			
			return;
		}
		
		private void _OnNotifyLoginSuccess(object param)
		{
			// A nonzero result counts as failure here, so only the loading overlay is dismissed
			// and the user stays on this form.
			if ((int)param != 0)
			{
				PlayerUIManager.UIManager.Instance.GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"], true).Hide();
			}
			else
			{
				stLoginParam paraData = default(stLoginParam);
                paraData.serverIndex = ThirdPtfMgr.Instance.GetChannelType();
                paraData.strName = _inputMail.value;
                // The password sent is the manager's AutoCode, not the text typed into _inputPwd.
                paraData.strPsw = PlayerUIManager.UIManager.Instance.GetPanel<LoginRegMgr_LY>(UIPrefabManager.UIDefine["LoginRegMgr_LY"], true).AutoCode;
				paraData.strVersion = Device.getVersion();
                TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EUILogicEvent_publicLogin_client, paraData);
            }
		}

        private void _OnNotifyRegSuccess(object param)
        {
            if ((int)param != 0)
            {
                PlayerUIManager.UIManager.Instance.GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"], true).Hide();
            }
            else
            {
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(414), MessageTipType.Default);
                PlayerPrefs.SetString("UserName", _inputMail.value);
                // Only the account name is kept; a password an earlier version stored is removed.
                PlayerPrefs.DeleteKey("UserPassword");
                // Logs in straight away with the just-registered mail and password; its result
                // reaches _OnNotifyLoginSuccess through the LoginFinished subscription.
                PlayerUIManager.UIManager.Instance.GetPanel<LoginRegMgr_LY>(UIPrefabManager.UIDefine["LoginRegMgr_LY"], true).LoginInLY(_inputMail.value, _inputPwd.value);
            }
        }
		
		// 验证Email 是否合法 
		public bool EmailGestRUE(string emailsg)
        {
            bool r = System.Text.RegularExpressions.Regex.IsMatch(emailsg, @"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$");
            if (!r)
            {
                return false;
            }
            return true;
        }
		
		private void _OnClickReturn(GameObject go)
		{
			this.Hide();
            // Hide runs first so the manager listeners are removed before the login panel is
            // shown.
            PlayerUIManager.UIManager.Instance.GetPanel<LoginPanel>(UIPrefabManager.UIDefine["LoginPanel"], true).Show();
		}
		
		private void _OnClickReg(GameObject go)
		{
			// Checks run in order and stop at the first failure, each showing its own text from
			// UIHelper.getString. An empty confirmation with a filled password fails the equality
			// check.
			if (_inputMail.value == string.Empty)
			{
				this.ShowMessage(UIHelper.getString(415));
				return;
			}
			
			if (_inputPwd.value == string.Empty)
			{
				this.ShowMessage(UIHelper.getString(416));
				return;
			}
			
			if (_inputPwd.value != _inputPwdEnsure.value)
			{
				this.ShowMessage(UIHelper.getString(417));
                return;
			}
			
			// Collapses any warning left from an earlier failed attempt before the request goes
			// out.
			_warnObj.transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
            PlayerUIManager.UIManager.Instance.GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"], true).Show();
            PlayerUIManager.UIManager.Instance.GetPanel<LoginRegMgr_LY>(UIPrefabManager.UIDefine["LoginRegMgr_LY"], true).Register_LY(_inputMail.value, _inputPwd.value);
		}
		
		private void ShowMessage(string msg)
		{
			if (_warnObj != null)
			{
				_warnObj.GetComponentInChildren<UILabel>().text = msg;
				// An empty message plays the clip in reverse from its end, running the warning's
				// animation backwards; any other text plays it forward from time 0.
				if (msg == string.Empty)
				{
					_warnObj.animation[_warnObj.animation.clip.name].speed = -1.0f;
					_warnObj.animation[_warnObj.animation.clip.name].time = _warnObj.animation[_warnObj.animation.clip.name].length;
					_warnObj.animation.Play();
				}
				else
				{
					_warnObj.animation[_warnObj.animation.clip.name].speed = 1.0f;
					_warnObj.animation[_warnObj.animation.clip.name].time = 0.0f;
					_warnObj.animation.Play();
				}
			}
		}
	}
}
