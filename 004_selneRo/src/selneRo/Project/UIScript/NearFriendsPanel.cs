/*
 * Panel that searches for up to four nearby players and lists them. The first Show finds the stop
 * button, the label and the row table and registers three UI logic listeners; every Show sets the
 * Searching state, asks SysServer for the device location and empties the list. The location reply
 * raises a join request on the first search or a research request on later ones, and starts a 12
 * second coroutine that switches to Stop. The research notification gives a count, and that many
 * entries are read by index from NearFriendData and sent to the table rows. The stop button
 * toggles between stopping and searching again; Hide raises a quit request and clears
 * NearFriendData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PlayerUIManager;
using cybeZo;
using selneRo;
using selneRo.DataManager;
using selneRo.GameLogic;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager.Char;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.Project.Assets.Scripts.DataManager.Error;

namespace selneRo.Project.UIScript
{
    // 附近的朋友界面
	public class NearFriendsPanel : NGUIBasePanel
	{
        /// <summary>
        /// Taken from the XData component; while it is null, _UpdateNearFriendList returns without
        /// touching the table.
        /// </summary>
        private GameObject nearFriendItemPrefab = null; // 附近朋友预置

        /// <summary>
        /// Makes sure components are found and listeners are added only once across repeated Show
        /// calls; OnDestroy removes the listeners.
        /// </summary>
        private bool _bInit = false;
        public enum NearFriendsState  // 界面状态
        {
            Searching = 0,
            Stop = 1
        }
        /// <summary>
        /// Decides the texts of the button and the label in _SetState, and which branch
        /// _OnClickStop takes.
        /// </summary>
        private NearFriendsState mCurrentstate = NearFriendsState.Searching; // 当前状态
        private Transform transRoot = null; // 列表Root
        List<NearFriendData.NearFriendInfo> mNearFriendsList = new List<NearFriendData.NearFriendInfo>(); // 数据列表
        /// <summary>
        /// Chooses between the join and research requests in _GetLocationInfoResult; Hide sets it
        /// back to true, and a search started from the button sets it to false.
        /// </summary>
        private bool _isFirstSearch = true;// 是否第一次搜索
        private string strResearch = global::UIHelper.getString(134);
        private string strStop = global::UIHelper.getString(133);
        private UILabel lbReseach = null;
        private GameObject objNearPlayerLabel;

        protected override void Awake()
        {
            XDataNearFriendsPanel mainData = GetComponent<XDataNearFriendsPanel>();
            if (mainData != null)
            {
                this.enabled = mainData.enabled;
                nearFriendItemPrefab = mainData.nearFriendsItemPrefab;
            }
            base.Awake();
        }

        public override void Show()
        {
            // The base Show runs before _Init, so the components are looked up only after the
            // panel has been shown.
            base.Show();

            if (!_bInit)
            {
                _Init();
            }
            _InitWhenShow();
        }

        public override bool Hide()
        {
            // The quit request and data clearing run before the base Hide.
            _Reset();
            return base.Hide();
        }

        protected override void OnDestroy()
        {
            _RemoveListener();
            base.OnDestroy();
        }

        void _Init()
        {
            _InitComponent();
            _InitListener();

            _bInit = true;
        }

        void _InitComponent()
        {
            Transform t = transform;

            // The click handler and the UILabel that shows the toggle text are both on StopButton.
            GameObject objReseach = t.Find("StopButton").gameObject;
            if (objReseach != null)
            {
                lbReseach = objReseach.GetComponent<UILabel>();
                UIEventListener.Get(objReseach).onClick = this._OnClickStop;
            }

            objNearPlayerLabel = t.Find("NearPlayerLabel").gameObject;

            transRoot = t.Find("SubPanel/Table");
        }

        void _InitListener()
        {
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.NearFriends_NotifyJoinToGprs, _OnNotifyJoinToGprs);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.NearFriends_NotifyResearch, _OnNotifyResearch);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.Friend_NotifyAddFriendResult, _OnNotifyAddFriendResult);
        }

        void _RemoveListener()
        {
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.NearFriends_NotifyJoinToGprs, _OnNotifyJoinToGprs);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.NearFriends_NotifyResearch, _OnNotifyResearch);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.Friend_NotifyAddFriendResult, _OnNotifyAddFriendResult);
        }

        void _InitWhenShow()
        {
            _SetState(NearFriendsState.Searching);

            // The receiver is given as an object name and a method name string, so renaming
            // _GetLocationInfoResult would break the link to the location reply.
            SysServer.SetRetMsg("NearFriendsPanel", "_GetLocationInfoResult");
            SysServer.RequestGetLocation();

            mNearFriendsList.Clear(); // 顺便清理即可
            // Passing the emptied list prepares the table for zero rows, which removes entries
            // left from a previous search.
            _UpdateNearFriendList(mNearFriendsList);
        }

        void _Reset()
        {
            UnityEngine.Debug.Log("Request QuitGprs");

            // The quit request carries no payload.
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NearFriends_RequestQuitGprs, null);
            TSingleton<NearFriendData>.GetInstance().ClearData();
            _SetState(NearFriendsState.Searching);
            _isFirstSearch = true;
        }

        void _UpdateNearFriendList(List<NearFriendData.NearFriendInfo> list)
        {
            if (list == null || transRoot == null || nearFriendItemPrefab == null)
                return;
            int newSize = list.Count;

            // The prefab is used so that the table has newSize rows, and each of those rows is
            // then filled in turn.
            UIHelper.PreparePrefab(transRoot, newSize, nearFriendItemPrefab);

            for (int i = 0; i < newSize; i++)
			{
                if (i > transRoot.childCount)
                    break;

                Transform child = transRoot.GetChild(i);

                NearFriendData.NearFriendInfo data = list[i];
                // Each row receives its entry through SendMessage; a row without an
                // UpdateNearFriendInfo method is skipped without an error.
                child.SendMessage("UpdateNearFriendInfo", data, SendMessageOptions.DontRequireReceiver);
			}

            // Sent to the table's parent after the rows change, so that the scroll container can
            // reset its position.
            transRoot.parent.SendMessage("ResetPosition", SendMessageOptions.DontRequireReceiver);
        }

        void _SetState(NearFriendsState state) // 设置状态
        {
            mCurrentstate = state;
            // Stop hides the near-player label and puts the research text on the button. Searching
            // shows the label and puts the stop text on it.
            if (mCurrentstate == NearFriendsState.Stop)
            {
                objNearPlayerLabel.SetActive(false);
                // The UILabel may be missing on StopButton; the Unity object null check then skips
                // only the text change.
                if (lbReseach)
                {
                    lbReseach.text = strResearch;
                }
            }
            else if (mCurrentstate == NearFriendsState.Searching)
            {
                objNearPlayerLabel.SetActive(true);
                if (lbReseach)
                {
                    lbReseach.text = strStop;
                }
            }
        }

        void _GetLocationInfoResult(string strRecv)
        {
            SysServer.setLocationInfo(strRecv); 
            long lat = SysServer.getLatitude(); // 经度
            long longit= SysServer.getLongitude(); // 纬度
            NearFriendData.GprsLocation location = new NearFriendData.GprsLocation();
            // The long coordinates from SysServer are narrowed to int with an unchecked cast
            // before they are sent.
            location.longitude = (int)longit;
            location.latitude = (int)lat;

            if (_isFirstSearch)
            {
                UnityEngine.Debug.Log("request JoinToGprs");

                TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NearFriends_RequestJoinToGprs, location);
            }
            else
            {
                UnityEngine.Debug.Log("request Research");

                TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NearFriends_RequestResearch, location);
            }

            // The state switches to Stop 12 seconds after each location reply, whether or not any
            // research result has arrived.
            StartCoroutine(_StartSearch());
        }

        IEnumerator _StartSearch() // 开始搜索
        {
            yield return new WaitForSeconds(12);
            _SetState(NearFriendsState.Stop);
        }

        void _OnNotifyJoinToGprs(object param) // 位置上报回应
        {
            UnityEngine.Debug.Log("_OnNotifyJoinToGprs" + (int)param);

            // A value of 1 counts as a successful join. Any other value requests the location
            // again, which comes back into _GetLocationInfoResult and raises the request once
            // more.
            if ((int)param != 1)
            {
                SysServer.RequestGetLocation();
            }
        }

        void _OnNotifyResearch(object param) // 搜索朋友结果
        {
            UnityEngine.Debug.Log("_OnNotifyResearch" + (int)param);

            int count = (int)param;
            // Only counts from 0 to 4 are accepted, so newcount always equals count. For example,
            // 3 reads indexes 0, 1 and 2, skips entries whose Id is -1, and redraws the table
            // after each entry is added.
            if (count < 0 || count > 4)
                return;

            int newcount = count >= 4 ? 4 : count;
            mNearFriendsList.Clear();

            for (int i = 0; i < newcount; i++)
            {
                NearFriendData.NearFriendInfo info = TSingleton<NearFriendData>.GetInstance().GetNearFriendInfoFromIdx(i);
                if (info.Id != -1)
                {
                    mNearFriendsList.Add(info);
                    _UpdateNearFriendList(mNearFriendsList);
                }
            }
        }

        void _OnNotifyAddFriendResult(object param)
        {
            // Add-friend results that arrive while the panel is inactive show no message.
            if (gameObject.activeInHierarchy == false)
                return;

            int ret = (int)param;
            // A result of 0 is success. Any other code is looked up in ErrorManager, and if no
            // description is found, nothing is shown.
            if (ret == 0) // 成功
            {
                UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(298), MessageTipType.Default);
            }
            else
            {
                ErrorData errorData = null;
                TSingleton<ErrorManager>.GetInstance().GetData(ret, out errorData);
                if (errorData != null)
                {
                    UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(errorData.ErrorDesc, MessageTipType.Default);
                }
            }            
        }

        void _OnClickStop(GameObject go) // 点击了搜索按钮
        {
            // While searching, a click only stops. Otherwise, a click starts a new search as a
            // research request and clears both the stored data and the table.
            if (mCurrentstate == NearFriendsState.Searching)
            {
                _SetState(NearFriendsState.Stop);
            }
            else
            {
                _isFirstSearch = false;
                SysServer.RequestGetLocation();
                TSingleton<NearFriendData>.GetInstance().ClearData();
                _SetState(NearFriendsState.Searching);

                mNearFriendsList.Clear();
                _UpdateNearFriendList(mNearFriendsList);
            }
        }
    }
}
