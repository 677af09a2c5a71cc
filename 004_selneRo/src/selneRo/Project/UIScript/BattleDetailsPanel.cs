/*
 * Shows the player's recent battles as a selectable list with per-battle stats and equipment. It
 * lets the player download, play or cancel the recorded replay of the selected battle, and share
 * it to chosen friends through one-to-one chat. On the first Show after Awake it registers
 * listeners and requests battle data. The USER_NEW_BATTLE_DATA event then sorts that data newest
 * first, builds the list items and selects the first one. Selecting a battle asks OBRecordSystem
 * for its record, whose reply in onGetRecord sets m_currentButtonType; updateButton shows the
 * matching button while Update polls download progress. Sharing opens a friend list filled from
 * the GetFriendList event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using selneRo.GameLogic.Others.CharactorInfoSystem;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameLogic.FriendSystem;
using selneRo.Project.Assets.Scripts.OB;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Helper;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// Awake binds widgets, Show and Hide play enter and exit animations, and the back key or back
    /// button hides the panel and switches the game state to GS_OB.
    /// </summary>
    public class BattleDetailsPanel : NGUIBasePanel
    {
        #region Edit in prefab
        /// <summary>
        /// Equipment icon sprites; setEqument always writes indexes 0 to 5, so the array must hold
        /// at least six entries.
        /// </summary>
        private UISprite[] m_battleEquipment;
        private UILabel m_killHeroCount;
        private UILabel m_deadCount;
        private UILabel m_assistCount;
        /// <summary>
        /// Second set of kill, death and assist labels; setBattleDetailUI writes the same values to
        /// both sets.
        /// </summary>
        private UILabel m_killHeroCount2;
        private UILabel m_deadCount2;
        private UILabel m_assistCount2;
        private UILabel m_killMonestAndSoldierCount;
        private UILabel m_outputHurt;
        private UILabel m_bearHurt;
        private UILabel m_money;
        private UILabel m_destroyTower;
        private UILabel m_killSoldierCount;
        private UILabel m_killMonsterCount;
        private GameObject m_saveVideoButton;
        private GameObject m_shareButton;
        private GameObject m_backButton;
        private UIGrid m_battleDetailItemRoot;
        private UIScrollView m_battleDetailScroll;
        private GameObject m_battleDetailItem;
        private Animation m_animation;
        private GameObject m_friendShareListPanel;
        private GameObject m_backToLastPanel;
        private GameObject m_friendItem;
        private UIGrid m_friendItemRoot;
        private UIScrollView m_friendItemScroll;
        private GameObject m_shareToFriendButton;
        private GameObject m_battleDetailRoot;
        private GameObject m_loadButton;
        private UILabel m_loadProgress;
        private GameObject m_playButtom;
        private GameObject m_cancelButton;
        #endregion
        #region
        private List<CharBattleData> m_charBattleDatas = new List<CharBattleData>();
        /// <summary>
        /// True from Awake until the end of the first init(). It gates listener registration and
        /// the battle data request to that first Show, so later Shows only reselect the first
        /// existing item.
        /// </summary>
        private bool b_isAwake = false;
        private List<BattleDetailItem> m_BattleDetailItems = new List<BattleDetailItem>();
        /// <summary>
        /// Battle whose stats are shown. onClickBattleItem compares by reference, so picking the
        /// already selected battle does nothing.
        /// </summary>
        private CharBattleData m_currentSelectBattle;
        /// <summary>
        /// Record for the selected battle, or null when onGetRecord got none or the video system is
        /// off; updateProgress and the save and play handlers read it.
        /// </summary>
        private CRecordInfo m_currentVideo;
        /// <summary>
        /// Decides which of the save, loading, play and cancel buttons updateButton shows.
        /// </summary>
        private ButtonStatues m_currentButtonType;
        /// <summary>
        /// Animation on this GameObject, used by Show and _DelayHide; m_animation from the prefab
        /// data plays the share list clips and Hide's exit clip.
        /// </summary>
        private Animation mAnimation;
        private List<Project.Assets.Scripts.DataManager.Friend.FriendData> m_FriendList = new List<Project.Assets.Scripts.DataManager.Friend.FriendData>();
        private List<ShareFriendItem> m_ShareFriendItems = new List<ShareFriendItem>();
        private string EnterAnimation = "BattleDetailsInAnimation";
        private string ExitAnimation = "BattleDetailsOutAnimation";
        #endregion
        #region
        void requestCharBattleDate()
        {
            // The reply arrives later as USER_NEW_BATTLE_DATA and is handled by
            // onNotifyUserNewBattleData, which builds the list.
            cybeZo.TSingleton<CharInfoSystem>.GetInstance().RequestCharBattleData();
        }
        /// <summary>
        /// Handler for GetFriendList, raised after onClickShareButton requests friend data; it
        /// sorts the list and rebuilds the share items.
        /// </summary>
        void upDateFriendList(object obj)
        {
            m_FriendList = FriendSystem.Instance.FriendList;
            m_FriendList.Sort(sortFriendsList);
            setFriendItem();
        }
        /// <summary>
        /// Orders by CurrentStatus ascending, then CharID ascending. For example, status 0 before
        /// status 1; at equal status, CharID 3 before 5 because comparing 5 with 3 returns 1.
        /// </summary>
        int sortFriendsList(Project.Assets.Scripts.DataManager.Friend.FriendData friend1, Project.Assets.Scripts.DataManager.Friend.FriendData friend2)
        {
            if (friend1.CurrentStatus < friend2.CurrentStatus)
            {
                return -1;
            }
            if (friend1.CurrentStatus == friend2.CurrentStatus)
            {
                if (friend1.CharID > friend2.CharID)
                {
                    return 1;
                }
                else if (friend1.CharID == friend2.CharID)
                {
                    return 0;
                }
                else return -1;
            }
            return 1;
        }
        void upDateCharBattleDatas()
        {
            // Sorted newest first, so index 0 becomes the selected battle; with an empty list
            // m_currentSelectBattle keeps its previous value.
            m_charBattleDatas = cybeZo.TSingleton<CharInfoSystem>.GetInstance().GetCharBattleDatas;
            m_charBattleDatas.Sort(BattleDataSortByTime);
            if (m_charBattleDatas.Count != 0)
            {
                m_currentSelectBattle = m_charBattleDatas[0];
            }
        }
        /// <summary>
        /// Descending by CombatCreateTime. For times 100 and 200, comparing 100 with 200 gives 1,
        /// so 200 sorts first.
        /// </summary>
        int BattleDataSortByTime(CharBattleData data1, CharBattleData data2)
        {
            return data1.CombatCreateTime <= data2.CombatCreateTime ? 1 : -1;
        }
        #endregion
        #region
        protected override void Awake()
        {
            // Copies widget references from the prefab data component; without it every widget
            // field stays null.
            XDataBattleDetailsPanel xData = GetComponent<XDataBattleDetailsPanel>();
            if (xData != null)
            {
                m_assistCount = xData.m_AssistCount;
                m_backButton = xData.m_BackButton;
                m_backToLastPanel = xData.m_BackToLastPanel;
                m_battleDetailItem = xData.m_BattleDetailItem;
                m_battleDetailItemRoot = xData.m_BattleDetailItemRoot;
                m_battleDetailScroll = xData.m_BattleDetailScroll;
                m_battleEquipment = xData.m_BattleEquipment;
                m_bearHurt = xData.m_BearHurt;
                m_deadCount = xData.m_DeadCount;
                m_destroyTower = xData.m_DestroyTower;
                m_friendItem = xData.m_FriendItem;
                m_friendItemRoot = xData.m_FriendItemRoot;
                m_friendItemScroll = xData.m_FriendItemScroll;
                m_friendShareListPanel = xData.m_FriendShareListPanel;
                m_killHeroCount = xData.m_KillHeroCount;
                m_killMonestAndSoldierCount = xData.m_KillMonestAndSoldierCount;
                m_killMonsterCount = xData.m_KillMonsterCount;
                m_killSoldierCount = xData.m_KillSoldierCount;
                m_money = xData.m_Money;
                m_outputHurt = xData.m_OutputHurt;
                m_saveVideoButton = xData.m_SaveVideoButton;
                m_shareButton = xData.m_ShareButton;
                m_shareToFriendButton = xData.m_ShareToFriendButton;
                m_assistCount2 = xData.m_AssistCount2;
                m_deadCount2 = xData.m_DeadCount2;
                m_killHeroCount2 = xData.m_KillHeroCount2;
                m_animation = xData.m_Animation;
                m_battleDetailRoot = xData.m_BattleDetailRoot;
                m_loadButton = xData.m_LoadButton;
                m_loadProgress = xData.m_LoadProgress;
                m_playButtom = xData.m_PlayButtom;
                m_cancelButton = xData.m_CancelButton;
            }
            mAnimation = animation;
            // Marks the next Show as the first one, so init() registers listeners and requests
            // data once.
            b_isAwake = true;
        }
        private void Update()
        {
            updateProgress();
            // Escape only closes the panel while ThirdPtfMgr reports key-back support for this
            // instance, which Show registers and Hide resets.
            if(ThirdPtfMgr. Instance.IsSupportKeyBack(GetInstanceID())&& Input.GetKeyUp(KeyCode.Escape))
            {
                onclickBackButton(null);
            }
        }
        protected override void OnDestroy()
        {
            removeAllListener();
            base.OnDestroy();
        }
        public override void Show()
        {
            ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);
            // Cancels a pending _DelayHide or delayHide so a reopen during the exit animation is
            // not hidden afterward.
            StopAllCoroutines();
            if (mAnimation != null && mAnimation.IsPlaying(ExitAnimation))
            {
                mAnimation.Stop(ExitAnimation);
            }
            base.Show();
            // The enter clip starts only when no clip is running, after any exit clip was stopped
            // above.
            if (mAnimation != null && !mAnimation.isPlaying)
            {
                Helper.UIAnimationHelper.Instance.PlayAnimation(mAnimation, EnterAnimation, true, 1.0f);//enter;
            }
            // Record system is initialised before init(), because the first init() hooks its
            // m_onGetRecord callback.
            cybeZo.TSingleton<OBRecordSystem>.GetInstance().Init();
            init();
        }
        public override bool Hide()
        {
            ThirdPtfMgr.Instance.ResetKeyCheck(GetInstanceID(), gameObject.name);
            // With no clip running, the exit clip plays and the real hide waits for it in
            // _DelayHide; if a clip is already running the panel hides at once.
            if (!m_animation.isPlaying)
            {
                Helper.UIAnimationHelper.Instance.PlayAnimation(m_animation, ExitAnimation, true, 1.0f);
                // Unity cannot start a coroutine on an inactive object, hence the check.
                if(gameObject.activeInHierarchy)
                 StartCoroutine("_DelayHide");
            }
            else
                base.Hide();
            return true;
        }
        void updateUI()
        {
            // Nothing is drawn until a battle has been selected.
            if (m_currentSelectBattle == null)
            {
                return;
            }
            setEqument();
            setBattleDetailUI();
        }

        void updateProgress()
        {
            // Polled every frame from Update while downloading; at 100 percent the state becomes
            // Play and the buttons are refreshed.
            if(m_currentButtonType == ButtonStatues.DownLoading)
            {
                m_loadProgress.text = m_currentVideo.m_iDownLoadProgress + "%";
                if (m_currentVideo.m_iDownLoadProgress == 100)
                {
                    m_currentButtonType = ButtonStatues.Play;
                    updateButton();
                }
            }
        }
        void setEqument()
        {
            // Six slots; slots past the equipment count, or with an id BattlePropManager does not
            // know, get an empty sprite name. With four items, slots 4 and 5 are cleared.
            for (int i = 0; i < 6; i++)
            {
                if(i < m_currentSelectBattle.Equments.Count)
                {
                    BattleProp prop = cybeZo.TSingleton<BattlePropManager>.
                        GetInstance().GetData(m_currentSelectBattle.Equments[i]);
                    if (prop != null)
                    {
                        m_battleEquipment[i].spriteName = prop.Icon;
                    }
                    else
                    {
                        m_battleEquipment[i].spriteName = string.Empty;
                    }
                }
                else
                {
                    m_battleEquipment[i].spriteName = string.Empty;
                }
            }
        }
        void setBattleDetailUI()
        {
            m_killHeroCount.text = m_currentSelectBattle.KillHeroCount.ToString();
            m_killHeroCount2.text = m_currentSelectBattle.KillHeroCount.ToString();
            m_deadCount.text = m_currentSelectBattle.HeroDeadCount.ToString();
            m_deadCount2.text = m_currentSelectBattle.HeroDeadCount.ToString();
            m_assistCount.text = m_currentSelectBattle.AssistCount.ToString();
            m_assistCount2.text = m_currentSelectBattle.AssistCount.ToString();
            // Combined count, e.g. 12 monsters plus 30 soldiers shows "42"; the two parts also get
            // their own labels below.
            m_killMonestAndSoldierCount.text = (m_currentSelectBattle.KillMonsterCount + m_currentSelectBattle.KillSoliderCount).ToString();
            m_outputHurt.text = m_currentSelectBattle.OutPutHurt.ToString();
            m_bearHurt.text = m_currentSelectBattle.BearHurt.ToString();
            m_money.text = m_currentSelectBattle.Money.ToString();
            m_destroyTower.text = m_currentSelectBattle.DestroyTowerCount.ToString();
            m_killSoldierCount.text = m_currentSelectBattle.KillSoliderCount.ToString();
            m_killMonsterCount.text = m_currentSelectBattle.KillMonsterCount.ToString();
        }
        void setBattleDetailItem()
        {
            // Rebuilds from scratch: old children and item references are dropped, then one item
            // per battle is added in sorted order, with onClickBattleItem as its click callback.
            removeBattleAllItem();
            foreach (CharBattleData data in m_charBattleDatas)
            {
                GameObject battleData = NGUITools.AddChild(m_battleDetailItemRoot.gameObject, m_battleDetailItem);
                BattleDetailItem item = battleData.GetComponent<BattleDetailItem>();
                item.Init(data, this.onClickBattleItem);
                m_BattleDetailItems.Add(item);
            }
            // Asks the UIGrid to lay out its new children on its next update.
            m_battleDetailItemRoot.repositionNow = true;
        }

        void setFriendItem()
        {
            removeFriendAllItem();
            // Scroll is reset before rebuilding so the new list starts at the top.
            m_friendItemScroll.ResetPosition();
            foreach(Project.Assets.Scripts.DataManager.Friend.FriendData data in m_FriendList)
            {
                GameObject battleData = NGUITools.AddChild(m_friendItemRoot.gameObject, m_friendItem);
                ShareFriendItem item = battleData.GetComponent<ShareFriendItem>();
                item.UpdateItemInfo(data);
                m_ShareFriendItems.Add(item);
            }
            m_friendItemRoot.repositionNow = true;
        }

        void removeBattleAllItem()
        {
            List<Transform> list = m_battleDetailItemRoot.GetChildList();
            m_BattleDetailItems.Clear();
            foreach (Transform chid in list)
            {
                // Unity's Destroy takes effect at the end of the frame, so the children still
                // exist until then.
                Destroy(chid.gameObject);
            }
            list.Clear();
        }

        void removeFriendAllItem()
        {
            List<Transform> list = m_friendItemRoot.GetChildList();
            m_ShareFriendItems.Clear();
            foreach (Transform chid in list)
            {
                Destroy(chid.gameObject);
            }
            list.Clear();
        }
        void resetUI()
        {
            m_battleDetailScroll.ResetPosition();
        }
        #endregion
        #region Init
        void init()
        {
            // Listeners first, then the data request, then UI; b_isAwake is cleared last so both
            // earlier steps see the first-Show value.
            initListener();
            initData();
            initUI();
            b_isAwake = false;
        }
        void initData()
        {
            if (b_isAwake)
            {
                requestCharBattleDate();
            }
        }
        void initUI()
        {
            resetUI();
            // On later Shows the existing first item is reselected; onClickBattleItem skips the
            // refresh if that battle is already selected.
            if (!b_isAwake && m_BattleDetailItems.Count != 0)
            {
                m_battleDetailRoot.SetActive(true);
                onClickBattleItem(m_BattleDetailItems[0]);
            }
        }
        void initListener()
        {
            if (b_isAwake)
            {
                addAllListener();
            }
        }
        void addAllListener()
        {
            addButtonListener();
            // Assignment replaces any earlier record callback, so only this panel receives record
            // replies.
            cybeZo.TSingleton<OBRecordSystem>.GetInstance().m_onGetRecord = onGetRecord;
            cybeZo.TSingleton<GameLogic.UILogic.UILogicManager>.GetInstance().AddEventListener(GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.USER_NEW_BATTLE_DATA, onNotifyUserNewBattleData);
            cybeZo.TSingleton<GameLogic.UILogic.UILogicManager>.GetInstance().AddEventListener(GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.GetFriendList, upDateFriendList);
        }
        void addButtonListener()
        {
            // Handlers are assigned, not added, so repeated registration does not stack.
            UIEventListener.Get(m_saveVideoButton).onClick = onClickSaveVideoButton;
            UIEventListener.Get(m_shareButton).onClick = onClickShareButton;
            UIEventListener.Get(m_backToLastPanel).onClick = onClickBackToLastPanelButton;
            UIEventListener.Get(m_shareToFriendButton).onClick = onClickShareToFriendButton;
            UIEventListener.Get(m_backButton).onClick = onclickBackButton;
            UIEventListener.Get(m_playButtom).onClick = onclickPlayButton;
            UIEventListener.Get(m_cancelButton).onClick = onclickCacelButton;

        }
        #endregion
        #region Button event
        void onclickCacelButton(GameObject go)
        {
            // Ends the record system's playback and returns the buttons to the Play state.
            cybeZo.TSingleton<OBRecordSystem>.GetInstance().End();
            m_currentButtonType = ButtonStatues.Play;
            updateButton();
        }
        void requestPlayVideo()
        {
            // No replay is requested while matching; the button stays in Cancel, as set in
            // onclickPlayButton.
            if(cybeZo.TSingleton<UserData>.GetInstance().IsMatchingGame)
            {
                return;
            }
            // Three error results show a message box with UI strings looked up by id; PlayFailed
            // and PlayOK show nothing.
            OBRecordSystem.ePlayerResult m_play_result = cybeZo.TSingleton<OBRecordSystem>.GetInstance().RequestPlayOBRecord(m_currentVideo);
            switch (m_play_result)
            {
                case OBRecordSystem.ePlayerResult.BinaryFileError:
                    PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).
                    ShowMessage(GameLogic.UILogic.UIStringHelper.GetUIStringInfo(4239), MessageTipType.Default);
                    break;
                case OBRecordSystem.ePlayerResult.VersionError:
                    PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).
                    ShowMessage(GameLogic.UILogic.UIStringHelper.GetUIStringInfo(4240), MessageTipType.Default);
                    break;
                case OBRecordSystem.ePlayerResult.MasterVersionError:
                    PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).
                    ShowMessage(GameLogic.UILogic.UIStringHelper.GetUIStringInfo(4241), MessageTipType.Default);
                    break;
                case OBRecordSystem.ePlayerResult.PlayFailed:
                    break;
                case OBRecordSystem.ePlayerResult.PlayOK:
                    break;

            }
        }
        #region
        void onclickPlayButton(GameObject go)
        {
            // The button switches to Cancel before the request, whatever the result.
            m_currentButtonType = ButtonStatues.Cancel;
            updateButton();
            requestPlayVideo();
        }
        #endregion
        void onclickBackButton(GameObject go)
        {
            // Hides with the exit animation, then changes game state to GS_OB.
            this.Hide();
            cybeZo.TSingleton<GameStateManager>.GetInstance().ChangeState(Project.Assets.Scripts.GameStates.GameState.GS_OB);
        }

        IEnumerator _DelayHide()
        {
            if (mAnimation != null)
            {
               // Waits for the exit clip's length so base.Hide runs after the animation ends.
               float waitTime = mAnimation.animation[ExitAnimation].length;
               yield return new WaitForSeconds(waitTime);
            }
            base.Hide();
            yield break;
        }
        void removeAllListener()
        {
            // Only the four handlers assigned here are cleared; the two UILogicManager listeners
            // are also removed so the manager stops calling into a destroyed panel.
            if(UIEventListener.Get(m_saveVideoButton).onClick !=null)
            {
                UIEventListener.Get(m_saveVideoButton).onClick = null;
            }
            if (UIEventListener.Get(m_shareButton).onClick != null)
            {
                UIEventListener.Get(m_shareButton).onClick = null;
            }
            if (UIEventListener.Get(m_backToLastPanel).onClick != null)
            {
                UIEventListener.Get(m_backToLastPanel).onClick = null;
            }
            if (UIEventListener.Get(m_shareToFriendButton).onClick != null)
            {
                UIEventListener.Get(m_shareToFriendButton).onClick = null;
            }
            cybeZo.TSingleton<GameLogic.UILogic.UILogicManager>.GetInstance().RemoveEventListener(GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.USER_NEW_BATTLE_DATA, onNotifyUserNewBattleData);
            cybeZo.TSingleton<GameLogic.UILogic.UILogicManager>.GetInstance().RemoveEventListener(GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.GetFriendList, upDateFriendList);
        }
        //分享和观战回放
        void onClickShareToFriendButton(GameObject go)
        {
            // Sends one chat message to each selected item that has friend data.
            foreach(ShareFriendItem item in m_ShareFriendItems)
            {
                if(item.isSelect)
                {
                    Project.Assets.Scripts.DataManager.Friend.FriendData data =  item.friend;
                    if(data != null)
                    {
                        // Setting the target first matters: RequestChat reads targetID back from
                        // the chat system, which this call has just set to the friend's CharID.
                        cybeZo.TSingleton<GameLogic.GameHallLogic.Chat.ChatSystem>.GetInstance().
                            SetCurrentTarget(GameLogic.GameHallLogic.ChatSystem.ChatChannel.CC_ONETOONE, data.CharID);
                        cybeZo.TSingleton<GameLogic.GameHallLogic.Chat.ChatSystem>.GetInstance().
                            RequestChat(GameLogic.GameHallLogic.ChatSystem.ChatChannel.CC_ONETOONE, 
                            cybeZo.TSingleton<GameLogic.GameHallLogic.Chat.ChatSystem>.GetInstance().targetID.Value,
                            data.BelongServerID, getSpecialMessage());
                    }
                }
            }
            // Returns to the battle list after the messages are sent.
            onClickBackToLastPanelButton(null);
            return;
        }
        string getSpecialMessage()
        {
            // Constant text; the same payload is sent whichever battle is selected.
            return "teshuliaotian354:,id,邀请你观看最近的精彩对局,,Mode,203";
        }
        void onClickBackToLastPanelButton(GameObject go)
        {
            // The friend panel is toggled off only after this clip ends, in delayHide.
            Helper.UIAnimationHelper.Instance.PlayAnimation(m_animation, "BattleShareListOutAnimation", true, 1.0f);
            base.StartCoroutine(delayHide());
        }

        IEnumerator delayHide()
        {
            // After the clip length, swaps the friend panel back to the battle list; with no
            // m_animation nothing is toggled.
            if (m_animation != null)
            {
                float waitTime = m_animation.animation["BattleShareListOutAnimation"].length;
                yield return new WaitForSeconds(waitTime);
                m_friendShareListPanel.SetActive(false);
                m_battleDetailItemRoot.gameObject.SetActive(true);
            }
            yield break;
        }
        void onClickShareButton(GameObject go)
        {
            // Swaps the battle list for the friend panel, then requests friends; the GetFriendList
            // event fills the panel through upDateFriendList.
            m_battleDetailItemRoot.gameObject.SetActive(false);
            m_friendShareListPanel.SetActive(true);
            Helper.UIAnimationHelper.Instance.PlayAnimation(m_animation, "BattleShareListInAnimation", true, 1.0f);
            
            Project.Assets.Scripts.GameLogic.FriendSystem.FriendSystem.Instance.RequestNewFriendDataList();
        }
        void onClickSaveVideoButton(GameObject go)
        {
            // Starts the download of the current record; Update then tracks m_iDownLoadProgress
            // until it reaches 100.
            cybeZo.TSingleton<OBRecordSystem>.GetInstance().BeginLoadRecord(m_currentVideo);
            m_currentButtonType = ButtonStatues.DownLoading;
            updateButton();

            return;
        }
        #endregion
        #region
        void onNotifyUserNewBattleData(object obj)
        {
            // Reloads and re-sorts the data and selects the newest battle; with no battles the
            // detail area is hidden.
            upDateCharBattleDatas();
            if (m_currentSelectBattle != null)
            {
                m_battleDetailRoot.SetActive(true);
                setBattleDetailItem();
                if (!cybeZo.TSingleton<UserData>.GetInstance().VideoColse)//录像系统开启
                {
                    // Asks for the newest battle's record; the answer comes back through
                    // onGetRecord.
                    cybeZo.TSingleton<OBRecordSystem>.GetInstance().RequestRecordByID(m_currentSelectBattle.BattleSurverId, 
                        m_currentSelectBattle.CombatId, m_currentSelectBattle.CombatCreateTime, 0);
                }
                else//录像系统关闭
                {
                    // With the video system off there is no record, so the buttons are set as if
                    // none was found.
                    onGetRecord(null);
                }
                // Index 0 exists here, because a selected battle means the data list was non-empty
                // and setBattleDetailItem made one item per entry.
                setBattleSelectFlag(m_BattleDetailItems[0]);
                updateUI();
            }
            else
            {
                m_battleDetailRoot.SetActive(false);
            }
        }
        void onClickBattleItem(BattleDetailItem battleDataItem)
        {
            // Reference comparison; reclicking the shown battle does not re-request its record.
            if (m_currentSelectBattle != battleDataItem.m_CharBattleData)
            {
                m_currentSelectBattle = battleDataItem.m_CharBattleData;
                if (!cybeZo.TSingleton<UserData>.GetInstance().VideoColse)
                {
                    cybeZo.TSingleton<OBRecordSystem>.GetInstance().RequestRecordByID(m_currentSelectBattle.BattleSurverId,
                         m_currentSelectBattle.CombatId, m_currentSelectBattle.CombatCreateTime, 0);
                }
                else
                {
                    onGetRecord(null);
                }
                setBattleSelectFlag(battleDataItem);
                updateUI();
            }
        }
        void onGetRecord(CRecordInfo mrecord)
        {
            
            // Reached either from OBRecordSystem's callback or directly with null; updateButton
            // below sets the final visibility of all four buttons.
            m_currentVideo = mrecord;
            m_currentButtonType = getButtonStatuesByRecordInfo(mrecord);
            if (m_currentVideo != null)
            {
                m_saveVideoButton.SetActive(true);
            }
            else
            {
                m_saveVideoButton.SetActive(false);
            }
            updateButton();
        }
        ButtonStatues getButtonStatuesByRecordInfo(CRecordInfo mrecord)
        {
            // Null gives none and hides every button; progress 100 gives Play; any other progress,
            // e.g. 40, gives DownLoad.
            if (mrecord == null)
            {
                return ButtonStatues.none;
            }
            if (mrecord.m_iDownLoadProgress == 100)
            {
                return ButtonStatues.Play;
            }
            else
            {
                return ButtonStatues.DownLoad;
            }
        }
        void updateButton()
        {
            // At most one of the four buttons is active, matching m_currentButtonType.
            m_saveVideoButton.SetActive(m_currentButtonType == ButtonStatues.DownLoad);
            m_loadButton.SetActive(m_currentButtonType == ButtonStatues.DownLoading);
            m_playButtom.SetActive(m_currentButtonType == ButtonStatues.Play);
            m_cancelButton.SetActive(m_currentButtonType == ButtonStatues.Cancel);
        }
        void setBattleSelectFlag(BattleDetailItem battle)
        {
            // With a null item no flags change; otherwise only the given item is flagged and all
            // others are cleared.
            if(battle == null)
            {
                return;
            }
            foreach (BattleDetailItem item in m_BattleDetailItems)
            {
                if (battle == item)
                {
                    item.SetSelectFlag(true);
                }
                else
                {
                    item.SetSelectFlag(false);
                }
            }

        }
        #endregion
    }
}
