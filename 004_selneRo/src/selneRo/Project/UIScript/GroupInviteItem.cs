/*
 * Displays one friend row in a group-invite list and keeps its invite status in step with
 * GroupInviteDataMgr. Awake looks up the child widgets by path and subscribes to two
 * UILogicManager events, and OnDestroy unsubscribes them. UpdateItem fills the name, icon, flag
 * and frame from a FriendData and sets FriendID, which every later status lookup uses as its key.
 * When an invite result arrives for this friend, the row shows the stored state and starts a
 * 61-second coroutine that writes the NULL state back. A response notice for the same friend
 * cancels that timer and reads the state again.
 */
using System.Collections;
using UnityEngine;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.RemoteScript;
using cybeZo;

namespace selneRo.Project.UIScript
{
    // 被邀请好友Item
    public class GroupInviteItem : NGUIBasePanel
    {
        private Transform _transCache;
        private UISprite _lbCountryIcon;
        private UILabel _lbName;
        private UILabel _lbState;
        private UITexture _texIcon;
        private UITexture _texHeadFrame;
        private GameObject _objInvite;
        private GameObject _objChoose;
        private GameObject _objState;

        private string _name;

        /// <summary>
        /// Icon id from the last UpdateItem. It is the cache key and, with .jpg appended, the
        /// download file name.
        /// </summary>
        private int _iconId;

        enum BkChooseState
        {
            BkChooseState_Wait = 0,
            BkChooseState_In,
        }

        public int FriendID { get; private set; }

        public int ServerID { get; private set; }

        protected override void Awake()
        {
            // The optional XData component only supplies the enabled flag for this item.
            var xui = GetComponent<XDataGroupInviteItem>();
            if (xui != null)
            {
                enabled = xui.enabled;
            }

            base.Awake();

            _transCache = this.transform;
            _Init();
        }

        /// <summary>
        /// Takes the icon from the UIManager cache when it is there; otherwise it requests a
        /// download, and _OnHttpDownloadComplete repeats the lookup. Example: CharIcon 12 on server
        /// 3 looks up key "12" and, if that misses, requests "12.jpg" for server 3.
        /// </summary>
        private void UpdateItem(FriendData data)
        {
            Debug.Log("UpdateItem");

            _name = data.FriendName;
            _lbName.text = data.FriendName;
            _iconId = data.CharIcon;
            FriendID = data.CharID;
            ServerID = data.BelongServerID;

            if (_texIcon != null)
            {
                var serverID = data.BelongServerID;
                Texture2D summonerIcon = PlayerUIManager.UIManager.Instance.GetSummonerIcon(serverID, _iconId.ToString());
                if (null != summonerIcon)
                {
                    _texIcon.mainTexture = summonerIcon;
                }
                else
                {
                    TSingleton<SummonerIconMgr>.GetInstance().requestGetSummonerIcon(serverID, _iconId + ".jpg", _OnHttpDownloadComplete);
                }
            }

            if (_lbCountryIcon)
            {
                var countryID = data.CountryID;
                CountryFlag.SetCountryFlag(_lbCountryIcon, countryID);
            }

            if (_texHeadFrame)
            {
                _texHeadFrame.mainTexture = TextureResMgr.Instance.GetShapeFrameTex(data.HeadFrame);
            }

            // The handler ignores its argument; it shows whatever state GroupInviteDataMgr holds
            // for the FriendID just set.
            _UpdateItemState(null);
        }

        /// <summary>
        /// Ignores param and repeats the cache lookup with the current _iconId and ServerID. If the
        /// lookup misses a second time, it only logs.
        /// </summary>
        private void _OnHttpDownloadComplete(object param)
        {
            Debug.Log("_OnHttpDownloadComplete");

            if (_texIcon != null)
            {
                var serverID = this.ServerID;
                Texture2D summonerIcon = PlayerUIManager.UIManager.Instance.GetSummonerIcon(serverID, _iconId.ToString());
                if (null != summonerIcon)
                {
                    _texIcon.mainTexture = summonerIcon;
                }
                else
                {
                    Debug.Log("http download summonerIcon error!");
                }
            }

            return;
        }

