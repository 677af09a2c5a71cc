/*
 * Talks to an account web service for login, registration and channel login, and reports each
 * outcome to listeners. Each public entry starts a coroutine that sends a WWW request, waits for
 * it, and sorts the reply. A transport error or a body starting with '<' is a failure; otherwise
 * the errno field is read by splitting the text on double quotes, and 200 means success. Results
 * go out through RaiseUIEvent as 0 for success and 1 for failure. A successful login also stores
 * the auth code that AutoCode exposes, and a successful channel login stores the charId in
 * ThirdPtfMgr.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using cybeZo;
using System.Timers;
using selneRo.GameLogic.UILogic;
using UnityEngine.SocialPlatforms;

using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.Project.UIScript
{
    public class LoginRegMgr_LY : NGUIBasePanel
    {
        public enum LRMgrEvent
        {
            LRMgrEvent_LoginFinished,  //0：登录成功 1：登录失败
            LRMgrEvent_RegFinished,    //0:注册成功 1：注册失败
            LRMgrEvent_LoginChannelFinished,  // 0:第三方平台登录成功 1：第三方平台登录失败
        }
        /// <summary>
        /// Set only by a successful _login_LY. It stays empty until then and keeps the last code
        /// after later failures.
        /// </summary>
        private string _autoCode = string.Empty;
        /// <summary>
        /// Holds one multicast delegate per event. AddEventListener combines handlers into it and
        /// RaiseUIEvent calls them one by one.
        /// </summary>
        private Dictionary<LoginRegMgr_LY.LRMgrEvent, Action<object>> m_dicEventListeners = new Dictionary<LoginRegMgr_LY.LRMgrEvent, Action<object>>();
        #region UI初始化
        public LoginRegMgr_LY():base()
        {
        }

        protected override void Awake()
        {
            base.Awake();
        }
        #endregion

        #region 登录相关
        /// <summary>
        /// Pulls the code value out of a JSON-like reply without a parser. Splitting
        /// {"errno":200,"code":"abc"} on '"' gives "{", "errno", ":200,", "code", ":", "abc", "}",
        /// so the value sits two pieces after the key. Only the first "code" piece is checked; if
        /// no lone ":" and quoted value follow it, the result is empty.
        /// </summary>
        private string _getAuthCode(string result)
        {
            string[] message = result.Split('"');
            string authCodeStr = string.Empty;
            for (int i = 0; i < message.Length; ++i)
            {
                if (message[i].Equals("code"))
                {
                    if (message.Length > (i + 2) && message[i + 1].Equals(":"))
                    {
                        authCodeStr = message[i + 2];
                    }
                    break;
                }
            }
            return authCodeStr;
        }
        //登录和注册的错误都在这里处理
        public static void ShowError_LY(int errno)
        {
            string msg = string.Empty;
            switch (errno)
            {
                case 200:
                    break;
                case 300:
                    msg = UIHelper.getString(394);
                    break;
                case 301:
                    msg = UIHelper.getString(395);
                    break;
                case 302:
                    msg = UIHelper.getString(396);
                    break;
                case 303:
                    msg = UIHelper.getString(437);
                    break;
                case 304:
                    msg = UIHelper.getString(398);
                    break;
                case 305:
                    msg = UIHelper.getString(399);
                    break;
                case 306:
                    msg = UIHelper.getString(400);
                    break;
                case 307:
                    msg = UIHelper.getString(401);
                    break;
                case 308:
                    msg = UIHelper.getString(402);
                    break;
                case 309:
                    msg = UIHelper.getString(403);
                    break;
                case 310:
                    msg = UIHelper.getString(404);
                    break;

                case 100:
                    msg = UIHelper.getString(389);
                    break;
                case 101:
                    msg = UIHelper.getString(390);
                    break;
                case 102:
                    msg = UIHelper.getString(391);
                    break;
                case 103:
                    msg = UIHelper.getString(392);
                    break;
                case 104:
                    msg = UIHelper.getString(393);
                    break;
                default:
                    break;
            }
            if (string.Empty != msg)
            {
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(msg, MessageTipType.Default);
            }
        }

        /// <summary>
        /// Reads an unquoted numeric errno. For {"errno":200,"code":"abc"}, the piece after "errno"
        /// is ":200,"; splitting it on ':' gives "" and "200,", and splitting "200," on ',' or '}'
        /// and trimming gives "200". If errno is absent or not a number, TryParse leaves the result
        /// at 0.
        /// </summary>
        public static int GetErrorNum(string result)
        {
            string[] message = result.Split('"');
            string errorNum = string.Empty;
            for (int i = 0; i < message.Length; ++i)
            {
                if (message[i].Equals("errno"))
                {
                    if (message.Length > (i + 1))
                    {
                        string[] strErr  =message[i + 1].Split(':');
                        string[] strEnd = strErr[1].Split(',', '}');
                        errorNum = strEnd[0].Trim();
                        Debug.Log("GetErrorNum :"+errorNum);
                    }
                    break;
                }
            }
            int errValue;
            int.TryParse(errorNum, out errValue);
            return errValue;
        }
        /// <summary>
        /// Uses the same scan as _getAuthCode, but for a quoted charId: "charId":"123" gives "123".
        /// An unquoted number leaves ":123..." as the next piece, which fails the lone ":" test, so
        /// the result is empty.
        /// </summary>
        private string getCharId(string result)
        {
            string[] message = result.Split('"');
            string errorNum = string.Empty;
            for (int i = 0; i < message.Length; ++i)
            {
                if (message[i].Equals("charId"))
                {
                    if (message.Length > (i + 2) && message[i + 1].Equals(":"))
                    {
                        errorNum = message[i + 2];
                        Debug.Log("charId :" + errorNum);
                    }
                    break;
                }
            }
            return errorNum;
        }
        /// <summary>
        /// Unlike GetErrorNum, this needs errno as a quoted string such as "errno":"200". An
        /// unquoted number fails the ":" test and gives 0.
        /// </summary>
        public static int GetChannelInfoErrorNum(string result)
        {
            string[] message = result.Split('"');
            string errorNum = string.Empty;
            for (int i = 0; i < message.Length; ++i)
            {
                if (message[i].Equals("errno"))
                {
                    if (message.Length > (i + 2) && message[i + 1].Equals(":"))
                    {
                        errorNum = message[i + 2];
                        Debug.Log("GetErrorNum :" + errorNum);
                    }
                    break;
                }
            }
            int errValue;
            int.TryParse(errorNum, out errValue);
            return errValue;
        }
        //登录//       
        public void LoginInLY(string name, string pwd)
        {
            StartCoroutine(_login_LY(name, pwd));
        }

        /// <summary>
        /// Exchanges the account name and password for an auth code. Every path raises
        /// LoginFinished exactly once.
        /// </summary>
        private IEnumerator _login_LY(string name, string pwd)
        {
            string url = "http://account.example/Oauth/Game/auth_code";
            WWWForm form = new WWWForm();
            form.AddField("client_id", "YOUR_CLIENT_ID");
            form.AddField("username", name);
            form.AddField("password", pwd);
            WWW www = new WWW(url, form);
            print(UIHelper.getString(405));
            yield return www;
            // A transport failure shows a popup, reports 1, and ends the coroutine.
            if (www.error != null)
            {
                Debug.Log("获取授权码失败 ," + www.error);
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(407), MessageTipType.Default);
                RaiseUIEvent(LoginRegMgr_LY.LRMgrEvent.LRMgrEvent_LoginFinished, 1);
                yield break;
            }
            else if (www.text[0] == '<')
            {
                // A body that starts with '<' is not the expected brace-delimited reply, so it
                // counts as a failure.
                print(UIHelper.getString(406));
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(407), MessageTipType.Default);
                RaiseUIEvent(LoginRegMgr_LY.LRMgrEvent.LRMgrEvent_LoginFinished, 1);
                yield break;
            }
            else
            {
                print(UIHelper.getString(408));
                // This reply is parsed with GetErrorNum, so here errno must be an unquoted number.
                int errNo = GetErrorNum(www.text);
                if (errNo == 200)
                {
                    // The code is stored before the success event because listeners such as
                    // RegisterPanel read AutoCode inside their handler.
                    _autoCode = _getAuthCode(www.text);
                    RaiseUIEvent(LoginRegMgr_LY.LRMgrEvent.LRMgrEvent_LoginFinished, 0);
                }
                else
                {
                    // The failure event goes out before the error popup from ShowError_LY.
                    RaiseUIEvent(LoginRegMgr_LY.LRMgrEvent.LRMgrEvent_LoginFinished, 1);
                    ShowError_LY(errNo);
                }
            }
        }

        //注册//
        public void Register_LY(string name, string pwd)
        {
            StartCoroutine(_register_LY(name, pwd));
        }

        /// <summary>
        /// Follows the same flow as login, but success carries no data: only RegFinished with 0 is
        /// raised.
        /// </summary>
        private IEnumerator _register_LY(string name, string pwd)
        {
            string url = "http://account.example/Oauth/Game/doRegister";
            WWWForm form = new WWWForm();
            form.AddField("client_id", "YOUR_CLIENT_ID");
            form.AddField("username", name);
            form.AddField("password", pwd);
            WWW www = new WWW(url, form);
            print(UIHelper.getString(409));
            yield return www;
            if (www.error != null)
            {
                print(UIHelper.getString(410) + www.error);
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(411), MessageTipType.Default);
                RaiseUIEvent(LoginRegMgr_LY.LRMgrEvent.LRMgrEvent_RegFinished, 1);
                yield break;
            }
            else if (www.text[0] == '<')
            {
                print(UIHelper.getString(412));
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(439), MessageTipType.Default);
                RaiseUIEvent(LoginRegMgr_LY.LRMgrEvent.LRMgrEvent_RegFinished, 1);
                yield break;

            }
            else
            {
                print(UIHelper.getString(413));
                // Registration replies are also read with GetErrorNum, so errno must be unquoted.
                int errNo = GetErrorNum(www.text);              
                if (errNo == 200)
                {
                    RaiseUIEvent(LoginRegMgr_LY.LRMgrEvent.LRMgrEvent_RegFinished, 0);
                    yield break;
                }
                else
                {
                    RaiseUIEvent(LoginRegMgr_LY.LRMgrEvent.LRMgrEvent_RegFinished, 1);
                    ShowError_LY(errNo);
                }
            }
        }
        #endregion

        #region Channel login
        public void Login_Channel( int channelType, string session)
        {
            StartCoroutine(_Login_Channel( channelType,  session));
        }

        /// <summary>
        /// Sends the session on the query string. EscapeDataString stops characters such as '&amp;'
        /// or '=' inside the session from breaking the query. This path shows no popups; every
        /// failure only raises LoginChannelFinished with 1.
        /// </summary>
        private IEnumerator _Login_Channel( int channelType, string session)
        {
            string url = "http://203.0.113.10/pay/qihoo/user.php?act=get_info&code=" + Uri.EscapeDataString(session);
            WWW www = new WWW(url);

            Debug.Log("_Login_Channel login");
            yield return www;
            if (www.error != null)
            {
                Debug.Log("_Login_Channel login fail:" + www.error);
                RaiseUIEvent(LoginRegMgr_LY.LRMgrEvent.LRMgrEvent_LoginChannelFinished, 1);
                yield break;
            }
            else if (www.text[0] == '<')
            {
                Debug.Log("_Login_Channel login fail:");
                RaiseUIEvent(LoginRegMgr_LY.LRMgrEvent.LRMgrEvent_LoginChannelFinished, 1);
                yield break;
            }
            else
            {
                Debug.Log("_Login_Channel login suc!");
                Debug.Log("text:"+www.text);
                // Channel replies are read with GetChannelInfoErrorNum, so errno must be quoted
                // here, unlike the login and registration replies.
                int errNo = GetChannelInfoErrorNum(www.text);
                if (errNo == 200)
                {
                    // The user id is set before the event so listeners can read it at once.
                    ThirdPtfMgr.Instance.UserId = getCharId(www.text);
                    RaiseUIEvent(LoginRegMgr_LY.LRMgrEvent.LRMgrEvent_LoginChannelFinished, 0);
                }
                else
                {
                    RaiseUIEvent(LoginRegMgr_LY.LRMgrEvent.LRMgrEvent_LoginChannelFinished, 1);
                }
            }
        }

        #endregion
        public string AutoCode
        {
            get
            {
                return _autoCode;
            }
        }

        /// <summary>
        /// Delegate.Combine appends the handler, so adding the same handler twice makes it run
        /// twice per raise.
        /// </summary>
        public void AddEventListener(LoginRegMgr_LY.LRMgrEvent eventID, Action<object> listener)
        {
            if (this.m_dicEventListeners.ContainsKey(eventID))
            {
                this.m_dicEventListeners[eventID] = (Action<object>)Delegate.Combine(this.m_dicEventListeners[eventID], listener);
            }
            else
            {
                this.m_dicEventListeners.Add(eventID, listener);
            }
        }

        /// <summary>
        /// Delegate.Remove drops the last matching handler. When the last one goes, the entry stays
        /// in the dictionary holding null, which RaiseUIEvent checks for.
        /// </summary>
        public void RemoveEventListener(LoginRegMgr_LY.LRMgrEvent eventID, Action<object> listener)
        {
            if (this.m_dicEventListeners.ContainsKey(eventID))
            {
                this.m_dicEventListeners[eventID] = (Action<object>)Delegate.Remove(this.m_dicEventListeners[eventID], listener);
            }
        }

        /// <summary>
        /// The invocation list is taken once before the loop, so handlers that add or remove
        /// listeners during a raise only affect later raises. An exception from one handler stops
        /// the handlers after it.
        /// </summary>
        public void RaiseUIEvent(LoginRegMgr_LY.LRMgrEvent eventID, object param)
        {
            // A missing key, or an entry whose handlers have all been removed, means there is
            // nothing to call.
            if (this.m_dicEventListeners.ContainsKey(eventID) && this.m_dicEventListeners[eventID] != null)
            {
                Delegate[] invocationList = this.m_dicEventListeners[eventID].GetInvocationList();
                for (int i = 0; i < invocationList.Length; i++)
                {
                    Action<object> action = (Action<object>)invocationList[i];
                    action(param);
                }
            }
        }
    }
}
