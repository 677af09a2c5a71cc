/*
 * Runs the ready check shown before a battle. It places each character from PreBattlePrepareSystem
 * into two arrays of team slots, shows ready or not-ready portraits, counts down the prepare time,
 * and lets the local player press a ready button. UILogicManager events drive it: refresh redraws
 * every slot, ready updates the one slot whose GameObject name equals the character ID, hide plays
 * the open animation backward and then hides, and either socket disconnect raises a message with a
 * reconnect callback. Listeners are added once in Initialize and removed in OnDestroy. Show also
 * starts a repeating combat heartbeat in the Normal combat model, and Hide stops it.
 */
using UnityEngine;
using System.Collections;

namespace selneRo.Project.UIScript
{
    using cybeZo;
    using selneRo.GameLogic.UILogic;
    using selneRo.GameLogic.GameHallLogic.PreBattle;
    using selneRo.Project.Assets.Scripts.RemoteScript;
    using selneRo.Project.Assets.Scripts.GameStates;
    using selneRo.Project.Assets.Scripts.DataManager;
    using selneRo.Project.Assets.Scripts.DataManager.Combat;

    public class PreBattlePreparePanel : NGUIBasePanel
    {
        /// <summary>
        /// Slots for team ID 1 and for every other team ID. Refresh fills them in list order, so
        /// each array needs at least as many slots as its team has characters.
        /// </summary>
        GameObject[] teamObjs1;
        GameObject[] teamObjs2;
        GameObject readyBtn;

        Transform mCachedTrans;
		UILabel timeLabel;
		UISprite timeSlider;
        /// <summary>
        /// Countdown in seconds: maxTime is reset from LastPrepareTime on each refresh, and curTime
        /// is lowered in Update every frame.
        /// </summary>
        float maxTime;
        float curTime;

        /// <summary>
        /// True while the local player's character shows as prepared, as recorded by SetCharInfo.
        /// </summary>
        bool hasReady;
        /// <summary>
        /// Set while the reverse animation plays before hiding, and it suppresses the disconnect
        /// message.
        /// </summary>
        bool hiding;

        protected override void Awake()
        {
            XDataPreBattlePreparePanel XInfo = GetComponent<XDataPreBattlePreparePanel>();
            if (null != XInfo)
            {
                this.enabled = XInfo.enabled;
                teamObjs1 = XInfo.teamObjs1;
                teamObjs2 = XInfo.teamObjs2;
                readyBtn = XInfo.readyBtn;
                timeLabel = XInfo.timeLabel;
                timeSlider = XInfo.timeSlider;
            }
            // Runs after the XData fields are copied, so NGUIBasePanel.Awake sees them already
            // assigned.
            base.Awake();
        }

        protected override void Initialize()
        {
            base.Initialize();

            InitComponent();
            InitButtonEvent();
            InitListeners();
        }

        private void InitComponent()
        {
            mCachedTrans = transform;
        }

        private void InitButtonEvent()
        {
            UIEventListener.Get(readyBtn).onClick = OnClickReady;
        }

