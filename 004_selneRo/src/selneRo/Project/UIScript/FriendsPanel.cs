/*
 * Hosts the friends screen and switches among four sub-panels (my friends, add friends, group
 * mode, nearby friends) through a small state machine. Awake takes or adds each sub-panel
 * component from XDataFriendsPanel, then hooks the return button and the StateChanged events of
 * the my-friends and add-friends panels. SetState hides the sub-panel of the old state and shows
 * the one for the new state. The return button and Escape step back through OnReturnFriendsPanel.
 * Show enters MyFriends when the object is active, and Hide drops to None, then delays the base
 * hide for the exit animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.GameLogic.FriendSystem;
using selneRo.Project.UIScript;
namespace selneRo.Project.UIScript
{
    public class FriendsPanel : NGUIBasePanel
    {
        #region 私有变量

        private MyFriendsPanel myFriendsPanel;
        private AddFriendsPanel addFriendsPanel;
        private GroupModePanel groupModePanel;
        private NearFriendsPanel nearFriendPanel;

        /// <summary>
        /// Guards _Init so the listeners are added once per component.
        /// </summary>
        private bool _bInit = false;

        /// <summary>
        /// None has no sub-panel, so entering or leaving it shows and hides nothing.
        /// </summary>
        private FriendsUIState CurrentState = FriendsUIState.None;

        /// <summary>
        /// Friend handed to the group-mode panel on entering GroupMode; it is refreshed only when
        /// the my-friends panel asks for GroupMode.
        /// </summary>
        private FriendData CurrentFriendData = null;

        private Animation mAnimation;

        public string EnterAnimation = "FriendsAniamtion";
        /// <summary>
        /// Clip whose length _DelayHide waits before calling the base hide.
        /// </summary>
        private string ExitAnimation = "FriendsBackAniamtion";
        #endregion

        #region Entrance
        protected override void Awake()
        {
            XDataFriendsPanel xData = GetComponent<XDataFriendsPanel>();

            if (xData != null)
            {
                enabled = xData.enabled;
                // Each sub-panel component is taken from its object or added there when absent, so
                // once this block completes, all four references are set.
                myFriendsPanel = xData.myFriendsPanel.gameObject.GetComponent<MyFriendsPanel>();
                if (myFriendsPanel == null)
                {
                    myFriendsPanel = xData.myFriendsPanel.gameObject.AddComponent<MyFriendsPanel>();
                }

                addFriendsPanel = xData.addFriendsPanel.gameObject.GetComponent<AddFriendsPanel>();
                if (addFriendsPanel == null)
                {
                    addFriendsPanel = xData.addFriendsPanel.gameObject.AddComponent<AddFriendsPanel>();
                }

                groupModePanel = xData.groupModePanel.gameObject.GetComponent<GroupModePanel>();
                if (groupModePanel == null)
                {
                    groupModePanel = xData.groupModePanel.gameObject.AddComponent<GroupModePanel>();
                }

                nearFriendPanel = xData.nearFriendsPanel.gameObject.GetComponent<NearFriendsPanel>();
                if (nearFriendPanel == null)
                {
                    nearFriendPanel = xData.nearFriendsPanel.gameObject.AddComponent<NearFriendsPanel>();
                }
            }
            // base.Awake runs only after the sub-panel references are in place.
            base.Awake();

            if (!_bInit)
            {
                _Init();
            }
        }

        public override void Show()
        {
            base.Show();
            ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);
            if (gameObject.activeInHierarchy)
            {
                // Stopping earlier coroutines first cancels a pending _DelayHide or an earlier
                // _InitWhenShow, so neither can run after this show.
                StopAllCoroutines();
                StartCoroutine("_InitWhenShow");
            }        
        }

        IEnumerator _InitWhenShow()
        {
            // When _Init has not run yet, the state change waits until the end of the current
            // frame.
            if (!_bInit)
            {
                yield return new WaitForEndOfFrame();
            }

            // After Hide has set None, this shows the my-friends panel again; SetState would
            // ignore it if MyFriends were already current.
            SetState(FriendsUIState.MyFriends);

            yield return new WaitForSeconds(0.1f);
        }

        public override bool Hide()
        {
            ThirdPtfMgr.Instance.ResetKeyCheck(GetInstanceID(), gameObject.name);
            // Cancels a pending _InitWhenShow so it cannot switch to MyFriends after the panel was
            // told to hide.
            StopAllCoroutines();

            if (IsShow)
            {
                // Switching to None hides whichever sub-panel is active.
                SetState(FriendsUIState.None);
            }

            StartCoroutine("_DelayHide");

            // Returns true at once, although base.Hide only runs after the exit-animation wait in
            // _DelayHide.
            return true;
        }

        protected override void OnDestroy()
        {
            _RemoveListener();
            base.OnDestroy();
        }

        IEnumerator _DelayHide()
        {
            if (mAnimation != null)
            {
                // Waits the full exit clip length; without an Animation component there is no
                // wait, and the base hide runs straight away.
                float waitTime = mAnimation[ExitAnimation].length;
                yield return new WaitForSeconds(waitTime);
            }
            base.Hide();
        }

        /// <summary>
        /// From MyFriends, return leaves the friends screen for the SelectSummoner game state; from
        /// AddFriends the add panel handles its own return; GroupMode and NearFriends go back to
        /// MyFriends; None does nothing.
        /// </summary>
        public void OnReturnFriendsPanel()
        {
            switch (CurrentState)
            {
                case FriendsUIState.MyFriends:
                    GameStateManager.GetInstance().ChangeState(GameState.SelectSummoner);
                    break;
                case FriendsUIState.AddFriends:
                    if (addFriendsPanel != null)
                    {
                        addFriendsPanel.OnReturn();
                    }
                    break;
                case FriendsUIState.GroupMode:
                    SetState(FriendsUIState.MyFriends);
                    break;
                case FriendsUIState.NearFriends:
                    SetState(FriendsUIState.MyFriends);
                    break;
            }
        }

        #endregion

        #region 初始化

        private void _Init()
        {
            _InitComponent();
            _InitListener();

            _bInit = true;
        }

        private void _InitComponent()
        {
            Transform t = transform;

            // Legacy Animation component on the panel root; when it is null, the exit wait is
            // skipped.
            mAnimation = t.animation;

            // Path relative to the panel root; if the child is missing, only Escape triggers a
            // return.
            Transform rt = t.Find("Right/Button_Return");

            if (rt)
            {
                UIEventListener.Get(rt.gameObject).onClick = OnClickReturn;
            }
        }

        private void _InitListener()
        {
            if (myFriendsPanel != null)
            {
                myFriendsPanel.StateChanged += _MyFriendsPanelStateChanged;
            }

            if (addFriendsPanel != null)
            {
                addFriendsPanel.StateChanged += _AddFriendsPanelStateChanged;
            }
            
        }

        private void _RemoveListener()
        {
            if (myFriendsPanel != null)
            {
                myFriendsPanel.StateChanged -= _MyFriendsPanelStateChanged;
            }
        }

        void Update()
        {
            // Escape acts like the return button while ThirdPtfMgr reports back-key support for
            // this instance, which Show registers.
            if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
            {
                OnClickReturn(null);
            }
        }

        #endregion

        #region 事件回调

        private void OnClickReturn(GameObject go)
        {
            OnReturnFriendsPanel();
        }

        private void _MyFriendsPanelStateChanged()
        {
            if (myFriendsPanel != null)
            {
                // The target state is read from the sub-panel's NextState when the event arrives;
                // for GroupMode the selected friend is copied first so that _OnEnter can pass it
                // to the group panel.
                FriendsUIState nextStae = myFriendsPanel.NextState;
                if (nextStae == FriendsUIState.GroupMode)
                {
                    CurrentFriendData = myFriendsPanel.CurrentFriendData;
                }
                SetState(nextStae);
            }
        }

        private void _AddFriendsPanelStateChanged()
        {
            if (addFriendsPanel != null)
            {
                FriendsUIState nextStae = addFriendsPanel.NextState;
                SetState(nextStae);
            }
        }

        #endregion

        #region 状态切换
        public void SetState(FriendsUIState type)
        {
            // A request for the current state does nothing, so no sub-panel is shown or hidden
            // twice in a row.
            if (CurrentState == type)
            {
                return;
            }

            FriendsUIState preState = CurrentState;
            FriendsUIState nextState = type;

            // Exit runs before enter and CurrentState is updated last, so both calls still see the
            // old state; e.g. MyFriends to GroupMode hides myFriendsPanel, then shows
            // groupModePanel with CurrentFriendData.
            _OnExit(preState);
            _OnEnter(nextState);

            CurrentState = nextState;
        }

        private void _OnEnter(FriendsUIState state)
        {
            switch (state)
            {
                case FriendsUIState.MyFriends:
                    if (myFriendsPanel != null)
                    {
                        myFriendsPanel.Show();
                    }
                    break;
                case FriendsUIState.AddFriends:
                    if (addFriendsPanel != null)
                    {
                        addFriendsPanel.Show();
                    }
                    break;
                case FriendsUIState.GroupMode:
                    if (groupModePanel != null)
                    {
                        // CurrentFriendData can be null or an earlier friend when GroupMode is
                        // reached without the my-friends event.
                        groupModePanel.Show(CurrentFriendData);
                    }
                    break;
                case FriendsUIState.NearFriends:
                    if (nearFriendPanel != null)
                    {
                        nearFriendPanel.Show();
                    }
                    break;
            }
        }

        private void _OnExit(FriendsUIState state)
        {
            switch (state)
            {
                case FriendsUIState.MyFriends:
                    if (myFriendsPanel != null)
                    {
                        myFriendsPanel.Hide();
                    }
                    break;
                case FriendsUIState.AddFriends:
                    if (addFriendsPanel != null)
                    {
                        addFriendsPanel.Hide();
                    }
                    break;
                case FriendsUIState.GroupMode:
                    if (groupModePanel != null)
                    {
                        groupModePanel.Hide();
                    }
                    break;
                case FriendsUIState.NearFriends:
                    if (nearFriendPanel != null)
                    {
                        nearFriendPanel.Hide();
                    }
                    break;
            }
        }
        #endregion
    }
}