        /// <summary>
        /// Each child path must exist under this transform, because the result of Find is
        /// dereferenced directly.
        /// </summary>
        private void _Init()
        {
            _lbCountryIcon = _transCache.Find("Icon_Country").GetComponent<UISprite>();
            _lbName = _transCache.Find("Name").GetComponent<UILabel>();
            _lbState = _transCache.Find("state/Label").GetComponent<UILabel>();
            _texIcon = _transCache.Find("Texture_Icon").GetComponent<UITexture>();
            _texHeadFrame = _transCache.Find("HeadFrame").GetComponent<UITexture>();
            _objInvite = _transCache.Find("Label_Invite").gameObject;
            _objChoose = _transCache.Find("bk_Choose").gameObject;
            _objState = _transCache.Find("state").gameObject;

            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.NotifyInviteGroupResult, OnNotifyInviteGroupResult);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.NotifyResponseInviteResult, _OnNotifyResponseInviteResult);
        }

        protected override void OnDestroy()
        {
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.NotifyInviteGroupResult, OnNotifyInviteGroupResult);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.NotifyResponseInviteResult, _OnNotifyResponseInviteResult);

            base.OnDestroy();
        }

        /// <summary>
        /// Acts only when the friend being answered is this row's friend. It stops the pending
        /// reset coroutine so that the coroutine cannot later overwrite the newer state.
        /// </summary>
        private void _OnNotifyResponseInviteResult(object param)
        {
            var friendId = TSingleton<MsgInviteDataMgr>.GetInstance().CurResponseFriendId;
            if (friendId == FriendID)
            {
                StopAllCoroutines();
                _UpdateItemState(null);
            }
        }

        /// <summary>
        /// param must be a boxed int friend id; any other type throws on the cast. A friendId of -1
        /// in the returned info means the manager holds no record, and the row is left as it is.
        /// </summary>
        public void OnNotifyInviteGroupResult(object param)
        {
            var friendId = (int)param;
            if (friendId != FriendID)
            {
                return;
            }

            var info = TSingleton<GroupInviteDataMgr>.GetInstance().GetStateInfoFromCharId(FriendID);
            if (info.friendId != -1)
            {
                SetState(info.state);
                // A coroutine cannot start on an inactive GameObject, so a hidden row gets the
                // state but no reset timer. StopAllCoroutines keeps one timer per row, so a
                // repeated result restarts the 61-second wait.
                if (gameObject.activeSelf)
                {
                    StopAllCoroutines();
                    StartCoroutine(DelayResetState());
                }
            }
        }

        /// <summary>
        /// When the manager has no record (friendId -1), the row falls back to NULL, which shows
        /// the invite label and hides the status.
        /// </summary>
        private void _UpdateItemState(object param)
        {
            var info = TSingleton<GroupInviteDataMgr>.GetInstance().GetStateInfoFromCharId(FriendID);

            Debug.Log("InviteFriendStateInfo _friendID:" + FriendID);
            Debug.Log("info.friendId:" + info.friendId);
            Debug.Log("info.state:" + info.state);

            if (info.friendId != -1)
            {
                SetState(info.state);
            }
            else
            {
                SetState(GroupInviteDataMgr.eInviteState.eInviteState_NULL);
            }
        }

        private IEnumerator DelayResetState()
        {
            yield return new WaitForSeconds(61f);

            var info = new GroupInviteDataMgr.InviteFriendStateInfo();
            info.friendId = FriendID;
            info.state = GroupInviteDataMgr.eInviteState.eInviteState_NULL;
            TSingleton<GroupInviteDataMgr>.GetInstance().SetInviteFriendState(info);

            SetState(GroupInviteDataMgr.eInviteState.eInviteState_NULL);
            yield break;
        }

        /// <summary>
        /// Returns unchanged if any cached widget is missing. Waiting and Accept show the status
        /// text and the choose background. Refuse shows the text without the background. NULL and
        /// any other value hide the status and show the invite label.
        /// </summary>
        private void SetState(GroupInviteDataMgr.eInviteState state)
        {
            if (_lbState == null || _objInvite == null || _objChoose == null || _objState == null)
            {
                return;
            }

            if (state == GroupInviteDataMgr.eInviteState.eInviteState_Waiting)
            {
                _lbState.text = UIHelper.getString(142);
                _objState.SetActive(true);
                _objInvite.SetActive(false);
                _objChoose.SetActive(true);
            }
            else if (state == GroupInviteDataMgr.eInviteState.eInviteState_Refuse)
            {
                _lbState.text = UIHelper.getString(384);
                _objState.SetActive(true);
                _objInvite.SetActive(false);
                _objChoose.SetActive(false);
            }
            else if (state == GroupInviteDataMgr.eInviteState.eInviteState_Accept)
            {
                _lbState.text = UIHelper.getString(385);
                _objState.SetActive(true);
                _objInvite.SetActive(false);
                _objChoose.SetActive(true);
            }
            else
            {
                _objState.SetActive(false);
                _objInvite.SetActive(true);
                _objChoose.SetActive(false);
            }

            SetBkChoose(state);
            SetStateColor(state);
        }

        /// <summary>
        /// Accept, and any state outside the three listed, tints the sprite green; Waiting, NULL
        /// and Refuse tint it yellow.
        /// </summary>
        private void SetBkChoose(GroupInviteDataMgr.eInviteState state)
        {
            if (_objChoose != null)
            {
                if (state == GroupInviteDataMgr.eInviteState.eInviteState_Waiting ||
                    state == GroupInviteDataMgr.eInviteState.eInviteState_NULL ||
                    state == GroupInviteDataMgr.eInviteState.eInviteState_Refuse)
                {
                    _objChoose.GetComponent<UISprite>().color = new Color(1, 1f, 0);
                }
                else
                {
                    _objChoose.GetComponent<UISprite>().color = new Color(0, 1, 0);
                }
            }
        }

        /// <summary>
        /// Uses the same split as SetBkChoose: pale yellow text for Waiting, NULL and Refuse, and
        /// green text otherwise.
        /// </summary>
        private void SetStateColor(GroupInviteDataMgr.eInviteState state)
        {
            if (_lbState == null)
            {
                return;
            }

            if (state == GroupInviteDataMgr.eInviteState.eInviteState_Waiting ||
                state == GroupInviteDataMgr.eInviteState.eInviteState_NULL ||
                state == GroupInviteDataMgr.eInviteState.eInviteState_Refuse)
            {
                _lbState.color = new Color(0.97f, 0.98f, 0.43f);
            }
            else
            {
                _lbState.color = new Color(0, 1, 0);
            }
        }
    }
}