        private void InitListeners()
        {
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EVT_PREBATTLE_NOTIFY_REFRESH, _OnRefreshPreBattle);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EVT_PREBATTLE_NOTIFY_READY, _OnNotifyPreBattle);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EVT_PREBATTLE_NOTIFY_HIDE, _OnNotifyHidePreBattle);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EVT_DISCONNECT_COMBAT, _OnNotifySocketDisconnect);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EVT_DISCONNECT_GAME, _OnNotifySocketDisconnect);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EVT_CONNECTED_COMBAT_SUCCESS, _OnConnectCombatSuccess);
        }

        private void RemoveListeners()
        {
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.EVT_PREBATTLE_NOTIFY_REFRESH, _OnRefreshPreBattle);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.EVT_PREBATTLE_NOTIFY_READY, _OnNotifyPreBattle);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.EVT_PREBATTLE_NOTIFY_HIDE, _OnNotifyHidePreBattle);

            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.EVT_DISCONNECT_COMBAT, _OnNotifySocketDisconnect);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.EVT_DISCONNECT_GAME, _OnNotifySocketDisconnect);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.EVT_CONNECTED_COMBAT_SUCCESS, _OnConnectCombatSuccess);
        }

        public override void Show()
        {
            // Plays the panel clip forward from its start; _OnNotifyHidePreBattle plays the same
            // clip backward from its end.
            string clipName = animation.clip.name;
            animation[clipName].speed = 1f;
            animation[clipName].normalizedTime = 0f;
            animation.Play();

            hiding = false;

            // Cancels a pending DelayHide and any earlier heartbeat, so a panel shown again during
            // a hide is not hidden afterwards.
            StopAllCoroutines();
            _OnRefreshPreBattle(null);

            base.Show();

            TSingleton<galvaTra.Audio.AudioController>.GetInstance().PlayBackSound(1012);
            // The heartbeat runs only in the Normal combat model, and its interval is
            // RemoteManager.HEARTNEEDTIME seconds.
            if (TSingleton<CombatDataRemoteManager>.GetInstance().comBatModel == CombatModel.Normal)
            {
                StartCoroutine(SendCombatHeart(TSingleton<RemoteManager>.GetInstance().HEARTNEEDTIME));
            }
            UIHelper.SetHandheldVibrate();
        }

        public override bool Hide()
        {
            // Sound 1001 plays on hide unless the game state has already moved to Fighting.
            if (TSingleton<GameStateManager>.GetInstance().CurrentState != GameState.Fighting)
            {
                TSingleton<galvaTra.Audio.AudioController>.GetInstance().PlayBackSound(1001);
            }
            hiding = false;
            // Stops the heartbeat and any pending DelayHide.
            StopAllCoroutines();
            return base.Hide();
        }

        void Update()
        {
            // Counts down by frame time. For example, with maxTime 30 and 12.4 seconds elapsed,
            // curTime is 17.6, the label reads "17" because the int cast truncates, and the fill
            // is about 0.587.
            curTime -= Time.deltaTime;
			timeLabel.text = string.Empty + (int)curTime;
            timeSlider.fillAmount = curTime / maxTime;
        }

        protected override void OnDestroy()
        {
            RemoveListeners();
            base.OnDestroy();
        }

        private void _OnNotifyHidePreBattle(object param)
        {
            string clipName = animation.clip.name;
            animation[clipName].speed = -1f;
            animation[clipName].normalizedTime = 1f;
            animation.Play();

            hiding = true;

            // Only an active panel schedules Hide after the clip length; an inactive one just
            // records that it is hiding.
            if (IsActive)
            {
                StartCoroutine(DelayHide(animation[clipName].length));
            }
        }

        private void _OnRefreshPreBattle(object param)
        {
            int redIndex = 0;
            int blueIndex = 0;

            bool isAllReady = true;
            
            // Characters are placed in list order: team ID 1 fills teamObjs1 from slot 0, and any
            // other ID fills teamObjs2 from slot 0.
            for (int i = 0; i < TSingleton<PreBattlePrepareSystem>.GetInstance().CharacterInfoList.Count; i++)
            {
                var info = TSingleton<PreBattlePrepareSystem>.GetInstance().CharacterInfoList[i];
                if (info.TeamID == 1)
                {
                    teamObjs1[redIndex].SetActive(true);
                    SetCharInfo(teamObjs1[redIndex], TSingleton<PreBattlePrepareSystem>.GetInstance().CharacterInfoList[i]);
                    redIndex++;
                }
                else
                {
                    teamObjs2[blueIndex].SetActive(true);
                    SetCharInfo(teamObjs2[blueIndex], TSingleton<PreBattlePrepareSystem>.GetInstance().CharacterInfoList[i]);
                    blueIndex++;
                }

                if (!TSingleton<PreBattlePrepareSystem>.GetInstance().CharacterInfoList[i].IsPrepared)
                {
                    isAllReady = false;
                }
            }

            // Hides both arrays from half the character count upward. For example, 6 characters
            // hides slots 3 and above in each array, which matches the filled slots when both
            // teams have the same number of characters.
            for (int i = TSingleton<PreBattlePrepareSystem>.GetInstance().CharacterInfoList.Count / 2; i < teamObjs1.Length; i++)
            {
                teamObjs1[i].SetActive(false);
                teamObjs2[i].SetActive(false);
            }

            // Each refresh restarts the countdown from the system's remaining prepare time.
            maxTime = TSingleton<PreBattlePrepareSystem>.GetInstance().LastPrepareTime;
            curTime = maxTime;
        }

        private void _OnNotifyPreBattle(object param)
        {
            // The parameter is the character ID boxed as an int. The slot is matched by the name
            // SetCharInfo gave it during refresh, and both arrays are checked at each index up to
            // teamObjs1.Length. If no slot matches, nothing is updated.
            int charId = (int)param;
            var info = TSingleton<PreBattlePrepareSystem>.GetInstance().GetCharInfo(charId);
            for (int i = 0; i < teamObjs1.Length; i++)
            {
                if (teamObjs1[i].name == charId.ToString())
                {
                    SetCharInfo(teamObjs1[i], info);
                    break;
                }

                if (teamObjs2[i].name == charId.ToString())
                {
                    SetCharInfo(teamObjs2[i], info);
                    break;
                }
            }
        }


        private void SetCharInfo(GameObject go, PreBattleCharacterInfo info)
        {
            //头像
            int serverId = info.ServerID;
            int charHead = info.HeadID;

            // Portraits reload only when the slot now holds a different character; a repeat call
            // for the same ID updates only the ready state.
            if (go.name != info.CharacterID.ToString())
            {
                go.name = info.CharacterID.ToString();
                UITexture texPlayerIcon = go.transform.FindChild("RoomSeatItem/Ready/Icon").GetComponent<UITexture>();
                UITexture texPlayerIcon1 = go.transform.FindChild("RoomSeatItem/NotReady/Icon").GetComponent<UITexture>();

                // The overload with a callback starts the icon load. Inside the callback, the
                // overload without one is read for the Ready and NotReady portraits, and each is
                // skipped if its texture no longer exists.
                TSingleton<selneRo.RemoteScript.SummonerIconMgr>.GetInstance().GetCharIcon(
                    serverId, charHead, delegate(object obj)
                    {
                        if (texPlayerIcon)
                        {
                            texPlayerIcon.mainTexture = TSingleton<selneRo.RemoteScript.SummonerIconMgr>.GetInstance().GetCharIcon(
                                serverId, charHead);
                        }

                        if (texPlayerIcon1)
                        {
                            texPlayerIcon1.mainTexture = TSingleton<selneRo.RemoteScript.SummonerIconMgr>.GetInstance().GetCharIcon(
                                serverId, charHead);
                        }
                    });

            }

            //是否准备
            if (info.IsPrepared)
            {
                go.transform.FindChild("RoomSeatItem/Ready").gameObject.SetActive(true);
                go.transform.FindChild("RoomSeatItem/NotReady").gameObject.SetActive(false);

                // For the local player's character, the button is greyed, relabelled with UI
                // string 143, made unclickable and hasReady is set. The not-ready branch reverses
                // all four with UI string 145.
                if (info.CharacterID == TSingleton<UserData>.GetInstance().charId)
                {
                    readyBtn.transform.FindChild("Sprite").GetComponent<UISprite>().color = Color.gray;
                    readyBtn.transform.FindChild("Label").GetComponent<UILabel>().text = UIStringHelper.GetUIStringInfo(143);
                    readyBtn.collider.enabled = false;

                    hasReady = true;
                }

                go.transform.FindChild("RoomSeatItem/Ready/HeadFrame").gameObject.SetActive(true);
                go.transform.FindChild("RoomSeatItem/Ready/Effect").gameObject.SetActive(true);
            }
            else
            {
                go.transform.FindChild("RoomSeatItem/Ready").gameObject.SetActive(false);
                go.transform.FindChild("RoomSeatItem/NotReady").gameObject.SetActive(true);
                if (info.CharacterID == TSingleton<UserData>.GetInstance().charId)
                {
                    readyBtn.transform.FindChild("Sprite").GetComponent<UISprite>().color = Color.white;
                    readyBtn.transform.FindChild("Label").GetComponent<UILabel>().text = UIStringHelper.GetUIStringInfo(145);
                    readyBtn.collider.enabled = true;

                    hasReady = false;
                }

                go.transform.FindChild("RoomSeatItem/Ready/HeadFrame").gameObject.SetActive(false);
                go.transform.FindChild("RoomSeatItem/Ready/Effect").gameObject.SetActive(false);
            }
        }

        private void OnClickReady(GameObject go)
        {
            // Raises the ready request and greys the button at once. SetCharInfo enables it again
            // if a later update shows the local character as not prepared.
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EVT_PREBATTLE_PLAYER_READY, null);

            readyBtn.transform.FindChild("Sprite").GetComponent<UISprite>().color = Color.gray;
            readyBtn.collider.enabled = false;
        }

        IEnumerator DelayHide(float t)
        {
            // t is the clip length, so Hide runs after the reverse animation finishes.
            yield return new WaitForSeconds(t);
            Hide();
        }

        IEnumerator DelayEableReady()
        {
            yield return new WaitForSeconds(1f);

            if (!hasReady)
            {
                readyBtn.transform.FindChild("Sprite").GetComponent<UISprite>().color = Color.white;
                readyBtn.collider.enabled = true;
            }
        }


        private IEnumerator SendCombatHeart(float fTime)
        {
            // Sends a combat heartbeat every fTime seconds until StopAllCoroutines in Show or Hide
            // ends the loop.
            while (true)
            {
                yield return new WaitForSeconds(fTime);
                TSingleton<RemoteManager>.GetInstance().SendCombatHert();
            }
        }

        void _OnNotifySocketDisconnect(object param)
        {
            // A combat or game socket disconnect raises the same message, but not while the panel
            // is inactive or playing its hide animation.
            if (IsActive && !hiding)
            {
                MessageCallBackParam pParam = new MessageCallBackParam();
                pParam.message = UIHelper.getString((int)text_id.NET_ERROR_TIPS);
                pParam.callback = OkCallBack;
                TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EVT_NOTIFY_SOCKET_DISCONNECT, pParam);
            }
        }


        void OkCallBack()
        {
            // On confirm, RemoteManager is disposed if a game socket still exists; otherwise a
            // reconnect to the game server starts.
            if (TSingleton<RemoteManager>.GetInstance().gameSocket != null)
            {
                TSingleton<RemoteManager>.GetInstance().Dispose();
            }
            else
            {
                TSingleton<RemoteManager>.GetInstance().ReConnectGameServer();
            }
        }

        void OnApplicationPause(bool paused)
        {

        }

        void _OnConnectCombatSuccess(object param)
        {
            
        }
    }
}
